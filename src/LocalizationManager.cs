/*
 * Reads key-value texts from a JSON file under StreamingAssets into a dictionary when it wakes,
 * and looks texts up by key. The object survives scene loads, and the static instance is the most
 * recently woken manager.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private const string missingTextString = "Localized text not found";

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        LoadLocalizedText("localizedText_en.json");
    }

    public void LoadLocalizedText(string fileName)
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        if (File.Exists(filePath))
        {
            // The file must have the form {"items":[{"key":"...","value":"..."}]}, matching the
            // two serializable classes above.
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(filePath));
            localizedText = new Dictionary<string, string>();
            foreach (LocalizationItem item in loadedData.items)
            {
                // A repeated key keeps its last value.
                localizedText[item.key] = item.value;
            }
            Debug.Log(">>> Localized texts loaded: " + localizedText.Count);
            isReady = true;
        }
        else
        {
            // On a first load, a missing file leaves the dictionary null and isReady false, so a
            // later lookup throws NullReferenceException.
            Debug.LogError(">>> Cannot find file " + filePath);
        }
    }

    public string GetLocalizedValue(string key)
    {
        string result;
        return localizedText.TryGetValue(key, out result) ? result : missingTextString;
    }

    public bool GetIsReady()
    {
        return isReady;
    }
}
