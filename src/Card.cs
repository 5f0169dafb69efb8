/*
 * A pooled card UI element that shows a skin sprite for its face and value. It flips with a
 * horizontal scale animation, can be dragged onto drop targets, and plays itself by flying to a
 * target while spinning and fading out, then raises game events and returns to its pool. A
 * face-down board card turns face up once every card in cardsImmediatelyOnTop has left the board.
 * Daily-challenge cards start face up, flip face down after a staggered delay, and are played by
 * clicking them while face down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Card : MonoBehaviour
{
    #region Editor fields

    [SerializeField] Text valueText = default;
    public RectTransform realCardBoundaryRect;

    #endregion


    #region Cache

    RectTransform rectTransform;
    Image image;

    /// <summary>
    /// This is the prefab scale captured in Awake. Flips, plays and ResetAll return to it, which
    /// undoes the 1.2x enlargement applied by HoldInHolder.
    /// </summary>
    Vector3 initialScale;

    CardValue value;
    CardOrientation orientation;

    [HideInInspector] public CardPool originPool;
    public CardHolder cardHolder;

    #endregion


    #region State

    bool animationInProgress;
    /// <summary>
    /// These are the cards covering this one. HandleOtherCardRemovedFromBoard removes entries as
    /// those cards leave the board and flips this card when the set becomes empty.
    /// </summary>
    public HashSet<Card> cardsImmediatelyOnTop = new HashSet<Card>();

    #endregion


    #region Dragging

    /// <summary>
    /// dragOffset is the pointer position in the card's own rectangle at drag start, so the point
    /// that was grabbed stays under the pointer.
    /// </summary>
    Vector2 dragOffset;
    Vector2 dragInitialPosition;

    #endregion


    #region Properties

    /// <summary>
    /// Drag, move and play positions are converted into this rectangle, which is the pool transform
    /// that every pooled card is instantiated under.
    /// </summary>
    RectTransform ParentRectTransform => originPool.rectTransform;

    /// <summary>
    /// Both setters redraw, so the sprite always matches the current value and face.
    /// </summary>
    public CardValue Value
    {
        get => value;
        set
        {
            this.value = value;
            ResetUI();
        }
    }

    public CardOrientation Orientation
    {
        get => orientation;
        set
        {
            orientation = value;
            ResetUI();
        }
    }

    public bool IsBonusCard { get; set; }

    bool IsInHolder => cardHolder != null;

    public bool IsBeingDragged { get; private set; }

    /// <summary>
    /// TurnCardOnDailyChallengeStart reads IndexInLevel.Value, so a daily card enabled face up must
    /// have it set. For example, index 3 waits 1 + 3 × 0.13 = 1.39 s.
    /// </summary>
    public int? IndexInLevel { get; set; }

    public bool IsDailyChallenge { get; set; }

    #endregion


    #region MonoBehaviour messages 

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        initialScale = transform.localScale;
        // ResetAll leaves a new card face down and inactive. Its Orientation setter calls ResetUI,
        // which reads Managers.PlayerManager, so the managers must be available when this runs.
        ResetAll();
    }

    private void OnEnable()
    {
        GameController.OnCardRemovedFromBoard += HandleOtherCardRemovedFromBoard;
        Managers.PlayerManager.CurrentSkinIndex.OnChanged += ResetUI;

        // These flags are checked only at enable time, so callers set them before SetActive(true).
        if (IsDailyChallenge && Orientation == CardOrientation.FaceUp)
        {
            StartCoroutine(TurnCardOnDailyChallengeStart());
        }
    }

    private void OnDisable()
    {
        GameController.OnCardRemovedFromBoard -= HandleOtherCardRemovedFromBoard;

        // The static GameController event needs no guard, but the skin setting is reached through
        // Managers, which may no longer be active during teardown.
        if (Managers.IsActive)
        {
            Managers.PlayerManager.CurrentSkinIndex.OnChanged -= ResetUI;
        }
    }

    #endregion


    #region Recycling 

    public void Recycle()
    {
        ResetAll();
        originPool.Reclaim(this);
    }

    void ResetAll()
    {
        // Running coroutines are stopped first so a flip or play in progress cannot write scale,
        // position or colour after the reset.
        StopAllCoroutines();

        rectTransform.localScale = initialScale;
        rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
        image.color = Color.white;

        var tmpColor = valueText.color;
        tmpColor.a = 1f;
        valueText.color = tmpColor;

        image.raycastTarget = true;
        Orientation = CardOrientation.FaceDown;

        IsBonusCard = false;
        cardHolder = null;
        animationInProgress = false;
        cardsImmediatelyOnTop.Clear();
        IsBeingDragged = false;
        IndexInLevel = null;
        IsDailyChallenge = false;
        // The card must be inactive before Recycle calls Reclaim, because Reclaim rejects cards
        // that are still active.
        gameObject.SetActive(false);
    }

    #endregion


    #region UI 

    void ResetUI()
    {
        SkinData skinData = Managers.PlayerManager.CurrentSkinData;
        valueText.gameObject.SetActive(false);

        if (Orientation == CardOrientation.FaceUp)
        {
            if (Value == CardValue.Min)
            {
                image.sprite = skinData.minBonusImage;
            }
            else if (Value == CardValue.Mid)
            {
                image.sprite = skinData.midBonusImage;
            }
            else if (Value == CardValue.Max)
            {
                image.sprite = skinData.maxBonusImage;
            }
            else
            {
                // The sign picks the sprite and the text shows the magnitude. For example, a value
                // of -3 shows the negative sprite with "3".
                image.sprite = Value.GetValue() > 0 ? skinData.positiveImage : skinData.negativeImage;
                valueText.text = Mathf.Abs(Value.GetValue()).ToString();
                valueText.gameObject.SetActive(true);
            }
        }
        else
        {
            image.sprite = skinData.faceDownImage;
        }
    }

    #endregion


    #region User input

    public void OnClick(BaseEventData baseData)
    {
        // The end of a drag can also arrive as a click, so clicks with dragging set are ignored.
        if (((PointerEventData)baseData).dragging)
        {
            // This won't be hit during standalone build but will be if running in mobile touch simulator.
            return;
        }

        // Clicks during a flip or a play are ignored, so a card cannot be played twice.
        if (animationInProgress)
        {
            return;
        }

        // A daily card is played by clicking it while face down, which starts flip-then-play. Any
        // other card plays only when face up.
        if (IsDailyChallenge)
        {
            if (Orientation == CardOrientation.FaceDown)
            {
                StartCoroutine(TurnFaceUpAndPlayCard());
            }
        }
        else if (Orientation == CardOrientation.FaceUp)
        {
            PlayCard();
        }
    }

    public void OnBeginDrag(BaseEventData baseData)
    {
        var eventData = (PointerEventData)baseData;

        // Only face-up, non-daily cards that are not in a holder can start a drag, and
        // CardDropTarget accepts only cards with IsBeingDragged set.
        if (IsDailyChallenge || Orientation == CardOrientation.FaceDown || IsInHolder)
        {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, Camera.main, out dragOffset);
        dragInitialPosition = rectTransform.anchoredPosition;
        // Turning off raycasts lets the pointer reach whatever lies under the dragged card, so
        // drop targets receive PointerEnter and Drop.
        image.raycastTarget = false;
        IsBeingDragged = true;

        transform.SetAsLastSibling();
    }

    public void OnDrag(BaseEventData baseData)
    {
        if (!IsBeingDragged)
        {
            return;
        }

        var eventData = (PointerEventData)baseData;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            ParentRectTransform,
            eventData.position,
            Camera.main,
            out Vector2 currentPosition);

        rectTransform.anchoredPosition = currentPosition - dragOffset;
    }

    public void OnEndDrag(BaseEventData baseData)
    {
        // Unity delivers Drop before EndDrag. A holder that accepted the card has therefore
        // already set cardHolder, and only a card that was not accepted snaps back to its starting
        // position.
        if (IsBeingDragged && !IsInHolder)
        {
            rectTransform.anchoredPosition = dragInitialPosition;
        }

        IsBeingDragged = false;
        image.raycastTarget = true;
    }

    #endregion


    #region Actions

    void HandleOtherCardRemovedFromBoard(Card card)
    {
        if (card == this)
        {
            // Events will be raised before the object is recycled.
            return;
        }

        // A card that is already face up, or a daily card, has nothing to uncover.
        if (Orientation == CardOrientation.FaceUp || IsDailyChallenge)
        {
            return;
        }

        if (cardsImmediatelyOnTop.Contains(card))
        {
            cardsImmediatelyOnTop.Remove(card);

            // The card flips only when the last covering card leaves. With two cards on top, the
            // first removal leaves 1 and the second leaves 0, which triggers the flip.
            if (cardsImmediatelyOnTop.Count == 0)
            {
                TurnCard(CardOrientation.FaceUp);
            }
        }
    }

    IEnumerator TurnCardOnDailyChallengeStart()
    {
        float waitDuration = 1f + IndexInLevel.Value * 0.13f;
        yield return new WaitForSeconds(waitDuration);

        TurnCard(CardOrientation.FaceDown);
    }

    void TurnCard(CardOrientation orientation)
    {
        StartCoroutine(TurnCardRoutine(orientation));
    }

    IEnumerator TurnCardRoutine(CardOrientation orientation)
    {
        animationInProgress = true;
        var zeroScale = initialScale;
        zeroScale.x = 0f;

        // The speed is about 6.67 progress units per second, so a full flip lasts about 0.15 s.
        float speed = 1.5f / 0.225f;

        float progress = 0f;
        // The first half shrinks x from full width to 0. The orientation changes at the midpoint,
        // where the card is edge-on and the sprite swap cannot be seen, and the second half grows
        // it back. Multiplying by 2 maps each half of progress onto the 0–1 range.
        while (progress < 0.5f)
        {
            transform.localScale = Vector3.Lerp(initialScale, zeroScale, progress * 2f);
            progress += Time.deltaTime * speed;
            yield return null;
        }

        Orientation = orientation;

        while (progress < 1f)
        {
            transform.localScale = Vector3.Lerp(zeroScale, initialScale, (progress - 0.5f) * 2f);
            progress += Time.deltaTime * speed;
            yield return null;
        }

        // The last frame can stop short of the end, so the scale is set exactly.
        transform.localScale = initialScale;
        animationInProgress = false;
    }

    public void PlayCard()
    {
        StartCoroutine(PlayCardRoutine());
    }

    IEnumerator PlayCardRoutine()
    {
        Vector2 startPosition = rectTransform.anchoredPosition;

        // Cards in a holder and bonus cards fly to the bottom target, and board cards fly to the
        // main target.
        RectTransform targetRect = IsInHolder || IsBonusCard
            ? GameController.i.cardTargetBottom
            : GameController.i.cardTargetMain;

        Vector2 targetScreenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, targetRect.GetWorldCenter());
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentRectTransform, targetScreenPoint, Camera.main, out Vector2 targetPosition);

        rectTransform.localScale = initialScale;
        rectTransform.SetAsLastSibling();

        Managers.SoundManager.PlaySound(SoundType.CardPlayed);
        // Interactable is set false here and set back to true when the flight ends.
        GameController.i.Interactable = false;

        animationInProgress = true;

        float speed = 5f;
        float progress = 0f;
        // A speed of 5 gives about 0.2 s of flight. At progress 0.5 the card is halfway along,
        // rotated 180°, and at alpha 0.5.
        while (progress < 1f)
        {
            rectTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, progress);

            float angle = Mathf.Lerp(0f, 360f, progress);
            rectTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

            float alpha = Mathf.Lerp(1f, 0f, progress);
            var tmpColor = new Color(1f, 1f, 1f, alpha);
            image.color = tmpColor;
            valueText.color = tmpColor;

            progress += Time.deltaTime * speed;
            yield return null;
        }

        animationInProgress = false;
        GameController.i.Interactable = true;
        StarsEmitter.i.EmitOnCardPlayedEmitTarget();
        Managers.SoundManager.PlaySound(SoundType.Stars);

        GameController.RaiseCardPlayedEvent(this);
        // A held card already raised the removal event in HoldInHolder and a bonus card was never
        // on the board, so only board cards raise it here.
        if (!IsInHolder && !IsBonusCard)
        {
            GameController.RaiseCardRemovedFromBoardEvent(this);
        }
        if (IsInHolder)
        {
            // Releasing the holder re-enables its drop target before the card is recycled.
            cardHolder.ReleaseCard();
            cardHolder = null;
        }

        Recycle();
    }

    public IEnumerator TurnFaceUpAndPlayCard()
    {
        GameController.i.Interactable = false;
        // Input stays blocked through the flip and the 0.2 s pause, and PlayCardRoutine restores
        // it when the flight ends.
        yield return StartCoroutine(TurnCardRoutine(CardOrientation.FaceUp));
        yield return new WaitForSeconds(0.2f);

        PlayCard();
    }

    public void MoveToWorldPoint(Vector3 worldPoint)
    {
        // A world point is converted to a screen point and then to a local point in the pool
        // rectangle, which is the space that anchoredPosition uses here.
        var screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPoint);

        RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentRectTransform, screenPoint, Camera.main, out Vector2 result);

        rectTransform.anchoredPosition = result;
    }

    public void HoldInHolder(CardHolder cardHolder)
    {
        this.cardHolder = cardHolder;
        MoveToWorldPoint(cardHolder.rectTransform.GetWorldCenter());

        var scale = rectTransform.localScale;
        scale.x *= 1.2f;
        scale.y *= 1.2f;
        rectTransform.localScale = scale;

        // Putting a card in a holder counts as leaving the board, so the cards it covered can turn
        // face up.
        GameController.RaiseCardRemovedFromBoardEvent(this);
    }

    public void Trash()
    {
        GameController.RaiseCardTrashedEvent(this);
        GameController.RaiseCardRemovedFromBoardEvent(this);
        StarsEmitter.i.EmitOnCard(this);
        Managers.SoundManager.PlaySound(SoundType.Stars);

        Recycle();
    }

    #endregion
}
