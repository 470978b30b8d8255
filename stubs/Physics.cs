// Stand-in for the Unity engine: box colliders, ray casts and the pinhole camera.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The world box around the collider's eight corners.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var b = new Bounds { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3(size.x * ((i & 1) - 0.5f), size.y * ((i >> 1 & 1) - 0.5f), size.z * ((i >> 2) - 0.5f)));
                    b.min = new Vector3(Math.Min(b.min.x, p.x), Math.Min(b.min.y, p.y), Math.Min(b.min.z, p.z));
                    b.max = new Vector3(Math.Max(b.max.x, p.x), Math.Max(b.max.y, p.y), Math.Max(b.max.z, p.z));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active, enabled, solid box within maxDistance; a box that holds the ray's
        /// origin is passed over.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float nearest = maxDistance;
            foreach (BoxCollider box in Engine.Boxes().Where(b => !b.isTrigger))
            {
                // In the box's own frame the ray keeps its parameter, so t stays a world distance.
                Vector3 o = box.transform.InverseTransformPoint(ray.origin) - box.center;
                Vector3 d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
                float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (direction[i] == 0)
                    {
                        // Parallel to this pair of faces: a miss unless the origin lies between them.
                        enter = Math.Abs(origin[i]) > half[i] ? float.PositiveInfinity : enter;
                        continue;
                    }
                    float a = (-half[i] - origin[i]) / direction[i], b = (half[i] - origin[i]) / direction[i];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter > 0 && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hit = new RaycastHit { collider = box, point = ray.origin + ray.direction * enter };
                }
            }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponents<Camera>().FirstOrDefault(c => c.enabled); }
        }

        /// <summary>
        /// A pinhole camera over Screen.width by Screen.height, fieldOfView high.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float k = (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height / 2f);
            Vector3 local = new Vector3((pos.x - Screen.width / 2f) * k, (pos.y - Screen.height / 2f) * k, 1);
            return new Ray(transform.position, transform.TransformPoint(local) - transform.position);
        }
    }
}
