/*
 * Runs the room's puzzle as a state machine stepped each LateUpdate: it waits for the room to run,
 * then goes through three item stages (GLASSES, OBJECT, PEDESTAL), then reaches WIN or GAME_OVER,
 * both ending in EXIT. On each stage frame it first calls IsGameOver and CheckAlertGeodefense,
 * then reads one tapped object from TouchObject and reacts by its name. The active button of the
 * current ItemsBoard stands for the item the player holds. Progress is kept in breadcrumbs, in the
 * boards' button states and in fields such as pedestalObjectsState and checkObject. A pause in
 * RoomController parks the stage in pausedState and routes back through S_RESUME.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class FutureController : MonoBehaviour {

	public RoomController roomController;
	public NightVisionUI nightVisionUI;
	public ExitGate exitGate;
	public CountDownTimer countdownTimer;
	FutureUI futureUI;
	GeoDefenseFuture geoDefenseFuture;

	public BreadCrumbsManager crumbs;

	public Animator doorLift;

	GameObject fuseCharger;
	GameObject metallicStick;
	GameObject screwdriver;
	public GameObject screwsLaboratory;
	GameObject antenna;
	GameObject battery;
	public GameObject chassisBase;
	public AnimationEvents chipBaseAnimationEvents;

	/// <summary>
	/// Mount flags on the chassis: 0 screws, 1 battery, 2 antenna.
	/// </summary>
	bool[] pedestalObjectsState;

	public LiftController liftController;
	Animator lightLiftAnimator;

	/// <summary>
	/// Set by the first chassis tap after all three mounts; the next chassis tap with no item
	/// selected moves on to the pedestal stage.
	/// </summary>
	bool checkObject;

	/// <summary>
	/// Current stage; pausedState holds the stage to return to after S_RESUME.
	/// </summary>
	int state;
	int pausedState;
	const int S_INIT = 0;
	const int S_RESUME = 1;
	const int S_GLASSES = 10;
	const int S_OBJECT = 11;
	const int S_PEDESTAL = 12;
	const int S_GAME_OVER = 97;
	const int S_WIN = 98;
	const int S_EXIT = 99;

	GraphicRaycaster uiRaycaster;
	PointerEventData uiPointerEventData;
	EventSystem uiEventSystem;

	void Awake ()
	{
		futureUI = GetComponent<FutureUI> ();
		// The light animator sits on the lift controller's own GameObject.
		lightLiftAnimator = liftController.gameObject.GetComponent<Animator> ();
	}

	void Start ()
	{
		geoDefenseFuture = Camera.main.GetComponent<GeoDefenseFuture> ();

		state = S_INIT;
		Debug.Log (">>> State INIT");

		// The timer, night vision and the laboratory pieces stay hidden until their stage reaches
		// them.
		countdownTimer.gameObject.SetActive (false);

		nightVisionUI.gameObject.SetActive (false);

		pedestalObjectsState = new bool[3] { false, false, false };

		screwsLaboratory.SetActive (false);
		chassisBase.SetActive (false);
		chipBaseAnimationEvents.gameObject.SetActive (false);

		checkObject = false;

		uiRaycaster = GetComponent<GraphicRaycaster>();
		uiEventSystem = GetComponent<EventSystem>();
	}

	void LateUpdate ()
	{
		// A pause hides the game UI and routes back through S_RESUME, which reshows it without the
		// intro popup and goes back to the stage the pause left.
		if (roomController.state == RoomController.STATE.PAUSE) {
			countdownTimer.gameObject.SetActive (false);
			futureUI.itemsBoards [0].gameObject.SetActive (false);
			futureUI.HideGameUI ();
			// Keeps the original stage through every paused frame instead of overwriting it with
			// S_RESUME.
			if (state != S_RESUME) {
				pausedState = state;
			}
			state = S_RESUME;
			return;
		}

		GameObject touchObj = null;

		switch (state) {
		case S_INIT:
		case S_RESUME:
			if (roomController.state == RoomController.STATE.RUN) {
				// The first run starts the glasses stage; board 0 is shown only when heading back
				// to that stage.
				if (state == S_INIT) {
					pausedState = S_GLASSES;
				}
				countdownTimer.gameObject.SetActive (true);
				futureUI.itemsBoards [0].gameObject.SetActive (pausedState == S_GLASSES);
				futureUI.ShowMainPopup(-1);
				if (state == S_INIT) {
					futureUI.ShowGamePopup (0, false);
				}
				roomController.maskInside.SetActive (true);
				state = pausedState;
				Debug.Log (">>> State " + (state == S_GLASSES ? "GLASSES" : state.ToString ()));
			}
			break;
		case S_GLASSES:
			// IsGameOver switches the state itself, so a true result just skips this frame's stage
			// work.
			if (!IsGameOver ()) {
				CheckAlertGeodefense ();
				touchObj = TouchObject ();
				if (touchObj != null) {
					switch (touchObj.name) {
					case "fuse_charger":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj.GetComponent<BoxCollider> ());
						fuseCharger = touchObj;
						fuseCharger.SetActive (false);
						crumbs.SetCrumb (0);
						futureUI.itemsBoards [0].ShowButton (0, ItemsBoard.S_OFF);
						break;
					case "fuse_box":
						// The charger must be selected and still hidden, that is, collected but
						// not yet placed.
						if (futureUI.itemsBoards [0].GetActiveButton () == 0 && !fuseCharger.activeSelf) {
							AudioController.PlayDefaultEffect (1);
							fuseCharger.SetActive (true);
							fuseCharger.GetComponent<Animator> ().SetBool ("state", true);
							// Placing the charger enables the code panel, whose OnEnable then
							// builds its touch grid.
							liftController.codePanel3D.gameObject.SetActive(true);
							fuseCharger = null;
							crumbs.SetCrumb (3);
							futureUI.itemsBoards [0].DisableButton (0);
						}
						break;
					case "fluorescent_light_lift_base":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj);
						crumbs.SetCrumb (1);
						futureUI.itemsBoards [0].ShowButton (1, ItemsBoard.S_OFF);
						break;
					case "socle_light_lift":
						if (futureUI.itemsBoards [0].GetActiveButton () == 1) {
							lightLiftAnimator.SetBool ("activate_light_lift", true);
							crumbs.SetCrumb (6);
							futureUI.itemsBoards [0].DisableButton (1);
						}
						break;
					case "metallic_stick":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj.GetComponent<BoxCollider> ());
						metallicStick = touchObj;
						metallicStick.SetActive (false);
						crumbs.SetCrumb (2);
						futureUI.itemsBoards [0].ShowButton (2, ItemsBoard.S_OFF);
						break;
					case "glass_box_glasses":
						if (futureUI.itemsBoards [0].GetActiveButton () == 2) {
							metallicStick.SetActive (true);
							metallicStick.GetComponent<Animator> ().enabled = true;
							crumbs.SetCrumb (4);
							futureUI.itemsBoards [0].DisableButton (2);
							// The glasses can be picked up only after the stick has been used on
							// the glass box.
							GameObject.Find ("night_glasses").GetComponent<BoxCollider>().enabled = true;
						}
						break;
					case "night_glasses":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj);
						metallicStick = null;
						crumbs.SetCrumb (5);
						nightVisionUI.gameObject.SetActive (true);
						break;
					case "DownLiftButton":
						AudioController.PlayDefaultEffect (0);
						this.liftController.ToLaboratoryFloor ();
						break;
					case "UpLiftButton":
						AudioController.PlayDefaultEffect (0);
						this.liftController.ToBaseFloor ();
						break;
					}
				}
				// The stage advances only when the lift controller's state equals S_OBJECT and the
				// glasses are worn.
				if (this.liftController.state == S_OBJECT && nightVisionUI.glassesOn) {
					crumbs.SetCrumb (8);
					futureUI.itemsBoards [0].gameObject.SetActive (false);
					futureUI.itemsBoards [1].gameObject.SetActive (true);
					state = S_OBJECT;
				}
			}
			break;
		case S_OBJECT:
			if (!IsGameOver ()) {
				CheckAlertGeodefense ();
				touchObj = TouchObject ();
				if (touchObj != null) {
					switch (touchObj.name) {
					case "screwdriver":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj.GetComponent<BoxCollider> ());
						screwdriver = touchObj;
						screwdriver.SetActive (false);
						crumbs.SetCrumb (11);
						futureUI.itemsBoards [1].ShowButton (0, ItemsBoard.S_OFF);
						break;
					case "Breather":
						// As with the fuse box, the screwdriver must be selected and still hidden.
						if (futureUI.itemsBoards [1].GetActiveButton () == 0 && !screwdriver.activeSelf) {
							AudioController.PlayDefaultEffect (1);
							Destroy (touchObj.GetComponent<BoxCollider> ());
							screwdriver.SetActive(true);
							screwdriver.GetComponentInParent<Animator> ().SetBool ("activate_screwdriver", true);
							crumbs.SetCrumb (12);
							futureUI.itemsBoards [1].DisableButton (0);
						}
						break;
					case "battery":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj.GetComponent<BoxCollider> ());
						touchObj.SetActive (false);
						battery = touchObj;
						crumbs.SetCrumb (9);
						futureUI.itemsBoards [1].ShowButton (2, ItemsBoard.S_OFF);
						break;
					case "antenna":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj.GetComponent<BoxCollider> ());
						touchObj.SetActive (false);
						antenna = touchObj;
						crumbs.SetCrumb (10);
						futureUI.itemsBoards [1].ShowButton (3, ItemsBoard.S_OFF);
						break;
					// Picking the chip here sets board 1 button 4, whose state is carried over to
					// board 2 when the stage changes.
					case "chip":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj);
						crumbs.SetCrumb (13);
						futureUI.itemsBoards [1].ShowButton (4, ItemsBoard.S_OFF);
						break;
					case "chassis":
						// Button 1 needs the battery already mounted; button 4, the chip, is
						// rejected on the chassis.
						switch (futureUI.itemsBoards [1].GetActiveButton ()) {
						case 1:
							if (pedestalObjectsState [1]) {
								AudioController.PlayDefaultEffect (1);
								pedestalObjectsState [0] = true;
								screwsLaboratory.SetActive (true);
								futureUI.itemsBoards [1].DisableButton (1);
							} else {
								AudioController.PlayDefaultEffect (13);
							}
							break;
						case 2:
							AudioController.PlayDefaultEffect (1);
							pedestalObjectsState [1] = true;
							battery.SetActive (true);
							battery.GetComponent<Animator> ().SetBool ("to_mount", true);
							futureUI.itemsBoards [1].DisableButton (2);
							break;
						case 3:
							AudioController.PlayDefaultEffect (1);
							pedestalObjectsState [2] = true;
							antenna.SetActive (true);
							antenna.GetComponent<Animator> ().SetBool ("to_mount", true);
							futureUI.itemsBoards [1].DisableButton (3);
							break;
						case 4:
							AudioController.PlayDefaultEffect (13);
							break;
						}

						// Computed after this tap's mount, so the tap that mounts the last item
						// also sets checkObject on the same frame.
						bool allPedestalItemsActive = true;
						for (int i = 0; i < 3; i++) {
							if (!pedestalObjectsState [i]) {
								allPedestalItemsActive = false;
								break;
							}
						}
						// Needs a later, separate tap with no item selected (-1). It removes the
						// chassis, opens board 2 and copies the chip's ON or OFF state from board
						// 1 button 4 to board 2 button 1, so a chip picked earlier stays usable.
						if (checkObject == true) {
							if (futureUI.itemsBoards [1].GetActiveButton () == -1) {
								crumbs.SetCrumb (15);
								AudioController.PlayDefaultEffect (1);
								pedestalObjectsState [0] = false;
								Destroy (touchObj);
								futureUI.itemsBoards [2].gameObject.SetActive (true);
								switch (futureUI.itemsBoards [1].GetStateButton (4)) {
								case ItemsBoard.S_ON:
									futureUI.itemsBoards [2].ShowButton (1, ItemsBoard.S_ON);
									break;
								case ItemsBoard.S_OFF:
									futureUI.itemsBoards [2].ShowButton (1, ItemsBoard.S_OFF);
									break;
								}
								futureUI.itemsBoards [2].ShowButton (0, ItemsBoard.S_OFF);
								futureUI.itemsBoards [1].gameObject.SetActive (false);
								state = S_PEDESTAL;
							}
						} else {
							if (allPedestalItemsActive) {
								crumbs.SetCrumb (14);
								checkObject = true;
							}
						}
						break;
					case "DownLiftButton":
						AudioController.PlayDefaultEffect (0);
						this.liftController.ToLaboratoryFloor ();
						break;
					case "UpLiftButton":
						AudioController.PlayDefaultEffect (0);
						this.liftController.ToBaseFloor ();
						break;
					}
				}
			}
			break;
		case S_PEDESTAL:
			if (!IsGameOver ()) {
				CheckAlertGeodefense ();
				touchObj = TouchObject ();
				if (touchObj != null) {
					switch (touchObj.name) {
					// Handles a chip left uncollected in the previous stage.
					case "chip":
						AudioController.PlayDefaultEffect (1);
						Destroy (touchObj);
						crumbs.SetCrumb (13);
						futureUI.itemsBoards [2].ShowButton (1, ItemsBoard.S_OFF);
						break;
					case "pedestal":
						if (futureUI.itemsBoards [2].GetActiveButton () == 0) {
							AudioController.PlayDefaultEffect (1);
							Destroy (touchObj.GetComponent<BoxCollider> ());
							chassisBase.SetActive (true);
							crumbs.SetCrumb (16);
							futureUI.itemsBoards [2].DisableButton (0);
						}
						break;
					case "chassis_base":
						// Inserting the chip shows the chip animation object; its isFinish flag
						// then ends the stage below.
						if (futureUI.itemsBoards [2].GetActiveButton () == 1) {
							AudioController.PlayDefaultEffect (1);
							Destroy (touchObj.GetComponent<BoxCollider> ());
							chipBaseAnimationEvents.gameObject.SetActive (true);
							crumbs.SetCrumb (17);
							futureUI.itemsBoards [2].DisableButton (1);
							futureUI.itemsBoards [2].gameObject.SetActive (false);
						}
						break;
					case "DownLiftButton":
						AudioController.PlayDefaultEffect (0);
						this.liftController.ToLaboratoryFloor ();
						break;
					case "UpLiftButton":
						AudioController.PlayDefaultEffect (0);
						this.liftController.ToBaseFloor ();
						break;
					}
				}
				// The force field and night vision are removed before WIN, where the exit gate is
				// watched.
				if (chipBaseAnimationEvents.isFinish) {
					AudioController.StopRoomEffect (0); // FORCE FIELD OFF
					GameObject.Find("Force_Field").SetActive(false);
					
					Destroy (nightVisionUI.gameObject);
					Debug.Log (">>> State WIN");
					state = S_WIN;
				}
			}
			break;
		case S_WIN:
			if (!IsGameOver ()) {
				CheckAlertGeodefense ();
				// On exit the timer is flagged as over to stop it, the next room id is saved and
				// the room switches to EXIT; S_EXIT has no case, so the machine stops there.
				if (exitGate.exit) {
					AudioController.PlayDefaultEffect (1);
					futureUI.ShowMainPopup (3);

					string sceneName = SceneManager.GetActiveScene ().name;
					var levelCompleteParams = new System.Collections.Generic.Dictionary<string, object>();
					levelCompleteParams.Add ("time_left", countdownTimer.countownSeconds);
					AnalyticsEvent.LevelComplete (sceneName, levelCompleteParams);

					countdownTimer.isGameOver = true;

					Config.roomId++;
					Config.SaveData ();
					Debug.Log (">>> State EXIT");
					roomController.state = RoomController.STATE.EXIT;
					state = S_EXIT;
				}
			}
			break;
		case S_GAME_OVER:
			futureUI.menuButton.SetActive (false);
			futureUI.ShowMainPopup (2);
			// Read before it is forced true, so the text can tell a timeout (true) from a
			// geodefense loss (false).
			futureUI.SetGameOverText (countdownTimer.isGameOver);
			countdownTimer.isGameOver = true;

			string sceneName2 = SceneManager.GetActiveScene ().name;
			var levelFailParams = new System.Collections.Generic.Dictionary<string, object>();
			levelFailParams.Add ("time_left", countdownTimer.countownSeconds);
			AnalyticsEvent.LevelFail (sceneName2, levelFailParams);

			Debug.Log (">>> State EXIT");
			roomController.state = RoomController.STATE.EXIT;
			state = S_EXIT;
			break;
		}
	}

	/// <summary>
	/// Returns the GameObject under a new single touch, or null. Nothing is returned while a game
	/// or main popup is open, including the geodefense alert, or when the touch hits a UI element
	/// first; the physics ray reaches 1 unit and only colliders tagged Interaction count.
	/// </summary>
	GameObject TouchObject ()
	{
		GameObject touchObj = null;
		if (Input.touchCount == 1 && futureUI.gamePopupId < 0 && futureUI.mainPopupId < 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				// Comprueba si el toque es sobre algún botón o imagen de tipo UI
				uiPointerEventData = new PointerEventData (uiEventSystem);
				uiPointerEventData.position = touch.position;
				List<RaycastResult> raycastResults = new List<RaycastResult> ();
				uiRaycaster.Raycast (uiPointerEventData, raycastResults);
				Debug.Log (">>> TouchObject raycastResults UI " + touch.position.ToString () + " " + raycastResults.Count.ToString ());
				if (raycastResults.Count == 0) {
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay (touch.position);
					if (Physics.Raycast (ray, out hit, 1f)) {
						Debug.Log (">>> TouchObject collider " + hit.collider.name + "(tag " + hit.collider.tag + ")");
						if (hit.collider.tag == "Interaction") {
							touchObj = hit.collider.gameObject;
						}
					}
				}
			}
		}
		return touchObj;
	}

	bool IsGameOver ()
	{
		// The countdown is checked before the geodefense zone, so a timeout takes precedence when
		// both apply.
		if (countdownTimer.isGameOver) {
			Debug.Log (">>> GAME_OVER (countdown)");
			state = S_GAME_OVER;
		} else if (geoDefenseFuture.IsGameOver (liftController.zoneId)) {
			Debug.Log (">>> GAME_OVER (geodefense)");
			state = S_GAME_OVER;
		}

		// Hides every items board and destroys night vision before the S_GAME_OVER case runs on
		// the next frame.
		if (state == S_GAME_OVER) {
			Destroy (nightVisionUI.gameObject);
			for (int i = 0; i < futureUI.itemsBoards.Length; i++) {
				futureUI.itemsBoards [i].gameObject.SetActive (false);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows main popup 1 while the lift's current zone is on alert and closes it when the alert
	/// ends, leaving other popups alone; while it is open, TouchObject ignores taps.
	/// </summary>
	void CheckAlertGeodefense ()
	{
		if (geoDefenseFuture.IsAlertGeodefense (liftController.zoneId)) {
			if (futureUI.mainPopupId != 1) {
				futureUI.ShowMainPopup (1);
			}
		} else {
			if (futureUI.mainPopupId == 1) {
				futureUI.ShowMainPopup (-1);
			}
		}
	}
}
