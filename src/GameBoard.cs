/*
 * Keeps track of the cards on a UI board and rebuilds it from level data, either the player's
 * current level or the daily challenge. Each card comes from GameController's pool and is placed
 * by mapping its level coordinates into the board rectangle. Cards leave the tracked set when
 * GameController raises its card-removed event. For normal levels, it records which cards overlap
 * others and turns face up only the cards with nothing on top. UndoCard clears the board and
 * reloads the remaining cards together with the restored one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameBoard : MonoBehaviour
{
    private HashSet<Card> cardsOnBoard = new();
    private RectTransform rectTransform;
    private Vector3[] worldCorners;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        
    }

    void Start()
    {
        // The corners are read once here, and CalculateCardWorldPoint depends on them, so cards
        // cannot be placed before Start has run.
        worldCorners = rectTransform.GetWorldCorners();
    }

    private void OnEnable()
    {
        GameController.OnCardRemovedFromBoard += HandleCardRemovedFromBoard;
    }

    private void OnDisable()
    {
        GameController.OnCardRemovedFromBoard -= HandleCardRemovedFromBoard;
    }

    public bool IsClear => cardsOnBoard.Count == 0;

    public void LoadCurrentLevel()
    {
        RemoveAllCards();

        AddCards(Managers.PlayerManager.CurrentLevelData.cards);
    }

    public void LoadDailyChallenge()
    {
        RemoveAllCards();

        AddCards(Managers.LevelDataManager.DailyLevelData.cards, isDailyChallenge: true);
    }

    void RemoveAllCards()
    {
        foreach (var card in cardsOnBoard)
        {
            card.Recycle();
        }

        cardsOnBoard.Clear();
    }

    void AddCards(List<CardData> cardsData, bool isDailyChallenge = false, bool isAfterUndo = false)
    {
        var cards = new Card[cardsData.Count];

        // Pair = (card point, card)
        HashSet<(Vector2, Card)> cardPoints = new();

        for (int i = 0; i < cards.Length; i++)
        {
            Card card = AddCard(cardsData[i], isDailyChallenge, isAfterUndo);
            cardsOnBoard.Add(card);

            // cardPoints holds the corners and edge midpoints of earlier cards. A later card whose
            // boundary rect contains one of those points lies on top of the card that owns it.
            // Matched points are then removed, so each point credits only the first card that
            // covers it.
            if (!isDailyChallenge)
            {
                HashSet<(Vector2, Card)> cardOnTopPoints = new();

                foreach (var pair in cardPoints)
                {
                    Vector2 point = RectTransformUtility.WorldToScreenPoint(Camera.main, pair.Item1);

                    if (RectTransformUtility.RectangleContainsScreenPoint(card.realCardBoundaryRect, point, Camera.main))
                    {
                        pair.Item2.cardsImmediatelyOnTop.Add(card);
                        cardOnTopPoints.Add(pair);
                    }
                }

                cardPoints.ExceptWith(cardOnTopPoints);

                Vector3[] corners = card.realCardBoundaryRect.GetWorldCorners();
                for (int j = 0; j < 4; j++)
                {
                    // This gives the midpoint between corner j and the previous corner, wrapping
                    // so that j=0 pairs with corner 3. Each card therefore adds eight points.
                    Vector3 midpoint = (corners[j] + corners[(j - 1 + 4) % 4]) * .5f;
                    cardPoints.Add((midpoint, card));
                    cardPoints.Add((corners[j], card));
                }
            }

            cards[i] = card;
        }

        if (!isDailyChallenge)
        {
            foreach (var card in cards)
            {
                // Only cards with nothing on top are set face up here.
                if (card.cardsImmediatelyOnTop.Count == 0)
                {
                    card.Orientation = CardOrientation.FaceUp;
                }
            }
        }
    }

    Vector3 CalculateCardWorldPoint(CardData cardData)
    {
        Vector3 bottomLeft = worldCorners[0];
        Vector3 topRight = worldCorners[2];

        // The level x coordinate is centred at zero, so x=0 maps to the board's middle and x=11.5
        // to its right edge. The unclamped lerp lets larger values fall outside the board.
        float x = Mathf.LerpUnclamped(bottomLeft.x, topRight.x, cardData.x / 23f + .5f);
        float y = Mathf.LerpUnclamped(bottomLeft.y, topRight.y, cardData.y / 17.5f + .5f);

        return new Vector3(x, y, bottomLeft.z);
    }

    Card AddCard(CardData cardData, bool isDailyChallenge, bool isAfterUndo)
    {
        Card card = GameController.i.cardPool.Get();

        card.Value = cardData.value;
        card.IndexInLevel = cardData.index;

        if (isDailyChallenge)
        {
            card.IsDailyChallenge = true;
            // Daily challenge cards load face up, but face down when rebuilt after an undo.
            card.Orientation = isAfterUndo ? CardOrientation.FaceDown :CardOrientation.FaceUp;
        }

        card.MoveToWorldPoint(CalculateCardWorldPoint(cardData));

        card.gameObject.SetActive(true);
        return card;
    }

    void HandleCardRemovedFromBoard(Card card)
    {
        cardsOnBoard.Remove(card);
    }

    public Card UndoCard(int indexInLevel, bool isDailyChallenge)
    {
        // The restored index joins the remaining ones and the list is sorted. This re-adds cards
        // in ascending index order, which is the order AddCards uses to decide stacking.
        var indices = cardsOnBoard.Select(card => card.IndexInLevel.Value).ToList();
        indices.Add(indexInLevel);
        indices.Sort();

        var loadedLevelData = isDailyChallenge ? Managers.LevelDataManager.DailyLevelData : Managers.PlayerManager.CurrentLevelData;

        var cardsData = indices.Select(index => loadedLevelData.GetCardDataByIndex(index)).ToList();

        RemoveAllCards();
        AddCards(cardsData, isDailyChallenge, isAfterUndo: true);

        // Returns null if no rebuilt card has the restored index.
        return cardsOnBoard.ToList().Find(card => card.IndexInLevel == indexInLevel);
    }
}
