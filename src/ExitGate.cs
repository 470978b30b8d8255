/*
 * Sets exit once an object tagged MainCamera enters the trigger; nothing here clears it.
 */
using UnityEngine;

public class ExitGate : MonoBehaviour {

	[HideInInspector]
	public bool exit;

	void OnTriggerEnter (Collider col)
	{
		if (col.tag == "MainCamera") {
			exit = true;
		}
	}
}
