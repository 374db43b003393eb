// Stand-in for UnityEngine.Camera: main camera lookup and real projection math (perspective and orthographic) from the
// transform, fieldOfView/orthographicSize, viewport rect and the screen (or target texture) size. Nothing is drawn.
using System;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>The enabled camera tagged MainCamera; of several, the one drawn last (highest depth, first found on a tie).</summary>
        public static Camera main
        {
            get
            {
                Camera main = null;
                foreach (var go in EngineLoop.SceneObjects())
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled && (main == null || c.depth > main.depth)) main = c;
                return main;
            }
        }
        /// <summary>
        /// In this stub, current is always main; in Unity it is the camera now rendering, and null
        /// outside rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => FindObjectsOfType<Camera>();

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }
        /// <summary>
        /// Assigning aspect does nothing here, so it always follows pixelRect; in Unity an assigned
        /// ratio overrides that until ResetAspect.
        /// </summary>
        public float aspect { get { var r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; } set { } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float w = orthographicSize * aspect;
                return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
            // An assigned projection matrix is ignored here; in Unity it is used until
            // ResetProjectionMatrix.
            set { }
        }
        /// <summary>OpenGL convention as in Unity: camera space looks down -z.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var flip = Matrix4x4.identity; flip.m22 = -1;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
            // An assigned matrix is ignored here; in Unity it is used until
            // ResetWorldToCameraMatrix.
            set { }
        }

        // camera-local (x right, y up, z forward) <-> normalized device x/y in -1..1
        Vector3 LocalToNdc(Vector3 l)
        {
            if (orthographic) return new Vector3(l.x / (orthographicSize * aspect), l.y / orthographicSize, l.z);
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(l.x / (l.z * t * aspect), l.y / (l.z * t), l.z);
        }
        Vector3 NdcToLocal(float nx, float ny, float z)
        {
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(nx * z * t * aspect, ny * z * t, z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector3 n = LocalToNdc(l);
            return new Vector3((n.x + 1) / 2, (n.y + 1) / 2, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + transform.rotation * NdcToLocal(v.x * 2 - 1, v.y * 2 - 1, v.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            var r = pixelRect;
            return new Vector3(r.width > 0 ? (s.x - r.x) / r.width : 0, r.height > 0 ? (s.y - r.y) / r.height : 0, s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));

        /// <summary>
        /// Render draws nothing in this stub; in Unity it renders the camera's view at once.
        /// </summary>
        public void Render() { }
    }
}
