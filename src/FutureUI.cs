/*
 * Opens popups by index and tracks the open one of each kind, with -1 for none, closing the
 * previous popup of that kind first. It also fills the localized game-over text and goes back to
 * the main scene with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FutureUI : MonoBehaviour {

	public ItemsBoard[] itemsBoards;
	public GameObject menuButton;

	[Tooltip("0 pause menu; 1 geodefense alert; 2 game over; 3 room complete")]
	public GameObject[] mainPopups;
	[Tooltip("0 intro")]
	public GameObject[] gamePopups;
	public Text gameOverText;

	[HideInInspector]
	public int mainPopupId = -1;
	[HideInInspector]
	public int gamePopupId = -1;

	/// <summary>
	/// Closes the open main popup and opens id; -1 opens none.
	/// </summary>
	public void ShowMainPopup (int id)
	{
		if (mainPopupId >= 0) {
			mainPopups [mainPopupId].SetActive (false);
		}
		mainPopupId = id;
		if (id >= 0) {
			mainPopups [id].SetActive (true);
		}
	}

	public void ShowGamePopup (int id, bool playEffect)
	{
		if (playEffect) {
			AudioController.PlayDefaultEffect (0);
		}
		// The previous game popup is closed first, so this method never leaves two open.
		HideGameUI ();
		gamePopupId = id;
		gamePopups [id].SetActive (true);
	}

	public void CloseGamePopup ()
	{
		AudioController.PlayDefaultEffect (0);
		HideGameUI ();
	}

	public void HideGameUI ()
	{
		if (gamePopupId >= 0) {
			gamePopups [gamePopupId].SetActive (false);
			gamePopupId = -1;
		}
	}

	public void SetGameOverText (bool timeIsUp)
	{
		// An unknown key shows LocalizationManager's placeholder text instead.
		gameOverText.text = LocalizationManager.instance.GetLocalizedValue (timeIsUp ? "FUTURE.TIME_IS_UP" : "FUTURE.GEODEFENSE");
	}

	public void LoadMainScene ()
	{
		AudioController.PlayDefaultEffect (0);
		SceneManager.LoadScene ("Main");
	}
}
