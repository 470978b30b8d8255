/*
 * Lets a clip's end event mark the clip finished and, when a board is set, show that board's
 * button in the off state.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour {

	[Tooltip("Board that gets buttonId when the clip ends; none if empty")]
	public ItemsBoard itemsBoard;
	public int buttonId;

	[HideInInspector]
	public bool isFinish;

	/// <summary>
	/// The clip's end event.
	/// </summary>
	public void OnAnimationFinish ()
	{
		isFinish = true;
		if (itemsBoard != null) {
			itemsBoard.ShowButton (buttonId, ItemsBoard.S_OFF);
		}
	}
}
