using UnityEngine;

/// <summary>
/// Settings kept in PlayerPrefs: read on first use, written back by SaveData.
/// </summary>
public static class Config
{
    public static float VolumeMusic = PlayerPrefs.GetFloat("VolumeMusic", 1.0f);

    public static float VolumeEffects = PlayerPrefs.GetFloat("VolumeEffects", 1.0f);

    // The highest unlocked room: 1 "Room 1 Christmas", 2 "Room 2 Future".
    public static int roomId = PlayerPrefs.GetInt("roomId", 1);

    public static void SaveData()
    {
        PlayerPrefs.SetFloat("VolumeMusic", VolumeMusic);
        PlayerPrefs.SetFloat("VolumeEffects", VolumeEffects);
        PlayerPrefs.SetInt("roomId", roomId);
        PlayerPrefs.Save();
    }
}
