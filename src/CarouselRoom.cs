/*
 * Locks or unlocks a room entry at start: a room whose id is above Config.roomId gets a disabled
 * button with greyed text, and any other room gets an enabled button with its unlock and padLock
 * objects destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselRoom : MonoBehaviour
{
	public int roomId;
	public GameObject unlock;
	public GameObject padLock;

	void Start()
	{
		Button button = GetComponentInChildren<Button>();

		if (roomId > Config.roomId)
		{
			button.interactable = false;
			button.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, 255);
		}
		else
		{
			button.interactable = true;
			Destroy(unlock);
			Destroy(padLock);
		}
	}

}
