/*
 * Flips the night vision overlay on each click, with the click sound; glassesOn tracks the
 * overlay's state.
 */
using UnityEngine;

public class NightVisionUI : MonoBehaviour {

	public GameObject nightVision;

	[HideInInspector]
	public bool glassesOn;

	public void SwitchGlasses ()
	{
		AudioController.PlayDefaultEffect (0);
		glassesOn = !glassesOn;
		nightVision.SetActive (glassesOn);
	}
}
