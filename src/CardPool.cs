/*
 * Keeps reusable Card instances under one transform. Initialize creates the starting set, Get
 * hands out the last unused card and creates ten more when none are left, and Reclaim takes cards
 * back through Card.Recycle. A claimed set makes sure only cards handed out by this pool are
 * returned. Initialize must run first, because the lists are created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardPool : MonoBehaviour
{
    [SerializeField] Card cardPrefab = default;

    [HideInInspector] public RectTransform rectTransform;

    List<Card> unusedCards;
    HashSet<Card> claimedCards;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Zeroing the pivot, position, size and anchors turns the pool rectangle into a zero-size
        // point at the parent's bottom-left corner, which becomes the origin for card positions.
        rectTransform.pivot = rectTransform.anchoredPosition = rectTransform.sizeDelta = rectTransform.anchorMax = rectTransform.anchorMin = Vector2.zero;
    }

    public void Initialize(int poolSize)
    {
        unusedCards = new List<Card>();
        claimedCards = new HashSet<Card>();
        InstantiateCards(poolSize);
    }

    void InstantiateCards(int n)
    {
        for (int i = 0; i < n; i++)
        {
            var newCard = Instantiate(cardPrefab, transform, false);
            newCard.originPool = this;
            newCard.gameObject.SetActive(false);
            unusedCards.Add(newCard);
        }
    }

    public Card Get()
    {
        if (unusedCards.Count == 0)
        {
            Debug.LogWarning("Card pool is empty, instnatiating more objects");
            InstantiateCards(10);
        }

        // Taking the last element keeps RemoveAt cheap.
        int index = unusedCards.Count - 1;
        var anyCard = unusedCards[index];

        unusedCards.RemoveAt(index);
        claimedCards.Add(anyCard);

        // The card is moved to the end of the sibling order so it draws above the others, then
        // handed back inactive. The caller sets its fields and activates it.
        anyCard.gameObject.SetActive(true);
        anyCard.transform.SetAsLastSibling();
        anyCard.gameObject.SetActive(false);

        return anyCard;
    }

    public void Reclaim(Card card)
    {
        // Card.ResetAll deactivates a card before Recycle calls this method, so an active card
        // here was not reset.
        if (card.gameObject.activeSelf)
        {
            Debug.LogError("Cannot reclaim card because it's active");
            return;
        }

        if (!claimedCards.Contains(card))
        {
            Debug.LogError("Cannot reclaim card because it's not claimed");
            return;
        }

        claimedCards.Remove(card);
        unusedCards.Add(card);
    }
}
