// Stand-in for UnityEngine.Transform/RectTransform (engine not present): plain working hierarchy and math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lpos = new Vector3(0, 0, 0), lscale = new Vector3(1, 1, 1);
        Quaternion lrot = new Quaternion(0, 0, 0, 1);

        internal Transform() { }

        internal void CopyLocal(Transform s) { lpos = s.lpos; lrot = s.lrot; lscale = s.lscale; if (this is RectTransform a && s is RectTransform b) a.CopyRect(b); }

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT) || ReferenceEquals(p, this) || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.isAsset) gameObject.MarkAsset();
                else gameObject.SetScene(p.gameObject.sceneData);
            }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : new Vector3(1, 1, 1);
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.RefreshTree(gameObject);
        }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException about the child being out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = part == ".." ? t.parentT : t.children.Find(c => c.name == part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        /// <summary>
        /// A root transform always reports 0 in this stub, whereas Unity returns its position among
        /// the root objects of its scene.
        /// </summary>
        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : 0;
        public void SetSiblingIndex(int index)
        {
            // Root transforms are left in place in this stub, whereas Unity reorders them among
            // the roots of their scene.
            if (parentT == null) return;
            var l = parentT.children; l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        /// <summary>
        /// Iterates a copy of the children taken at the call, so reparenting inside the loop
        /// neither skips nor repeats entries. Unity's enumerator reads the live child list by
        /// index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // ---- local values ----
        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = TMath.Norm(value); }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => TMath.ToEuler(lrot); set => lrot = TMath.Euler(value); }

        // ---- world values ----
        public Vector3 position
        {
            get => parentT == null ? lpos : parentT.TransformPoint(lpos);
            set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lrot : TMath.Mul(parentT.rotation, lrot);
            set => lrot = TMath.Norm(parentT == null ? value : TMath.Mul(TMath.Inv(parentT.rotation), value));
        }
        public Vector3 eulerAngles { get => TMath.ToEuler(rotation); set => rotation = TMath.Euler(value); }
        public Vector3 lossyScale
        {
            get
            {
                if (parentT == null) return lscale;
                var p = parentT.lossyScale;
                return new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z);
            }
        }
        public Vector3 forward { get => TMath.Rot(rotation, new Vector3(0, 0, 1)); set => rotation = TMath.LookRotation(value, new Vector3(0, 1, 0)); }
        public Vector3 right { get => TMath.Rot(rotation, new Vector3(1, 0, 0)); set => rotation = TMath.FromTo(new Vector3(1, 0, 0), value); }
        public Vector3 up { get => TMath.Rot(rotation, new Vector3(0, 1, 0)); set => rotation = TMath.FromTo(new Vector3(0, 1, 0), value); }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = TMath.Rot(lrot, new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z));
            v = new Vector3(v.x + lpos.x, v.y + lpos.y, v.z + lpos.z);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            var v = TMath.Rot(TMath.Inv(lrot), new Vector3(p.x - lpos.x, p.y - lpos.y, p.z - lpos.z));
            return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => TMath.Rot(rotation, d);
        public Vector3 InverseTransformDirection(Vector3 d) => TMath.Rot(TMath.Inv(rotation), d);

        // ---- helpers ----
        public void LookAt(Transform target) => LookAt(target.position, new Vector3(0, 1, 0));
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, new Vector3(0, 1, 0));
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var p = position; var d = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
            if (TMath.Dot(d, d) > 1e-12f) rotation = TMath.LookRotation(d, worldUp);
        }
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = TMath.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = TMath.Mul(lrot, q); else rotation = TMath.Mul(q, rotation);
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = TMath.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = TMath.Mul(lrot, q); else rotation = TMath.Mul(q, rotation);
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = TMath.AngleAxis(angle, axis);
            var p = position;
            var d = TMath.Rot(q, new Vector3(p.x - point.x, p.y - point.y, p.z - point.z));
            position = new Vector3(point.x + d.x, point.y + d.y, point.z + d.z);
            rotation = TMath.Mul(q, rotation);
        }
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
        {
            var d = relativeTo == Space.Self ? TransformDirection(translation) : translation;
            var p = position; position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
        }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// These two are stored on their own here and never follow anchoredPosition, sizeDelta or
        /// pivot. In Unity they are computed from those values, and setting them moves those
        /// values.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// Treated as the local x and y. In Unity it is measured from the anchor reference point,
        /// so it matches localPosition only for some anchor setups.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// Built from sizeDelta and pivot alone. Unity's rect also adds the parent's size times the
        /// anchor spread, so for stretched anchors its width and height differ from sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        internal void CopyRect(RectTransform s) { anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot; sizeDelta = s.sizeDelta; offsetMin = s.offsetMin; offsetMax = s.offsetMax; }
    }

    // Quaternion/vector math the hierarchy needs, kept here so Transform stands on its own.
    internal static class TMath
    {
        const float Deg = 57.29577951308232f, Rad = 0.017453292519943295f;
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        static Vector3 Normalize(Vector3 v) { float m = (float)Math.Sqrt(Dot(v, v)); return m > 1e-9f ? new Vector3(v.x / m, v.y / m, v.z / m) : new Vector3(0, 0, 0); }

        internal static Quaternion Norm(Quaternion q)
        {
            double m = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-9 ? new Quaternion(0, 0, 0, 1) : new Quaternion((float)(q.x / m), (float)(q.y / m), (float)(q.z / m), (float)(q.w / m));
        }
        internal static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        internal static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        internal static Vector3 Rot(Quaternion q, Vector3 v)
        {
            float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f, xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z,
                  wx = q.w * x, wy = q.w * y, wz = q.w * z;
            return new Vector3((1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                               (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                               (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }
        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = Normalize(axis); double h = angle * Rad * 0.5, s = Math.Sin(h);
            return new Quaternion((float)(n.x * s), (float)(n.y * s), (float)(n.z * s), (float)Math.Cos(h));
        }
        // Unity order: z, then x, then y.
        internal static Quaternion Euler(Vector3 e) =>
            Mul(Mul(AngleAxis(e.y, new Vector3(0, 1, 0)), AngleAxis(e.x, new Vector3(1, 0, 0))), AngleAxis(e.z, new Vector3(0, 0, 1)));
        internal static Vector3 ToEuler(Quaternion q)
        {
            q = Norm(q);
            double m12 = 2 * (q.y * q.z - q.w * q.x), m02 = 2 * (q.x * q.z + q.w * q.y), m22 = 1 - 2 * (q.x * q.x + q.y * q.y),
                   m10 = 2 * (q.x * q.y + q.w * q.z), m11 = 1 - 2 * (q.x * q.x + q.z * q.z), m20 = 2 * (q.x * q.z - q.w * q.y), m00 = 1 - 2 * (q.y * q.y + q.z * q.z);
            double x = Math.Asin(Math.Max(-1, Math.Min(1, -m12))), y, z;
            if (Math.Abs(m12) < 0.99999) { y = Math.Atan2(m02, m22); z = Math.Atan2(m10, m11); }
            else { y = Math.Atan2(-m20, m00); z = 0; }
            return new Vector3(Wrap(x), Wrap(y), Wrap(z));
        }
        static float Wrap(double r) { double d = r * Deg % 360; if (d <= 0) d += 360; if (d > 359.9999) d = 0; return (float)d; }
        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = Normalize(forward);
            if (Dot(f, f) < 1e-12f) return new Quaternion(0, 0, 0, 1);
            var r = Normalize(Cross(up, f));
            if (Dot(r, r) < 1e-12f) r = Normalize(Cross(Math.Abs(f.y) < 0.9f ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0), f));
            var u = Cross(f, r);
            double m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z, t = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (t > 0) { double s = Math.Sqrt(t + 1) * 2; qw = 0.25 * s; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s; }
            else if (m00 > m11 && m00 > m22) { double s = Math.Sqrt(1 + m00 - m11 - m22) * 2; qw = (m21 - m12) / s; qx = 0.25 * s; qy = (m01 + m10) / s; qz = (m02 + m20) / s; }
            else if (m11 > m22) { double s = Math.Sqrt(1 + m11 - m00 - m22) * 2; qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = 0.25 * s; qz = (m12 + m21) / s; }
            else { double s = Math.Sqrt(1 + m22 - m00 - m11) * 2; qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = 0.25 * s; }
            return Norm(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }
        internal static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            var a = Normalize(from); var b = Normalize(to); float d = Dot(a, b);
            if (d > 0.999999f) return new Quaternion(0, 0, 0, 1);
            if (d < -0.999999f)
            {
                var ax = Cross(new Vector3(1, 0, 0), a);
                if (Dot(ax, ax) < 1e-6f) ax = Cross(new Vector3(0, 1, 0), a);
                return AngleAxis(180f, ax);
            }
            var c = Cross(a, b);
            return Norm(new Quaternion(c.x, c.y, c.z, 1 + d));
        }
    }
}
