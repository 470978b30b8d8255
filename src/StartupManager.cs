/*
 * Creates an AdManager object, waits one frame at a time until LocalizationManager reports ready,
 * then loads the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupManager : MonoBehaviour
{
    IEnumerator Start()
    {
        //Instantiate AdManager.
        var adManager = new GameObject("AdManager");
        adManager.AddComponent<AdManager>();

        while ( !LocalizationManager.instance.GetIsReady() )
        {
            yield return null;
        }

        // Loading by name replaces this startup scene with the menu.
        SceneManager.LoadScene("Main");

    }
}
