/*
 * Xunit facts that check level lookup, face-up rules for stacked cards, card pool reuse and
 * drop-target filtering. Each one sets the game up through JobTests.Load or JobTests.Play, acts
 * through MainScene input helpers, and then asserts on cards or shared managers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void LevelsLoadAndStartOverAfterTheLast()
    {
        JobTests.Load();
        var levelData = Managers.LevelDataManager.GetLevelData(1);
        // Index 4 returns the same object as index 1, so the lookup wraps past the last level
        // instead of failing.
        Assert.Same(levelData, Managers.LevelDataManager.GetLevelData(4));
        Assert.NotSame(levelData, Managers.LevelDataManager.GetLevelData(2));

        var cardData = levelData.GetCardDataByIndex(5);
        Assert.Equal((5, 0f, -1f, CardValue.Value(4)), (cardData.index, cardData.x, cardData.y, cardData.value));
        Assert.Equal(8, Managers.LevelDataManager.DailyLevelData.cards.Count);
    }

    [Fact]
    public void ACardCoveredByTwoTurnsUpOnlyWhenBothHaveLeft()
    {
        JobTests.Play();
        JobTests.Input(MainScene.Click("5"));
        JobTests.Input(MainScene.Drag(4, "Holder1"));
        // Card 1 stays face down after card 5 leaves, because card 3 still covers it.
        Assert.Equal(CardOrientation.FaceDown, MainScene.FindCard(1).Orientation);

        JobTests.Input(MainScene.Click("3"));
        Assert.Equal(new[] { 0, 1, 2, 4 }, JobTests.FaceUp());
    }

    [Fact]
    public void TheCardPoolGrowsWhenEmptyAndTakesBackOnlyInactiveClaimedCards()
    {
        JobTests.Load();
        var pool = GameController.i.cardPool;
        pool.Initialize(1);
        var first = pool.Get();
        // The pool was sized for one card, so this second Get succeeds only if the pool grows.
        Assert.NotNull(pool.Get());

        first.gameObject.SetActive(true);
        pool.Reclaim(first);
        // Reclaim refuses an active card, so Get hands out a different one.
        Assert.NotSame(first, pool.Get());

        first.gameObject.SetActive(false);
        pool.Reclaim(first);
        pool.Reclaim(first);
        Assert.Same(first, pool.Get());
        // Reclaiming the same card twice must store it once, so the next Get returns some other
        // card.
        Assert.NotSame(first, pool.Get());
    }

    [Fact]
    public void ADropTargetIgnoresCardsWhenDisabledOrNotDragged()
    {
        JobTests.Play();
        JobTests.Input(MainScene.Drag(0, "Holder1"));
        Assert.Null(MainScene.FindCard(0).cardHolder);

        Managers.PlayerManager.GemCount.Value = 500;
        MainScene.Find("Trash").GetComponent<CardDropTarget>().IsEnabled = false;
        JobTests.Input(MainScene.Drag(5, "Trash"));
        Assert.NotNull(MainScene.FindCard(5));
        // With Trash disabled, card 5 is kept and the gem count stays unchanged.
        Assert.Equal(500, Managers.PlayerManager.GemCount.Value);
    }
}
