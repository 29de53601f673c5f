// Stand-in for UnityEngine's NavMeshAgent, NavMesh, NavMeshHit and NavMeshPath (engine not present): the navmesh is the ground (the tops of
// colliders tagged "Terrain", where the editor bakes it); an agent stands on it and walks straight to its destination.
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The nearest point on the ground within maxDistance; false when there is none.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default(NavMeshHit);
            foreach (var ground in Physics.Candidates(Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                // Only colliders tagged Terrain are sampled, and areaMask is never read. Unity
                // filters samples by the area mask.
                if (!ground.CompareTag("Terrain")) continue;
                Bounds b = ground.bounds;
                var top = new Vector3(Math.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Math.Clamp(sourcePosition.z, b.min.z, b.max.z));
                float distance = Vector3.Distance(sourcePosition, top);
                if (distance <= maxDistance && (!hit.hit || distance < hit.distance))
                    hit = new NavMeshHit { position = top, normal = Vector3.up, distance = distance, mask = 1, hit = true };
            }
            return hit.hit;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // This always returns true with a straight two-corner path marked PathComplete,
            // without checking the navmesh. Unity routes around obstacles and returns false when
            // no path exists.
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour, IEngineUpdate
    {
        Vector3 m_Destination;
        bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public bool hasPath => m_HasPath;
        /// <summary>
        /// This is always false because a path is set at once here. In Unity it is true while a
        /// requested path is still being computed.
        /// </summary>
        public bool pathPending => false;
        public Vector3 destination { get => m_HasPath ? m_Destination : transform.position; set => SetDestination(value); }
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool SetDestination(Vector3 target) { m_Destination = target; m_HasPath = true; return true; }
        public void ResetPath() { m_HasPath = false; velocity = Vector3.zero; }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
        public void Resume() => isStopped = false;
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_HasPath = false; velocity = Vector3.zero; return true; }

        /// <summary>A step toward the destination; the agent then stands on the navmesh's nearest point.</summary>
        void IEngineUpdate.EngineUpdate()
        {
            Walk();
            if (updatePosition && NavMesh.SamplePosition(transform.position, out var ground, float.PositiveInfinity, NavMesh.AllAreas))
                transform.position = ground.position;
        }

        void Walk()
        {
            Transform t = transform;
            Vector3 pos = t.position;
            float dt = Time.deltaTime;
            if (!m_HasPath || isStopped || dt <= 0f) { velocity = Vector3.zero; return; }
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= Math.Max(stoppingDistance, 0.01f))
            {
                velocity = Vector3.zero;
                if (dist <= 0.01f) m_HasPath = false;
                return;
            }
            float step = Math.Min(speed * dt, stoppingDistance > 0f ? dist - stoppingDistance : dist);
            Vector3 next = pos + to / dist * step;
            velocity = (next - pos) / dt;
            if (updatePosition) t.position = next;
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
