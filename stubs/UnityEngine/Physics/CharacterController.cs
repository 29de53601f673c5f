// Stand-in for UnityEngine's CharacterController (engine not present): Move/SimpleMove shift the transform and land on the ground below (a collider, else y = 0).
using System;

namespace UnityEngine
{
    public class CharacterController : Collider, IEngineUpdate
    {
        float m_FallSpeed;

        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public float minMoveDistance { get; set; } = 0.001f;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public override Bounds bounds => BoxBounds(center, CapsuleCollider.CapsuleSize(radius, height, 1));

        /// <summary>Moves by 'motion'; a downward move stops on the ground (steps up to stepOffset are climbed). Walls are not blocked.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Transform t = transform;
            Vector3 start = t.position, target = start + motion;
            float feetOffset = bounds.min.y - start.y;
            bool grounded = false;
            if (motion.y <= 0f)
            {
                float ground = Physics.GroundHeight(t, new Vector3(target.x, start.y + feetOffset + stepOffset, target.z), start.y + feetOffset);
                if (target.y + feetOffset <= ground + 0.01f) { target.y = ground - feetOffset; grounded = true; }
            }
            t.position = target;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? (target - start) / dt : Vector3.zero;
            isGrounded = grounded;
            collisionFlags = grounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }

        /// <summary>Moves at 'speed' (units/second, y ignored) with gravity; returns isGrounded.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            m_FallSpeed = isGrounded ? 0f : m_FallSpeed + Physics.gravity.y * dt;
            Move(new Vector3(speed.x * dt, Math.Min(m_FallSpeed * dt, -0.001f), speed.z * dt));
            if (isGrounded) m_FallSpeed = 0f;
            return isGrounded;
        }

        void IEngineUpdate.EngineUpdate() => PhysicsTriggers.Step();
    }
}
