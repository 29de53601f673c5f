// Stand-in for UnityEngine's Physics queries, RaycastHit and physics enums (engine not present): ray and sweep tests against enabled colliders' world bounds.
using System;
using System.Collections.Generic;
using QTI = UnityEngine.QueryTriggerInteraction;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This is always the hit collider's own transform. Unity gives the attached Rigidbody's
        /// transform when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        const float Inf = float.PositiveInfinity;
        const int Def = DefaultRaycastLayers;
        const QTI UG = QTI.UseGlobal;
        /// <summary>A sweep that starts this close to a collider (float error) starts in contact with it.</summary>
        const float Touching = 1e-4f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly HashSet<long> s_Ignored = new HashSet<long>();
        internal static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            // In this stub the ignore set is consulted only when trigger pairs are formed. Cast
            // never reads it, and no solid contacts exist to suppress. Unity disables all contacts
            // and trigger events between the pair.
            if (ignore) s_Ignored.Add(PairKey(a, b)); else s_Ignored.Remove(PairKey(a, b));
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) => s_Ignored.Contains(PairKey(a, b));

        // ---- raycasts ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Raycast(origin, direction, out _, maxDistance, mask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => First(Cast(origin, direction, maxDistance, Vector3.zero, mask, q, false), out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Raycast(ray.origin, ray.direction, out _, maxDistance, mask, q);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, mask, q);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => RaycastAll(ray.origin, ray.direction, maxDistance, mask, q);
        /// <summary>
        /// Hits come back sorted nearest first because Cast sorts them. Unity makes no promise
        /// about the order of RaycastAll results.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Cast(origin, direction, maxDistance, Vector3.zero, mask, q, false).ToArray();
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, mask, q);
        /// <summary>
        /// When there are more hits than slots, the nearest ones fill the array because Cast sorts
        /// by distance. Unity's NonAlloc queries fill it in no set order.
        /// </summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Fill(Cast(origin, direction, maxDistance, Vector3.zero, mask, q, false), results);
        public static bool Linecast(Vector3 start, Vector3 end, int mask = Def, QTI q = UG) => Linecast(start, end, out _, mask, q);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int mask = Def, QTI q = UG)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, mask, q);

        // ---- sweeps (the moving shape is taken as its bounding box) ----
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => First(Cast(origin, direction, maxDistance, Vector3.one * radius, mask, q, false), out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => SphereCast(ray.origin, radius, ray.direction, out _, maxDistance, mask, q);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, mask, q);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Cast(origin, direction, maxDistance, Vector3.one * radius, mask, q, true).ToArray();
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => SphereCastAll(ray.origin, radius, ray.direction, maxDistance, mask, q);
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Inf, int mask = Def, QTI q = UG)
        {
            Vector3 d = point2 - point1, half = new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z)) * 0.5f + Vector3.one * radius;
            return Cast((point1 + point2) * 0.5f, direction, maxDistance, half, mask, q, true).ToArray();
        }
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction)
            => BoxCastAll(center, halfExtents, direction, Quaternion.identity);
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Cast(center, direction, maxDistance, RotatedExtents(orientation, halfExtents), mask, q, true).ToArray();
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance = Inf, int mask = Def, QTI q = UG)
            => Fill(Cast(center, direction, maxDistance, RotatedExtents(orientation, halfExtents), mask, q, true), results);

        // ---- overlaps ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int mask = AllLayers, QTI q = UG)
        {
            var r = new List<Collider>();
            // This tests only the distance from the point to each world bounding box. A sphere
            // near the box corner of a rotated or round collider therefore counts as overlapping
            // where Unity's exact shape test would not.
            foreach (var c in Candidates(mask, q)) if (c.bounds.SqrDistance(position) <= radius * radius) r.Add(c);
            return r.ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int mask = Def, QTI q = UG)
        {
            foreach (var c in Candidates(mask, q)) if (c.bounds.SqrDistance(position) <= radius * radius) return true;
            return false;
        }

        // ---- shared machinery ----
        internal static Vector3 RotatedExtents(Quaternion q, Vector3 h)
        {
            Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
            return new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }

        /// <summary>Colliders a query can see: enabled, on active objects, in the mask, triggers as asked.</summary>
        internal static List<Collider> Candidates(int mask, QTI q)
        {
            bool triggers = q == QTI.Collide || (q == UG && queriesHitTriggers);
            var r = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if ((mask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !triggers) continue;
                r.Add(c);
            }
            return r;
        }

        /// <summary>Slab test of a ray against a box; tEnter is negative when the origin is inside.</summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float tEnter, out Vector3 normal)
        {
            Vector3 mn = b.min, mx = b.max;
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            normal = -d;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) { tEnter = 0; return false; }
                    continue;
                }
                float a = (mn[i] - o[i]) / d[i], c = (mx[i] - o[i]) / d[i];
                float sign = -1f;
                if (a > c) { float t = a; a = c; c = t; sign = 1f; }
                if (a > t0) { t0 = a; normal = Vector3.zero; normal[i] = sign; }
                if (c < t1) t1 = c;
                if (t0 > t1) { tEnter = 0; return false; }
            }
            tEnter = t0;
            return t1 >= 0f;
        }

        /// <summary>Sweeps a box of half size 'half' (zero for a ray) from origin along direction; hits sorted by distance.
        /// Colliders overlapping the start (for a sweep, also those it starts touching) are skipped, or reported at distance 0
        /// when 'starting' is set (as Unity's *All casts).</summary>
        internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, Vector3 half, int mask, QueryTriggerInteraction q, bool starting, Transform exclude = null)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (var c in Candidates(mask, q))
            {
                if (exclude != null && IsUnder(c.transform, exclude)) continue;
                Bounds cb = c.bounds, b = cb;
                b.extents += half;
                if (!RayBox(origin, dir, b, out float t, out Vector3 n)) continue;
                if (t < (half == Vector3.zero ? 0f : Touching) || dir == Vector3.zero)
                {
                    if (starting) hits.Add(new RaycastHit { collider = c, distance = 0f, point = Vector3.zero, normal = -dir });
                    continue;
                }
                if (t > maxDistance) continue;
                Vector3 p = origin + dir * t;
                hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = half == Vector3.zero ? p : cb.ClosestPoint(p) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        /// <summary>Height of the first solid surface straight below 'from' (the mover's own colliders excluded);
        /// with nothing below, the ground plane y = 0 (or 'bottom', the mover's lowest point, when already under it).</summary>
        internal static float GroundHeight(Transform self, Vector3 from, float bottom)
        {
            // When the downward ray finds nothing, the result is y = 0, or the mover's bottom if
            // that is lower. Unity has no such implicit floor, so there a body with nothing below
            // keeps falling.
            var h = Cast(from, Vector3.down, Inf, Vector3.zero, AllLayers, QueryTriggerInteraction.Ignore, false, self);
            return h.Count > 0 ? h[0].point.y : Math.Min(0f, bottom);
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
    }
}
