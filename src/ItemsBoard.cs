/*
 * Tracks a row of item buttons, each in state S_NONE, S_ON or S_OFF, and swaps each button's
 * sprite to match its state. The code keeps at most one button on, recorded in activeButtonId,
 * where -1 means none. ShowButton and ToggleStateButton switch the previously on button off before
 * changing the target, DisableButton returns a button to the empty sprite, and the getters report
 * the state. buttons, selectedSprites and unselectedSprites are indexed by the same id.
 */
using UnityEngine.UI;
using UnityEngine;

public class ItemsBoard : MonoBehaviour {

    public Image[] buttons;

    [Header("Sprites")]
    private Sprite noneSprite;
    public Sprite[] selectedSprites;
    public Sprite[] unselectedSprites;

    public const int S_NONE = 0;
    public const int S_ON = 1;
    public const int S_OFF = 2;

    private int activeButtonId;
    private int[] stateButtons;

    void Awake()
    {
        // The first button's authored sprite serves as the empty sprite for every button, so
        // buttons[0] must show it when Awake runs.
        noneSprite = buttons[0].sprite;
        activeButtonId = -1;
        stateButtons = new int[buttons.Length];

        for (int i = 0; i < stateButtons.Length; i++)
        {
            stateButtons[i] = S_NONE;
        }
    }

    private void Start()
    {
    }

    public void ShowButton( int buttonId, int state )
    {
        // All buttons set off.
        for (int i = 0; i < stateButtons.Length; i++)
        {
            if(stateButtons[i] == S_ON)
            {
                stateButtons[i] = S_OFF;
                buttons[i].sprite = unselectedSprites[i];
            }
        }
        // Show button.
        stateButtons[buttonId] = state;
        // Any state other than S_ON, including S_NONE, gets the unselected sprite and clears
        // activeButtonId.
        if(state == S_ON)
        {
            activeButtonId = buttonId;
            buttons[buttonId].sprite = selectedSprites[buttonId];
        }
        else
        {
            activeButtonId = -1;
            buttons[buttonId].sprite = unselectedSprites[buttonId];
        }
    }

    public void ToggleStateButton( int buttonId )
    {
        int state = stateButtons[buttonId];

        // A button in S_NONE ignores toggles and plays no sound.
        if( state != S_NONE)
        {
            // Play effect
            AudioController.PlayDefaultEffect(0);

            // Turn off another button
            if ( activeButtonId > -1 && activeButtonId != buttonId && stateButtons[activeButtonId] == S_ON )
            {
                // Switches the previously active button off so that only the toggled button can
                // end up on.
                stateButtons[activeButtonId] = S_OFF;
                buttons[activeButtonId].sprite = unselectedSprites[activeButtonId];
            }

            // Toggle button state
            if (state == S_ON)
            {
                stateButtons[buttonId] = S_OFF;
                activeButtonId = -1;
                buttons[buttonId].sprite = unselectedSprites[buttonId];
            }
            else
            {
                stateButtons[buttonId] = S_ON;
                activeButtonId = buttonId;
                buttons[buttonId].sprite = selectedSprites[buttonId];
            }

        }
    }

    public void DisableButton( int id )
    {
        stateButtons[id] = S_NONE;
        buttons[id].sprite = noneSprite;

        // Disabling the active button also clears the active id, so GetActiveButton returns -1
        // afterwards.
        if (activeButtonId == id)
        {
            activeButtonId = -1;
        }
    }

    public int GetActiveButton()
    {
        return activeButtonId;
    }
    public int GetStateButton(int id)
    {
        return stateButtons[id];
    }
}
