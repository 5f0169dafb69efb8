using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts levels and daily challenges, passes on card events and completes a level once its board is clear.
/// </summary>
public class GameController : MonoBehaviour
{
    public const int SecondChancePrice = 200;

    public static GameController i;

    public static event Action<Card> OnCardPlayed;
    public static event Action<Card> OnCardTrashed;
    public static event Action<Card> OnCardRemovedFromBoard;
    public static event Action OnLevelReset;

    #region Editor fields

    public CardPool cardPool;
    public RectTransform cardTargetMain;
    public RectTransform cardTargetBottom;

    [SerializeField] GameBoard gameBoard = default;
    [SerializeField] CanvasGroup gameCanvasGroup = default;
    [SerializeField] int cardPoolSize = 30;

    #endregion


    #region State

    /// <summary>
    /// Indices of the cards played from the level, the last on top.
    /// </summary>
    readonly Stack<int> playedCardIndices = new Stack<int>();

    #endregion


    #region Properties

    public bool IsDailyChallenge { get; private set; }

    public bool Interactable
    {
        get => gameCanvasGroup.blocksRaycasts;
        set => gameCanvasGroup.blocksRaycasts = value;
    }

    #endregion


    #region MonoBehaviour messages

    void Awake()
    {
        i = this;
    }

    void Start()
    {
        cardPool.Initialize(cardPoolSize);
    }

    #endregion


    #region Events

    public static void RaiseCardPlayedEvent(Card card)
    {
        if (card.IndexInLevel.HasValue)
        {
            i.playedCardIndices.Push(card.IndexInLevel.Value);
        }

        OnCardPlayed?.Invoke(card);
    }

    public static void RaiseCardTrashedEvent(Card card)
    {
        OnCardTrashed?.Invoke(card);
    }

    public static void RaiseCardRemovedFromBoardEvent(Card card)
    {
        OnCardRemovedFromBoard?.Invoke(card);

        // Checked after every handler, so the board has already let the card go.
        if (i.gameBoard.IsClear)
        {
            i.CompleteLevel();
        }
    }

    static void RaiseLevelResetEvent()
    {
        OnLevelReset?.Invoke();
    }

    #endregion


    #region Main

    public void StartCurrentLevel()
    {
        IsDailyChallenge = false;
        ResetLevel();
        gameBoard.LoadCurrentLevel();
    }

    public void StartDailyChallenge()
    {
        IsDailyChallenge = true;
        ResetLevel();
        gameBoard.LoadDailyChallenge();
    }

    void ResetLevel()
    {
        playedCardIndices.Clear();
        RaiseLevelResetEvent();
    }

    public void Undo()
    {
        if (playedCardIndices.Count > 0)
        {
            gameBoard.UndoCard(playedCardIndices.Pop(), IsDailyChallenge);
        }
    }

    /// <summary>
    /// A level advances the player one level; a daily challenge grants one Max and one Min bonus card.
    /// </summary>
    void CompleteLevel()
    {
        Managers.SoundManager.PlaySound(SoundType.Success);

        if (IsDailyChallenge)
        {
            Managers.PlayerManager.MaxBonusCount.Value++;
            Managers.PlayerManager.MinBonusCount.Value++;
        }
        else
        {
            Managers.PlayerManager.CurrentLevel.Value++;
        }

        Managers.NavigationManager.ShowOverlay(OverlayType.Success);
    }

    #endregion
}
