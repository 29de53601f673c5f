// Stand-in for UnityEngine's Camera (engine not present): holder of its settings with a simple pinhole projection on Screen's size.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool useOcclusionCulling = true;

        /// <summary>Enabled cameras on active objects in loaded scenes, by depth.</summary>
        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray(); }
        }
        public static int allCamerasCount { get { return allCameras.Length; } }
        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
        /// <summary>
        /// Same as main here, whereas Unity gives the camera that is rendering now, or null outside
        /// rendering.
        /// </summary>
        public static Camera current { get { return main; } }

        public int pixelWidth { get { return Math.Max(1, (int)(Screen.width * rect.width)); } }
        public int pixelHeight { get { return Math.Max(1, (int)(Screen.height * rect.height)); } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        private float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (orthographic)
                return new Vector3(l.x / (2f * orthographicSize * aspect) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
            float t = TanHalf;
            return new Vector3(l.x / (l.z * t * aspect) * 0.5f + 0.5f, l.y / (l.z * t) * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hy = orthographic ? orthographicSize : TanHalf * position.z;
            var l = new Vector3((position.x - 0.5f) * 2f * hy * aspect, (position.y - 0.5f) * 2f * hy, position.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            var o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var d = orthographic ? transform.forward : (ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
            return new Ray(o, d.normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
        /// <summary>
        /// Does nothing here; Unity renders the camera's view.
        /// </summary>
        public void Render() { }
    }
}
