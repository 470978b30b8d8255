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
		ToFloor (true);
	}

	public void ToBaseFloor ()
	{
		ToFloor (false);
	}

	/// <summary>
	/// Swaps the floors' objects, the code panel's background and the geodefense zone.
	/// </summary>
	void ToFloor (bool laboratory)
	{
		baseFloor.SetActive (!laboratory);
		laboratoryFloor.SetActive (laboratory);
		codePanel3D.SetBackgroundPanel (laboratory ? 2 : 1);
		zoneId = laboratory ? 1 : 0;
		state = laboratory ? S_LABORATORY_FLOOR : S_BASE_FLOOR;
	}
}
