// Stand-in for Unity's Camera: no rendering, but the real projection maths between world, viewport and screen.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        float? m_Aspect;
        public float aspect
        {
            get => m_Aspect ?? (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f);
            set => m_Aspect = value;
        }

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
            set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
        }
        public float pixelWidth => pixelRect.width;
        public float pixelHeight => pixelRect.height;

        public static Camera main => All().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => All();

        static Camera[] All() => World.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.m_Components.OfType<Camera>()).Where(c => c.enabled && !c.m_Destroyed).OrderBy(c => c.depth).ToArray();

        // Viewport (0..1, 0..1, depth in world units in front of the camera) <-> world.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f, halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return transform.TransformPoint(Local(new Vector3(nx * halfH * aspect, ny * halfH, v.z)));
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            l = Unlocal(l);
            float halfH = orthographic ? orthographicSize : l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(halfH) < 1E-12f) halfH = 1E-12f;
            return new Vector3((l.x / (halfH * aspect) + 1f) * 0.5f, (l.y / halfH + 1f) * 0.5f, l.z);
        }

        // The camera's own scale must not stretch the view: undo it around the local axes.
        Vector3 Local(Vector3 v) { Vector3 s = transform.lossyScale; return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z); }
        Vector3 Unlocal(Vector3 v) => Vector3.Scale(v, transform.lossyScale);

        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }
}
