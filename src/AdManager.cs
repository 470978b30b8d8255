using UnityEngine;

/// <summary>
/// Kept across scene loads; no line of the game calls an ad service.
/// </summary>
public class AdManager : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
