/*
 * Counts countownSeconds down by frame time and shows the remainder as mm:ss in the first child
 * Text. Once the value drops below zero it sets isGameOver, shows 00:00 and stops counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownTimer : MonoBehaviour {

    public float countownSeconds = 600.0f;

    private int minutes;
    private int seconds;

    [HideInInspector]
    public bool isGameOver;

    private Text timerText;

    void Awake()
    {
        timerText = GetComponentInChildren<Text>();
        isGameOver = false;
    }

    void Update () {

        if(!isGameOver)
        {
            countownSeconds -= Time.deltaTime;

            minutes = (int)(countownSeconds / 60.0f);
            // Both parts are truncated, so 125.7 seconds shows as 02:05.
            seconds = (int)(countownSeconds % 60.0f);

            if( countownSeconds < 0.0f )
            {
                isGameOver = true;
                timerText.text = "00:00";
            }
            else
            {
                timerText.text = minutes.ToString( "00" ) + ":" + seconds.ToString( "00" );
            }

        }
	}
}
