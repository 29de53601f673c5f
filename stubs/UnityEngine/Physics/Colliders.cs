// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider (engine not present): shapes reduced to world bounding boxes.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>World-space axis-aligned box around the shape.</summary>
        public virtual Bounds bounds => BoxBounds(Vector3.zero, Vector3.one);

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        /// <summary>Bounds of a local box (center, full size) under this transform's position, rotation and scale.</summary>
        protected Bounds BoxBounds(Vector3 localCenter, Vector3 localSize)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 half = new Vector3(Math.Abs(localSize.x * s.x), Math.Abs(localSize.y * s.y), Math.Abs(localSize.z * s.z)) * 0.5f;
            return new Bounds { center = t.TransformPoint(localCenter), extents = Physics.RotatedExtents(t.rotation, half) };
        }

        internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => BoxBounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get { float r = Math.Abs(radius) * MaxAbs(transform.lossyScale); return new Bounds { center = transform.TransformPoint(center), extents = new Vector3(r, r, r) }; }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        public override Bounds bounds => BoxBounds(center, CapsuleSize(radius, height, direction));

        internal static Vector3 CapsuleSize(float radius, float height, int direction)
        {
            float d = 2f * radius;
            Vector3 s = new Vector3(d, d, d);
            s[Math.Max(0, Math.Min(2, direction))] = Math.Max(height, d);
            return s;
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        /// <summary>Stand-in hook (no meshes here): the local box the mesh is taken to fill; a unit cube by default.</summary>
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => BoxBounds(center, size);
    }
}
