// Stand-in for UnityEngine's Camera (the engine is not available here): an orthographic camera whose
// world units are the screen's pixels; Camera.main is the active camera tagged "MainCamera".
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.Live && go.tag == "MainCamera")
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam && cam.enabled) return cam;
                    }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        /// <summary>Screen pixels to world: the camera's position is the screen's bottom-left corner
        /// (the game's 2D camera keeps it at 0,0).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x + c.x, p.y + c.y, p.z + c.z);
        }
    }
}
