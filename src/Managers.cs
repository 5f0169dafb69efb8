using UnityEngine;

/// <summary>
/// Gives every script the managers that sit on this object.
/// </summary>
public class Managers : MonoBehaviour
{
    public static PlayerManager PlayerManager { get; private set; }
    public static LevelDataManager LevelDataManager { get; private set; }
    public static LocalizationManager LocalizationManager { get; private set; }
    public static NavigationManager NavigationManager { get; private set; }
    public static SoundManager SoundManager { get; private set; }

    /// <summary>
    /// True from Awake until OnDestroy, so scripts can tell when the managers are torn down.
    /// </summary>
    public static bool IsActive { get; private set; }

    void Awake()
    {
        PlayerManager = GetComponent<PlayerManager>();
        LevelDataManager = GetComponent<LevelDataManager>();
        LocalizationManager = GetComponent<LocalizationManager>();
        NavigationManager = GetComponent<NavigationManager>();
        SoundManager = GetComponent<SoundManager>();
        IsActive = true;
    }

    void OnDestroy()
    {
        IsActive = false;
    }
}
