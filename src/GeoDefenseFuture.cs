using UnityEngine;

public class GeoDefenseFuture : MonoBehaviour {

	[Tooltip("One trigger box a zone: 0 base floor; 1 laboratory")]
	public BoxCollider[] zones;
	public float alertSecondsToGameOver = 5.0f;

	float alertSeconds;

	public bool IsAlertGeodefense (int zoneId)
	{
		return !zones [zoneId].bounds.Contains (transform.position);
	}

	/// <summary>
	/// Called once a frame: true once the alert has lasted longer than alertSecondsToGameOver
	/// without a break.
	/// </summary>
	public bool IsGameOver (int zoneId)
	{
		alertSeconds = IsAlertGeodefense (zoneId) ? alertSeconds + Time.deltaTime : 0.0f;
		return alertSeconds > alertSecondsToGameOver;
	}
}
