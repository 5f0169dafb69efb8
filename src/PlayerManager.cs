/*
 * Keeps the player's settings as PlayerSetting values that raise OnChanged on every assignment,
 * and derives the current skin and level data from them. TryPayGems spends through GemCount, so
 * its listeners see the new total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's settings and progress, each raising OnChanged when it is set.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public class PlayerSetting<T>
    {
        T value;

        public event Action OnChanged;

        public PlayerSetting(T defaultValue)
        {
            value = defaultValue;
        }

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                // This fires even when the new value equals the old one, so every assignment
                // reaches the subscribers.
                OnChanged?.Invoke();
            }
        }
    }

    [SerializeField] List<SkinData> skins = default;

    #region Settings

    public PlayerSetting<bool> SoundsOn { get; } = new PlayerSetting<bool>(true);
    public PlayerSetting<bool> MusicOn { get; } = new PlayerSetting<bool>(true);
    public PlayerSetting<int> CurrentLevel { get; } = new PlayerSetting<int>(1);
    public PlayerSetting<int> GemCount { get; } = new PlayerSetting<int>(0);
    public PlayerSetting<int> MaxBonusCount { get; } = new PlayerSetting<int>(0);
    public PlayerSetting<int> MinBonusCount { get; } = new PlayerSetting<int>(0);
    public PlayerSetting<int> CurrentSkinIndex { get; } = new PlayerSetting<int>(0);
    public PlayerSetting<string> Locale { get; } = new PlayerSetting<string>("en");

    #endregion


    #region Properties

    /// <summary>
    /// The skin is read from skins by CurrentSkinIndex, which starts at 0.
    /// </summary>
    public SkinData CurrentSkinData => skins[CurrentSkinIndex.Value];

    public LevelData CurrentLevelData => Managers.LevelDataManager.GetLevelData(CurrentLevel.Value);

    #endregion


    /// <summary>
    /// Takes the price only when the gems cover it; otherwise nothing changes.
    /// </summary>
    public bool TryPayGems(int price)
    {
        // Example: with 150 gems, a price of 200 fails and leaves 150, while a price of 100 leaves
        // 50 and fires OnChanged once.
        if (GemCount.Value < price)
        {
            return false;
        }

        GemCount.Value -= price;
        return true;
    }
}
