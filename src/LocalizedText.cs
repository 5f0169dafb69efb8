/*
 * Fills the required Text with the localized string for key, replacing each [X] with the parameter
 * given through SetParam, and rebuilds it when the locale changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{

    [SerializeField]
    private string key;

    private Text text;
    private string x = "";

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void OnEnable()
    {
        Managers.PlayerManager.Locale.OnChanged += ResetText;

        ResetText();
    }

    void OnDisable()
    {
        if (Managers.IsActive)
        {
            Managers.PlayerManager.Locale.OnChanged -= ResetText;
        }
    }

    public void SetParam(string x)
    {
        // Stored so a later locale change keeps the parameter when the text is rebuilt.
        this.x = x;

        ResetText();
    }

    private void ResetText()
    {
        text.text = Managers.LocalizationManager.GetLocalizedString(key).Replace("[X]", this.x);
    }

}
