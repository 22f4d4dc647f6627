// Stand-in for the Unity engine's camera and screen (not Unity's code): a perspective camera on a
// phone held in portrait.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Scene.cameras)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float HalfHeight(float depth) { return depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            return transform.position + transform.forward * v.z + transform.right * ((v.x - 0.5f) * 2 * h * aspect)
                + transform.up * ((v.y - 0.5f) * 2 * h);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float z = Vector3.Dot(d, transform.forward);
            float h = HalfHeight(z);
            if (Math.Abs(h) < 1e-6f) return new Vector3(0.5f, 0.5f, z);
            return new Vector3(Vector3.Dot(d, transform.right) / (2 * h * aspect) + 0.5f, Vector3.Dot(d, transform.up) / (2 * h) + 0.5f, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
        }

        /// <summary>Whether a box lies at least partly in front of the camera and inside the view.</summary>
        internal bool Sees(Bounds box)
        {
            Vector3 d = box.center - transform.position;
            float z = Vector3.Dot(d, transform.forward) + Reach(box, transform.forward);
            if (z <= 0.3f) return false;
            float h = HalfHeight(z);
            return Math.Abs(Vector3.Dot(d, transform.up)) <= h + Reach(box, transform.up)
                && Math.Abs(Vector3.Dot(d, transform.right)) <= h * aspect + Reach(box, transform.right);
        }

        /// <summary>How far the box reaches from its centre along a direction.</summary>
        static float Reach(Bounds box, Vector3 axis)
        {
            Vector3 e = box.extents;
            return Math.Abs(axis.x) * e.x + Math.Abs(axis.y) * e.y + Math.Abs(axis.z) * e.z;
        }
    }
}
