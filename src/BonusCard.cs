/*
 * Drives one bonus-card button whose sprite and "xN" count follow a player bonus counter. Clicking
 * it while the count is positive takes a card from the game's card pool, sets it as a face-up
 * bonus card at the button's position, plays it, and lowers the counter by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusCard : MonoBehaviour
{
    #region Editor fields

    [SerializeField] Sprite inactiveImage = default;
    [SerializeField] Sprite activeImage = default;

    [SerializeField] BonusCardType bonusCardType = default;

    [SerializeField] Text countText = default;

    #endregion


    #region Cache

    RectTransform rectTransform;
    Image image;

    /// <summary>
    /// Cached in Awake so that OnEnable and OnDisable add and remove the handler on the same
    /// setting object.
    /// </summary>
    PlayerManager.PlayerSetting<int> bonusPlayerSetting;

    #endregion


    #region Properties 

    bool IsActive => bonusPlayerSetting.Value > 0;

    #endregion


    #region MonoBehaviour messages 

    void Awake()
    {
        // Max draws on MaxBonusCount; every other type draws on MinBonusCount.
        bonusPlayerSetting = bonusCardType == BonusCardType.Max
            ? Managers.PlayerManager.MaxBonusCount
            : Managers.PlayerManager.MinBonusCount;

        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }

    void OnEnable()
    {
        // The handler keeps the sprite and count in step with the counter while enabled, and the
        // direct ResetUI call catches changes made while the button was disabled.
        bonusPlayerSetting.OnChanged += ResetUI;
        ResetUI();
    }

    void OnDisable()
    {
        bonusPlayerSetting.OnChanged -= ResetUI;
    }

    #endregion


    #region Main 

    void ResetUI()
    {
        if (IsActive)
        {
            image.sprite = activeImage;
            countText.text = "x" + bonusPlayerSetting.Value;
            countText.gameObject.SetActive(true);
        }
        else
        {
            image.sprite = inactiveImage;
            countText.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        // A count of zero or below means there is no bonus left to spend, so the click does
        // nothing.
        if (!IsActive)
        {
            return;
        }

        var cardInstance = GameController.i.cardPool.Get();
        // Get returns the card inactive, so its value, face and position are set before SetActive.
        // IsBonusCard makes the card fly to the bottom target and skip the removed-from-board
        // event.
        cardInstance.Value = bonusCardType == BonusCardType.Max ? CardValue.Max : CardValue.Min;
        cardInstance.Orientation = CardOrientation.FaceUp;
        cardInstance.IsBonusCard = true;
        cardInstance.MoveToWorldPoint(rectTransform.GetWorldCenter());
        cardInstance.gameObject.SetActive(true);
        cardInstance.PlayCard();

        // The count goes down only after the card is played. For example, a count of 1 drops to 0,
        // so IsActive becomes false and the next click returns early.
        bonusPlayerSetting.Value--;
    }

    #endregion
}
