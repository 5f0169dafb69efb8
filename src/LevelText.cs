/*
 * Feeds the current level number into the sibling LocalizedText as its parameter, on Start and
 * whenever the level changes.
 */
using UnityEngine;

public class LevelText : MonoBehaviour
{

    private LocalizedText localizedText;

    void Awake()
    {
        localizedText = GetComponent<LocalizedText>();
    }

    void Start()
    {
        ResetUI();
    }

    void OnEnable()
    {
        Managers.PlayerManager.CurrentLevel.OnChanged += ResetUI;

        // Skipped when Time.time is zero, leaving the first-frame refresh to Start.
        if (Time.time != 0.0f)
        {
            ResetUI();
        }
    }

    void OnDisable()
    {
        if (Managers.IsActive)
        {
            Managers.PlayerManager.CurrentLevel.OnChanged -= ResetUI;
        }
    }

    private void ResetUI()
    {
        localizedText.SetParam(Managers.PlayerManager.CurrentLevel.Value.ToString());
    }

}
