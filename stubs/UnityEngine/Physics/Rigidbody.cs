// Stand-in for UnityEngine's Rigidbody (engine not present): velocity integration with gravity, drag and a stop on the ground below.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component, IEngineUpdate
    {
        Vector3 m_Velocity;
        bool m_Sleeping;

        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_Sleeping = false; } }
        /// <summary>
        /// The value is only stored, and the tick never rotates the body by it. Unity integrates
        /// angular velocity each physics step.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// This teleports at once. For a kinematic body, Unity moves it during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion q) => transform.rotation = q;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.deltaTime, m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                // The force is applied to velocity immediately, scaled by Time.deltaTime. Unity
                // accumulates forces and applies them at the next physics step with the fixed
                // timestep.
                case ForceMode.Force: velocity += force * (dt / m); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; }
        public void WakeUp() => m_Sleeping = false;
        public bool IsSleeping() => m_Sleeping;

        void IEngineUpdate.EngineUpdate()
        {
            PhysicsTriggers.Step();
            float dt = Time.deltaTime;
            if (isKinematic || m_Sleeping || dt <= 0f) return;
            Vector3 v = m_Velocity;
            if (useGravity) v += Physics.gravity * dt;
            if (drag > 0f) v *= Math.Max(0f, 1f - drag * dt);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            Transform t = transform;
            Vector3 p = t.position, np = p + v * dt;
            if (v.y < 0f)
            {
                // Stop on the first solid surface below the body's lowest point.
                float bottom = Bottom(t, p), lift = p.y - bottom;
                float ground = Physics.GroundHeight(t, new Vector3(np.x, bottom + 0.01f, np.z), bottom);
                if (np.y - lift <= ground)
                {
                    np.y = ground + lift; v.y = 0f;
                    if (new Vector2(v.x, v.z).sqrMagnitude < 1e-6f) { t.position = np; Sleep(); return; }
                }
            }
            m_Velocity = v;
            t.position = np;
        }

        static float Bottom(Transform t, Vector3 p)
        {
            float y = p.y; bool any = false;
            foreach (var col in t.GetComponentsInChildren<Collider>())
            {
                if (col.isTrigger || !col.enabled) continue;
                float m = col.bounds.min.y;
                if (!any || m < y) { y = m; any = true; }
            }
            return y;
        }
    }
}
