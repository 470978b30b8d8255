/*
 * Sets the sibling Image's sprite to the background for a room index from 0 to 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundImages : MonoBehaviour
{
    [Tooltip(" 0 Default\n 1 Christmas\n 2 Future")]
    public Sprite[] backgrounds;

    public void SetGameSelectedBackground(int room)
    {
        GetComponent<Image>().SetSprite(backgrounds[room]);
    }
}
