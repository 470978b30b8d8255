using UnityEngine;

public class LiftController : MonoBehaviour {

	public CodePanel3D codePanel3D;
	public Animator doorAnimator;

	[Header("Floors")]
	public GameObject baseFloor;
	public GameObject laboratoryFloor;

	[HideInInspector]
	public int state;
	[HideInInspector]
	public int zoneId;

	// FutureController compares state with its own S_OBJECT (11).
	const int S_BASE_FLOOR = 10;
	const int S_LABORATORY_FLOOR = 11;

	public void OpenDoor ()
	{
		doorAnimator.SetBool ("open", true);
	}

	public void ToLaboratoryFloor ()
	{
		baseFloor.SetActive (false);
		laboratoryFloor.SetActive (true);
		codePanel3D.SetBackgroundPanel (2);
		zoneId = 1;
		state = S_LABORATORY_FLOOR;
	}

	public void ToBaseFloor ()
	{
		laboratoryFloor.SetActive (false);
		baseFloor.SetActive (true);
		codePanel3D.SetBackgroundPanel (1);
		zoneId = 0;
		state = S_BASE_FLOOR;
	}
}
