/*
 * Places the hidden room where the first new touch hits a detected plane, and reports it placed
 * only while ARCore is tracking.
 */
using GoogleARCore;
using UnityEngine;

namespace AR.ARCore.ARController
{
    public class ARController : MonoBehaviour
    {
        [Tooltip("The room; inactive until it is placed")]
        public GameObject portal;

        public GameObject snackBar;

        void Update()
        {
            // Until the portal is placed, a touch that begins is cast onto the detected planes and
            // the first hit places it.
            if (!portal.activeSelf && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Touch touch = Input.GetTouch(0);
                TrackableHit hit;
                // Only hits inside a detected plane's boundary count; a miss leaves the portal
                // hidden, and the next new touch tries again.
                if (Frame.Raycast(touch.position.x, touch.position.y, TrackableHitFlags.PlaneWithinPolygon, out hit))
                {
                    portal.transform.position = hit.Pose.position;
                    portal.SetActive(true);
                    Debug.Log(">>> Portal placed at " + hit.Pose.position);
                }
            }
        }

        public bool GetIsPortalPlaced()
        {
            // A placed portal with tracking lost gives false.
            return portal.activeSelf && Session.Status == SessionStatus.Tracking;
        }

        public void HideSnackBar()
        {
            snackBar.SetActive(false);
        }
    }
}
