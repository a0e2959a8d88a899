// Stand-in of the Unity engine (not Unity's code): the perspective camera and its screen/viewport/world conversions.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;                                 // vertical, degrees
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                // Only the tag is checked, so a disabled or inactive camera can be returned.
                // Unity's Camera.main gives the first enabled camera tagged MainCamera.
                foreach (Camera c in Host.All<Camera>())
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float TanHalfFov { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float th = TanHalfFov;
            return new Vector3(0.5f + 0.5f * p.x / (p.z * th * aspect), 0.5f + 0.5f * p.y / (p.z * th), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float th = TanHalfFov;
            Vector3 d = new Vector3((position.x * 2f - 1f) * th * aspect, (position.y * 2f - 1f) * th, 1f);
            Vector3 dir = transform.rotation * d;
            return new Ray(transform.position + dir * nearClipPlane, dir.normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
