/*
 * Debug control that binds a text label to one integer player setting (level, max bonus count, min
 * bonus count or gem count) picked in Awake, and lets buttons step it up or down. The label
 * refreshes on each change while enabled. Level wraps between 1 and 75, gems move in steps of 100
 * and are floored at zero, and the bonus counts move by one and stop at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSettingDebug : MonoBehaviour
{

    public enum SettingType
    {
        Level,
        MaxBonus,
        MinBonus,
        Gems
    }



    [SerializeField]
    private Text valueText;
    [SerializeField]
    private SettingType settingType;

    private PlayerManager.PlayerSetting<int> playerSetting;

    void Awake()
    {
        if (settingType == SettingType.Level)
        {
            playerSetting = Managers.PlayerManager.CurrentLevel;
        }
        else if (settingType == SettingType.MaxBonus)
        {
            playerSetting = Managers.PlayerManager.MaxBonusCount;
        }
        else if (settingType == SettingType.MinBonus)
        {
            playerSetting = Managers.PlayerManager.MinBonusCount;
        }
        else if (settingType == SettingType.Gems)
        {
            playerSetting = Managers.PlayerManager.GemCount;
        }
    }

    public void Increment()
    {
        // Example: level 75 goes to 1; any other level, including one above 75, gains one.
        if (settingType == SettingType.Level && playerSetting.Value == 75)
        {
            playerSetting.Value = 1;
        }
        else if (settingType == SettingType.Gems)
        {
            playerSetting.Value += 100;
        }
        else
        {
            playerSetting.Value += 1;
        }
    }

    public void Decrement()
    {
        if (settingType == SettingType.Level && playerSetting.Value == 1)
        {
            playerSetting.Value = 75;
        }
        else if (settingType == SettingType.Gems)
        {
            // Example: 150 gems become 50, while 100 or fewer become 0.
            if (playerSetting.Value > 100)
            {
                playerSetting.Value -= 100;
            }
            else
            {
                playerSetting.Value = 0;
            }
        }
        else if (playerSetting.Value > 0)
        {
            playerSetting.Value -= 1;
        }
    }

    void OnEnable()
    {
        playerSetting.OnChanged += ResetValue;

        ResetValue();
    }

    void OnDisable()
    {
        playerSetting.OnChanged -= ResetValue;
    }

    private void ResetValue()
    {
        valueText.text = playerSetting.Value.ToString();
    }

}
