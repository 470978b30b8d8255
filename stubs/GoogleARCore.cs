// Stand-in for the phone's AR device (ARCore): its tracking state, set by the host, and a ray cast
// onto the one plane it "detects", the floor at world height 0.
using UnityEngine;

namespace GoogleARCore
{
    public enum SessionStatus { Tracking, LostTracking }

    public enum TrackableHitFlags { PlaneWithinPolygon }

    public static class Session
    {
        public static SessionStatus Status = SessionStatus.Tracking;
    }

    public struct TrackableHit
    {
        public Pose Pose;
    }

    public static class Frame
    {
        /// <summary>
        /// Casts the screen point through Camera.main onto the floor; false when it looks up.
        /// </summary>
        public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, y, 0));
            float t = -ray.origin.y / ray.direction.y;
            hitResult = new TrackableHit { Pose = new Pose { position = ray.origin + ray.direction * t } };
            return t > 0;
        }
    }
}
