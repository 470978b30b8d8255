/*
 * Controls an AR portal room through a small state machine. Start waits until ARController reports
 * the portal as placed, faces the room toward the camera and sets the outside view. The camera's
 * local z compared with the gate's local z tells which side of the gate the camera is on. The
 * trigger moves state to ENTER, and Update runs the ENTER, PAUSE and EXIT actions once per change
 * of state. Losing the portal or calling PauseGame moves the room to PAUSED, and ResumeGame picks
 * RUN or OUTSIDE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AR.ARCore.ARController;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class RoomController : MonoBehaviour
{

    public GameObject visibleRoom;
    public GameObject hideRoom;
    public GameObject halfObjects;

    [Header("Gate")]
    public GameObject maskOutside;
    public GameObject maskInside;

    // For gate teleport
    private GameObject gate;
    /// <summary>
    /// The gate's z in the room's local space, read once in Start.
    /// </summary>
    private float gateZ;

    private Scene currentScene;
    private ARController arController;
    private Transform cameraTransform;

    [HideInInspector]
    public STATE state;
    /// <summary>
    /// State recorded at the end of the last change pass; Update runs the state actions only on
    /// frames where state differs from it. Both this and state start as UNDEFINED.
    /// </summary>
    private STATE stateLastFrame;
    /// <summary>
    /// Prevents repeated entry. It is set on entering, and cleared by a pause or by the camera
    /// leaving the trigger while OUTSIDE.
    /// </summary>
    private bool isInside;

    public enum STATE : int
    {
        UNDEFINED,
        OUTSIDE,
        ENTER,
        RUN,
        PAUSE,
        PAUSED,
        EXIT

    };

    void Awake() {
        isInside = false;
        Debug.Log(">>> RoomController Awake.");
    }

    IEnumerator Start()
    {
        arController = GameObject.FindWithTag("ARController").GetComponent<ARController>();

        // State stays UNDEFINED while waiting, which keeps Update away from the camera and gate
        // fields that are still unset.
        while(!arController.GetIsPortalPlaced())
        {
            Debug.Log(">>>AR NOT READY YET");
            yield return null;
        }


        Debug.Log(">>> RoomController Start after AR Achor set");


        //Everything after this point is guaranteed to happen after the singleton variable has been set.

        currentScene = SceneManager.GetActiveScene();
        string eventName = "portal_placed";
        var eventParams = new Dictionary<string, object> {
          { "room", currentScene.name}
        };
        AnalyticsEvent.Custom( eventName, eventParams );

        cameraTransform = Camera.main.transform;
        gate = GameObject.FindGameObjectWithTag("Gate");

        gateZ = transform.InverseTransformPoint(gate.transform.position).z;
        state = STATE.OUTSIDE;

        Debug.Log("Start STATE: " + state);

        // Room start with visible room
        Vector3 cameraPosition = cameraTransform.position;
        // Flattening the camera position to the room's height turns the room only about its
        // vertical axis.
        cameraPosition.y = this.transform.position.y;
        this.transform.LookAt(cameraPosition);

        maskOutside.SetActive(true);
        maskInside.SetActive(false);

        visibleRoom.SetActive(true);
        halfObjects.SetActive(true);
        hideRoom.SetActive(false);
        Debug.Log(">>>> Room  Controller Start END!");
    }

    private void OnTriggerEnter(Collider col)
    {
        Debug.Log(">>> Collision detected");
        Debug.Log("STATE: "+state);

        // The entering collider is not checked. Entry depends only on the camera's local z being
        // above gateZ: with gateZ 0.5, a camera at 1.2 enters and one at 0.3 does not.
        if (state == STATE.OUTSIDE || state == STATE.PAUSED)
        {
            Debug.Log(">>> Cam Colilision detected.");
            float cameraZ = transform.InverseTransformPoint(cameraTransform.position).z;
            bool doorOpen = cameraZ > gateZ;

            if(!isInside && doorOpen)
            {
                Debug.Log(">>> Cam Colilision detected thru the correct side of the portal.");
                state = STATE.ENTER;
                isInside = true;
                arController.HideSnackBar();

                Debug.Log(">>> RoomController ENTER");
            }

        }

    }

    private void OnTriggerExit(Collider collider)
    {
        // Only the camera leaving while OUTSIDE re-arms entry.
        if (collider.tag == "MainCamera" && state == STATE.OUTSIDE)
        {
            isInside = false;
        }
    }

    void Update()
    {
        // Losing the portal placement during play forces a pause, which puts the gate and masks
        // back; before Start has set the room up (UNDEFINED) there is nothing to pause.
        if( (!arController.GetIsPortalPlaced() && state != STATE.UNDEFINED && state != STATE.OUTSIDE && state != STATE.PAUSED))
        {
            state = STATE.PAUSE;
        }

        // In OUTSIDE and PAUSED, the visible room and half objects follow the camera's side every
        // frame: they are hidden when the camera is below gateZ and shown otherwise. ResumeGame
        // later reads visibleRoom's active flag.
        if (state == STATE.OUTSIDE || state == STATE.PAUSED)
        {
            // Teleport outside
            float cameraZ = transform.InverseTransformPoint(cameraTransform.position).z;
            bool doorOpen = cameraZ < gateZ;
            if (doorOpen)
            {
                // If the player has gone through the gate into the AR Room, disable the visible room.
                visibleRoom.SetActive(false);
                halfObjects.SetActive(false);
            }
            else
            {
                // More accurate effect
                visibleRoom.SetActive(true);
                halfObjects.SetActive(true);
            }
        }

        if(stateLastFrame != state)
        {
          
            switch (state)
            {
                // ENTER lasts one frame. It removes the gate, shows both room sets, hides the half
                // objects and moves straight to RUN. Because stateLastFrame takes the value after
                // this switch, RUN triggers nothing on the next frame.
                case STATE.ENTER:

                    string eventName = "portal_walked_into";
                    var eventParams = new Dictionary<string, object> {
                      { "room", currentScene.name}
                    };
                    AnalyticsEvent.Custom( eventName, eventParams );

                    gate.SetActive(false);

                    visibleRoom.SetActive(true);
                    hideRoom.SetActive(true);
                    halfObjects.SetActive(false);

                    state = STATE.RUN;
                    Debug.Log(">>> RoomController RUN");
                    break;
                case STATE.PAUSE:
                    
                    // PAUSE restores the layout Start sets up, re-arms entry and settles in
                    // PAUSED.
                    gate.SetActive(true);

                    // Mask both sides
                    maskOutside.SetActive(true);
                    maskInside.SetActive(false);
                    
                    // Room start with visible room
                    visibleRoom.SetActive(true);
                    halfObjects.SetActive(true);
                    hideRoom.SetActive(false);
                    isInside = false;

                    state = STATE.PAUSED;
                    Debug.Log(">>> RoomController PAUSE Adjustments applied");
                    break;

                case STATE.PAUSED:
                    Debug.Log(">>> RoomController PAUSED");
                    break;

                case STATE.EXIT:
                    // Disabling the component stops Update.
                    this.enabled = false;
                    break;

                default:

                    break;

            }
            stateLastFrame = state;
        }

    }

    public void PauseGame()
    {
        // Only a running room can be paused.
        if ( state == STATE.RUN )
        {
            state = STATE.PAUSE;
        }
    }

    public void ResumeGame()
    {
        if (state == STATE.PAUSED)
        {
            // visibleRoom is active in PAUSED when the camera was last at or past gateZ. That case
            // resumes straight to RUN without rerunning the ENTER actions, and any other case
            // returns to OUTSIDE.
            if( visibleRoom.activeSelf)
            {
                state = STATE.RUN;
            }
            else
            {
                state = STATE.OUTSIDE;
            }
        }
    }
}
