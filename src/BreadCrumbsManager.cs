using UnityEngine;

public class BreadCrumbsManager : MonoBehaviour {

	bool[] crumbs = new bool[18];

	/// <summary>
	/// Marks step id (0 to 17) of the room as reached; marking it again changes nothing.
	/// </summary>
	public void SetCrumb (int id)
	{
		if (!crumbs [id]) {
			crumbs [id] = true;
			Debug.Log (">>> Crumb " + id);
		}
	}
}
