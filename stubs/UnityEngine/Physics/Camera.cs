// Stand-in for Unity's Camera: settings kept as state; screen and world map orthographically (screen x,y = world x,y, rays along +z), so a touch at an object's position hits its collider.
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float? aspectField;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth { get { return Mathf.RoundToInt(ScreenSize().x * rect.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(ScreenSize().y * rect.height); } }
        public Rect pixelRect { get { Vector2 s = ScreenSize(); return new Rect(rect.x * s.x, rect.y * s.y, rect.width * s.x, rect.height * s.y); } }
        public float aspect { get { return aspectField ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { aspectField = value; } }
        public void ResetAspect() { aspectField = null; }
        // How many times Render was called (nothing is drawn).
        public int renderCount { get; private set; }
        public void Render() { renderCount++; }

        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera. This
                // stub falls back to the first enabled camera of any tag.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        public static Camera[] allCameras { get { return Host.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        float Z { get { return transform.position.z; } }
        /// <summary>
        /// Unlike Unity, the mapping ignores the camera's rotation, its orthographic flag,
        /// orthographicSize and fieldOfView; only its z position is used.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(position.x, position.y, position.z - Z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, Z + position.z); }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, Z), Vector3.forward); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { Rect p = pixelRect; return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { Rect p = pixelRect; return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z); }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

        // The screen's size in pixels, read from the stand-in's Screen (another part of it) when present.
        static PropertyInfo screenWidth, screenHeight;
        static bool screenLooked;
        static Vector2 ScreenSize()
        {
            if (!screenLooked)
            {
                screenLooked = true;
                System.Type screen = typeof(Camera).Assembly.GetType("UnityEngine.Screen");
                screenWidth = screen?.GetProperty("width", BindingFlags.Public | BindingFlags.Static);
                screenHeight = screen?.GetProperty("height", BindingFlags.Public | BindingFlags.Static);
            }
            if (screenWidth == null || screenHeight == null) return new Vector2(1280f, 720f);
            return new Vector2(System.Convert.ToSingle(screenWidth.GetValue(null)), System.Convert.ToSingle(screenHeight.GetValue(null)));
        }
    }
}
