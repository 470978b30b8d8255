/*
 * Drives the main menu by showing one panel from bodies at a time and setting the title and footer
 * buttons for it. Menu, back and auxiliary button callbacks all route through ShowBody, which
 * calls AuxButtonClick at the end to set the auxiliary button and help pages. Volume sliders write
 * straight to Config and the audio sources. LoadScene switches to the loading panel, saves Config
 * and loads the chosen scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// Main menu script manager
/// </summary>

public class Main : MonoBehaviour
{
    [Header("AudioSources")]
    public AudioSource musicAudioSource;

    public AudioSource effectsAudioSource;

    private AudioSource clickAudioSource;

    [Header("Header")]
    public GameObject tittle;

    public GameObject tittleScriptum;

    [Header("Footer")]
    public Text menuButtonText;

    public Text auxiliarButtonText;

    [Header("Body"), Tooltip(" 0 Menu\n 1 Options\n 2 Help\n 3 Credits\n 4 GameSelection\n 5 Loading")]
    public GameObject[] bodies;

    [Header("Options")]
    public Slider musicSlider;

    public Slider effectsSlider;

    [Header("Help")]
    public GameObject[] helpPages;

    [Header("GameSelection")]
    public BackgroundImages backgroundImages;

    private bool isRun;
    /// <summary>
    /// Index into bodies of the panel currently shown; ShowBody hides this panel before switching.
    /// </summary>
    private int bodyId;
    /// <summary>
    /// Help page toggle. AuxButtonClick flips it between 0 and 1, and entering help sets it to -1
    /// so that the call made inside ShowBody lands on page 0.
    /// </summary>
    private int helpId;

    void Awake()
    {
        Debug.Log(">>> Main Awake");
        clickAudioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        Debug.Log(">>> MainMenu: Start");
        // Disables screen dimming for the app.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        effectsSlider.value = Config.VolumeEffects;
        effectsAudioSource.volume = Config.VolumeEffects;

        musicSlider.value = Config.VolumeMusic;
        musicAudioSource.volume = Config.VolumeMusic;

        // Every panel starts hidden, because ShowBody only hides the panel at bodyId.
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].SetActive(false);
        }

        // isRun stays false for the first ShowBody so its AuxButtonClick call plays no click sound
        // at startup.
        isRun = false;
        bodyId = 0;
        ShowBody(0);
        isRun = true;
    }

    private void ShowBody(int id)
    {
        string tittleText = string.Empty;

        bodies[bodyId].SetActive(false);
        bodyId = id;

        switch (bodyId)
        {
            case 0:
                tittle.SetActive(false);
                tittleScriptum.SetActive(true);
                menuButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.EXIT");
                menuButtonText.transform.parent.gameObject.SetActive(true);
                break;
            case 1:
                tittle.SetActive(true);
                tittleScriptum.SetActive(false);
                menuButtonText.transform.parent.gameObject.SetActive(true);
                tittleText = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.OPTIONS");
                menuButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.MENU");
                // Opening options starts the effects source, and BackButtonClick stops it on the
                // way out.
                effectsAudioSource.Play();
                break;
            case 2:
                helpId = -1;
                tittle.SetActive(true);
                tittleScriptum.SetActive(false);
                menuButtonText.transform.parent.gameObject.SetActive(true);
                tittleText = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.HELP");
                menuButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.MENU");
                break;
            case 3:
                tittle.SetActive(true);
                tittleScriptum.SetActive(false);
                menuButtonText.transform.parent.gameObject.SetActive(true);
                tittleText = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.CREDITS");
                menuButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.MENU");
                break;
            case 4:
                tittle.SetActive(true);
                tittleScriptum.SetActive(false);
                menuButtonText.transform.parent.gameObject.SetActive(true);
                auxiliarButtonText.transform.parent.gameObject.SetActive(true);
                tittleText = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.ROOMS");
                menuButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.MENU");
                break;
            case 5:
                tittle.SetActive(false);
                tittleScriptum.SetActive(false);
                menuButtonText.transform.parent.gameObject.SetActive(false);
                break;
        }

        // Bodies 0 and 5 leave tittleText empty, so the title text is cleared there.
        tittle.GetComponentInChildren<Text>().text = tittleText;
        // Shows the auxiliary button only on the help body and hides it everywhere else.
        AuxButtonClick();
        bodies[bodyId].SetActive(true);
    }

    /// <summary>
    /// buttonId 0 logs a game-start event and opens game selection, and ids 1 to 3 open options,
    /// help and credits. Any other id does nothing.
    /// </summary>
    public void MenuButtonClick(int buttonId)
    {
        switch (buttonId)
        {
            case 0:
                AnalyticsEvent.GameStart(null);
                ShowBody(4);
                break;
            case 1:
                ShowBody(1);
                break;
            case 2:
                ShowBody(2);
                break;
            case 3:
                ShowBody(3);
                break;
        }
    }

    public void BackButtonClick()
    {
        effectsAudioSource.Stop();
        clickAudioSource.Play();

        switch (bodyId)
        {
            // On the main menu, back saves Config, logs game over and quits the app. From any
            // other body it returns to the menu.
            case 0:
                AnalyticsEvent.GameOver();
                Debug.Log(">>> Quit game");
                Config.SaveData();
                Application.Quit();
                break;
            default:
                ShowBody(0);
                break;
        }
    }

    public void AuxButtonClick()
    {
        // Skips the click while Start builds the first panel.
        if (isRun)
        {
            clickAudioSource.Play();
        }

        // Advances the help page and wraps 1 back to 0, so the sequence from -1 is 0, 1, 0.
        helpId++;
        if (helpId > 1)
        {
            helpId = 0;
        }

        switch (bodyId)
        {
            case 2:
                if (helpId == 0)
                {
                    helpPages[0].SetActive(true);
                    helpPages[1].SetActive(false);
                    auxiliarButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.NEXT");
                }
                else
                {
                    helpPages[0].SetActive(false);
                    helpPages[1].SetActive(true);
                    auxiliarButtonText.text = LocalizationManager.instance.GetLocalizedValue("MAIN_MENU.PREVIOUS");
                }
                auxiliarButtonText.transform.parent.gameObject.SetActive(true);
                break;
            case 4: // hide the button
                auxiliarButtonText.transform.parent.gameObject.SetActive(false);
                break;
            default: // hide the button
                auxiliarButtonText.transform.parent.gameObject.SetActive(false);
                break;
        }
    }

    public void LoadScene(string sceneName)
    {
        clickAudioSource.Play();

        // A null or empty name does nothing beyond the click sound.
        if (!string.IsNullOrEmpty(sceneName))
        {
            int room = 0;

            // set the backgrount for the loading scene
            switch (sceneName)
            {
                case "Room 1 Christmas":
                    room = 1;
                    break;
                case "Room 2 Future":
                    room = 2;
                    break;
            }
            // Any name other than the two listed uses background 0.
            backgroundImages.SetGameSelectedBackground(room);

            // Switches to the loading panel, saves Config and logs the level start before the
            // async load begins.
            ShowBody(5);
            clickAudioSource.Play();
            Config.SaveData();
            AnalyticsEvent.LevelStart(sceneName);
            StartCoroutine(LoadNewScene(sceneName));
        }

    }

    /// <summary>
    /// Yields one frame at a time until the load completes; the new scene replaces the current one.
    /// </summary>
    IEnumerator LoadNewScene(string sceneName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        while (!async.isDone)
        {
            yield return null;
        }
    }

    public void SetMusicVolume()
    {
        // Slider callbacks keep Config and the audio source in step with the slider value.
        Config.VolumeMusic = musicSlider.value;
        musicAudioSource.volume = musicSlider.value;
    }

    public void SetEffectsVolume()
    {
        Config.VolumeEffects = effectsSlider.value;
        effectsAudioSource.volume = effectsSlider.value;
    }

}
