/*
 * Shows an on or off sprite on the attached Image for either the sounds or the music boolean
 * player setting, chosen once in Awake, and redraws it each time that setting's OnChanged fires
 * while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingIcon : MonoBehaviour
{

    public enum SettingType
    {
        Sounds,
        Music
    }



    [SerializeField]
    private SettingType settingType;
    [SerializeField]
    private Sprite OnImage;
    [SerializeField]
    private Sprite OffImage;

    private Image image;
    private PlayerManager.PlayerSetting<bool> playerSetting;

    void Awake()
    {
        image = GetComponent<Image>();
        playerSetting = settingType == SettingType.Sounds ?
            Managers.PlayerManager.SoundsOn : Managers.PlayerManager.MusicOn;
    }

    void OnEnable()
    {
        playerSetting.OnChanged += ResetUI;

        // Draws once on enable so the icon is right before any change event arrives.
        ResetUI();
    }

    void OnDisable()
    {
        playerSetting.OnChanged -= ResetUI;
    }

    private void ResetUI()
    {
        image.sprite = playerSetting.Value ? OnImage : OffImage;
    }

}
