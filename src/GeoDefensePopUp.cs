/*
 * While enabled, vibrates the device about every 0.7 seconds. The timer restarts at zero on enable
 * and again after passing 0.7, and each pass through zero triggers one vibration.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeoDefensePopUp : MonoBehaviour {

    float timer;

	void OnEnable ()
    {
        timer = 0.0f;
    }
	
	void Update ()
    {
        if(timer == 0.0f)
        {
			Handheld.Vibrate();

            timer += Time.deltaTime;
        }
        else if (timer > 0.7f)
        {
            timer = 0.0f;
		}
        else
        {
            timer += Time.deltaTime;
        }
    }
}
