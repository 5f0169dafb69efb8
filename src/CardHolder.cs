/*
 * A one-card slot. Its drop target's event calls OnDropCard, which stores the card and moves it
 * into the slot, and the HoldingCard setter turns dropping off while the slot is full. The card
 * frees the slot when it is played, and a level reset recycles any held card.
 */
using UnityEngine;

public class CardHolder : MonoBehaviour
{
    [HideInInspector] public RectTransform rectTransform;
    CardDropTarget cardDropTarget;

    Card holdingCard;
    Card HoldingCard
    {
        get => holdingCard;
        set
        {
            holdingCard = value;
            // The drop target is enabled exactly when the slot is empty.
            cardDropTarget.IsEnabled = holdingCard == null;
        }
    }

    #region Properties 

    public bool IsHoldingCard => HoldingCard != null;

    #endregion


    #region MonoBehaviour messages 

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        cardDropTarget = GetComponent<CardDropTarget>();
    }

    void OnEnable()
    {
        GameController.OnLevelReset += HandleLevelReset;
    }

    void OnDisable()
    {
        GameController.OnLevelReset -= HandleLevelReset;
    }

    #endregion


    #region Actions

    void HandleLevelReset()
    {
        if (IsHoldingCard)
        {
            // The held card is recycled before the reference is cleared, because clearing it first
            // would lose the card.
            HoldingCard.Recycle();
            HoldingCard = null;
        }
    }

    public void OnDropCard(Card card)
    {
        HoldingCard = card;
        card.HoldInHolder(this);
    }

    public void ReleaseCard()
    {
        HoldingCard = null;
    }

    #endregion
}
