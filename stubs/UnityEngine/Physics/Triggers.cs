// Stand-in for the engine's trigger events (engine not present): once a frame, OnTriggerEnter/Stay/Exit for overlapping bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Pairs count when at least one collider is a trigger and at least one side moves (has a Rigidbody
    /// or is a CharacterController); colliders of one hierarchy or one Rigidbody never pair. Both objects
    /// get the message with the other collider. Run by every Rigidbody/CharacterController's tick, once a frame.
    /// </summary>
    internal static class PhysicsTriggers
    {
        static int s_Frame = int.MinValue;
        static Dictionary<long, (Collider a, Collider b)> s_Prev = new Dictionary<long, (Collider, Collider)>();

        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Step()
        {
            if (s_Frame == Time.frameCount) return;
            if (Time.frameCount < s_Frame) s_Prev.Clear(); // the engine was reset
            s_Frame = Time.frameCount;
            var all = Physics.Candidates(Physics.AllLayers, QueryTriggerInteraction.Collide);
            var boxes = new Bounds[all.Count];
            var bodies = new Rigidbody[all.Count];
            for (int i = 0; i < all.Count; i++) { boxes[i] = all[i].bounds; bodies[i] = all[i].attachedRigidbody; }
            var cur = new Dictionary<long, (Collider a, Collider b)>();
            for (int i = 0; i < all.Count; i++)
            {
                Collider m = all[i];
                if (!(m is CharacterController) && bodies[i] == null) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Collider o = all[j];
                    if (i == j || (!m.isTrigger && !o.isTrigger)) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    long key = Physics.PairKey(m, o);
                    if (cur.ContainsKey(key) || Physics.GetIgnoreCollision(m, o) || !boxes[i].Intersects(boxes[j])) continue;
                    if (Physics.IsUnder(m.transform, o.transform) || Physics.IsUnder(o.transform, m.transform)) continue;
                    cur[key] = (m, o);
                }
            }
            var msgs = new List<(string, Collider, Collider)>();
            foreach (var kv in cur) msgs.Add((s_Prev.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value.a, kv.Value.b));
            foreach (var kv in s_Prev)
                if (!cur.ContainsKey(kv.Key) && Alive(kv.Value.a) && Alive(kv.Value.b)) msgs.Add(("OnTriggerExit", kv.Value.a, kv.Value.b));
            s_Prev = cur;
            foreach (var (name, a, b) in msgs)
            {
                if (a == null || b == null) continue;
                a.gameObject.SendMessage(name, b, SendMessageOptions.DontRequireReceiver);
                if (a != null && b != null) b.gameObject.SendMessage(name, a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
