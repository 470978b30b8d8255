/*
 * Opens the lift door through liftController when TurnOn is called.
 */
using UnityEngine;

public class FuseController : MonoBehaviour {

	public LiftController liftController;

	public void TurnOn ()
	{
		liftController.OpenDoor ();
	}
}
