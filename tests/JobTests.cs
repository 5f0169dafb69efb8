using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test per job, through the scene and the input the Program passes on. Level 1 stacks its cards so
/// that 5 covers 3 and 4, 3 covers 0 and 1, and 4 covers 1 and 2.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Player values the tests set and read directly, such as GemCount.Value, without going through
    /// the UI.
    /// </summary>
    static PlayerManager Player => Managers.PlayerManager;

    internal static void Load()
    {
        MainScene.Load();
        // One second at the default 1/60 s step is ceil(60 - 0.0001) = 60 frames. That is enough
        // for the menu's entry animation, which the first test shows is complete after 0.3 s.
        EngineLoop.RunSeconds(1f);
    }

    /// <summary>
    /// Checks that MainScene accepted the click or drag, then lets a full second of frames run so
    /// that the card flight or overlay animation has ended before the next assertion.
    /// </summary>
    internal static void Input(bool known)
    {
        Assert.True(known);
        EngineLoop.RunSeconds(1f);
    }

    /// <summary>
    /// The usual start for a level test: menu loaded, Play pressed, and level 1 laid out and idle.
    /// </summary>
    internal static void Play()
    {
        Load();
        Input(MainScene.Click("Play"));
    }

    /// <summary>
    /// Level indices of the face-up cards, sorted so they compare with a literal array. Every
    /// face-up card must have an IndexInLevel here, since .Value on an empty one throws.
    /// </summary>
    internal static int[] FaceUp() =>
        MainScene.Cards.Where(card => card.Orientation == CardOrientation.FaceUp).Select(card => card.IndexInLevel.Value).OrderBy(index => index).ToArray();

    static bool PlaysToBottomTarget(Card card)
    {
        // Near the end of the 0.2 s flight the card is closer to the target it flies to.
        EngineLoop.RunSeconds(0.18f);
        // 0.18 s is ceil(10.8 - 0.0001) = 11 frames, about 0.183 s, so the card is still in the
        // air at this point.
        Vector3 center = card.GetComponent<RectTransform>().GetWorldCenter();
        // Squared distance in x and y only: no square root is needed, because only which target is
        // nearer matters.
        float Distance(RectTransform target)
        {
            Vector3 offset = target.GetWorldCenter() - center;
            return offset.x * offset.x + offset.y * offset.y;
        }
        return Distance(GameController.i.cardTargetBottom) < Distance(GameController.i.cardTargetMain);
    }

    [Fact]
    public void MainMenuShowsItsElementsAfterTheEntryAnimation()
    {
        // Uses MainScene.Load rather than Load, so that the entry animation can be checked partway
        // through.
        MainScene.Load();
        Assert.Null(MainScene.Find("Play"));

        // After 6 frames Play is expected to be shown but not OpenDebug; after 18 frames in all,
        // Daily and OpenDebug are both expected.
        EngineLoop.RunSeconds(0.1f);
        Assert.NotNull(MainScene.Find("Play"));
        Assert.Null(MainScene.Find("OpenDebug"));

        EngineLoop.RunSeconds(0.2f);
        Assert.NotNull(MainScene.Find("Daily"));
        Assert.NotNull(MainScene.Find("OpenDebug"));
    }

    [Fact]
    public void PlayDismissesTheMenuAndLaysOutLevelOne()
    {
        Load();
        Assert.True(MainScene.Click("Play"));

        // At 21 frames the Play button is expected to be gone while the MainMenu root still fades.
        // It is expected to be gone 12 frames later.
        EngineLoop.RunSeconds(0.35f);
        Assert.Null(MainScene.Find("Play"));
        Assert.NotNull(MainScene.Find("MainMenu"));
        EngineLoop.RunSeconds(0.2f);
        Assert.Null(MainScene.Find("MainMenu"));

        // Level 1 has six cards, and only card 5, which lies on top of the stack, starts face up
        // with value 4.
        Assert.Equal(6, MainScene.Cards.Length);
        Assert.Equal(new[] { 5 }, FaceUp());
        Assert.Equal(CardValue.Value(4), MainScene.FindCard(5).Value);
    }

    [Fact]
    public void PlayingACardFliesItAwayAndUncoversTheCardsBeneath()
    {
        Play();
        // A click on covered card 0 counts as accepted input but must leave the card face down.
        Input(MainScene.Click("0"));
        Assert.Equal(CardOrientation.FaceDown, MainScene.FindCard(0).Orientation);

        var card = MainScene.FindCard(5);
        // Clicked without Input, so that the flight can be seen: the controller blocks input, the
        // sound is playing and the card heads for the main target.
        Assert.True(MainScene.Click("5"));
        Assert.False(GameController.i.Interactable);
        Assert.True(MainScene.Find("Sounds").GetComponent<AudioSource>().isPlaying);
        Assert.False(PlaysToBottomTarget(card));

        EngineLoop.RunSeconds(1f);
        Assert.True(GameController.i.Interactable);
        Assert.Null(MainScene.FindCard(5));
        // With 5 gone, 3 and 4 are uncovered, while 0, 1 and 2 stay under them.
        Assert.Equal(new[] { 3, 4 }, FaceUp());
        Assert.True(MainScene.Find("Stars").GetComponent<ParticleSystem>().particleCount > 0);
    }

    [Fact]
    public void AHolderKeepsOneCardThatThenPlaysToTheBottomTarget()
    {
        Play();
        Input(MainScene.Click("5"));
        // After 5 is played, card 4 goes into Holder1 and stays face up. Card 2 is then free,
        // since only 4 covered it, but 1 is still under 3, giving 2, 3 and 4.
        Input(MainScene.Drag(4, "Holder1"));
        Assert.Equal("Holder1", MainScene.FindCard(4).cardHolder.gameObject.name);
        Assert.Equal(new[] { 2, 3, 4 }, FaceUp());

        var card3 = MainScene.FindCard(3).GetComponent<RectTransform>();
        Vector2 position = card3.anchoredPosition;
        // Holder1 already holds card 4, so the drag of card 3 is refused and the card must snap
        // back to exactly its old position, as it also must after a drop on the Board.
        Input(MainScene.Drag(3, "Holder1"));
        Assert.Null(MainScene.FindCard(3).cardHolder);
        Assert.Equal(position, card3.anchoredPosition);
        Input(MainScene.Drag(3, "Board"));
        Assert.Equal(position, card3.anchoredPosition);

        // A card in a holder plays to the bottom target; once it has gone, the holder takes a new
        // card.
        Assert.True(MainScene.Click("4"));
        Assert.True(PlaysToBottomTarget(MainScene.FindCard(4)));
        EngineLoop.RunSeconds(1f);
        Input(MainScene.Drag(3, "Holder1"));
        Assert.Null(MainScene.FindCard(4));
        Assert.NotNull(MainScene.FindCard(3).cardHolder);
    }

    [Fact]
    public void TheTrashTakesACardForOneHundredGems()
    {
        Play();
        Input(MainScene.Click("5"));
        // The trash costs 100 gems: with 99 the drag is refused and the count is unchanged, and
        // with 150 the card goes and 50 are left.
        Player.GemCount.Value = 99;
        Input(MainScene.Drag(3, "Trash"));
        Assert.NotNull(MainScene.FindCard(3));
        Assert.Equal(99, Player.GemCount.Value);

        Player.GemCount.Value = 150;
        Input(MainScene.Drag(3, "Trash"));
        Assert.Null(MainScene.FindCard(3));
        Assert.Equal(50, Player.GemCount.Value);
        // Removing 3 frees 0. Card 1 stays covered by 4, so 0 and 4 are face up.
        Assert.Equal(new[] { 0, 4 }, FaceUp());
    }

    [Fact]
    public void ABonusCardPlaysWhileInStock()
    {
        Play();
        // The stock count shows as "x" plus the number, and it must update as soon as the value is
        // set, with no frames run.
        Player.MaxBonusCount.Value = 1;
        Assert.Equal("x1", MainScene.TextOf("BonusMaxCount"));

        Assert.True(MainScene.Click("BonusMax"));
        var bonusCard = MainScene.Cards.Single(card => card.IsBonusCard);
        Assert.Equal(CardValue.Max, bonusCard.Value);
        // The bonus card uses the last stock: the count label is hidden and the button shows the
        // inactive sprite. A second click with the stock at 0 must add no card.
        Assert.True(PlaysToBottomTarget(bonusCard));
        Assert.Null(MainScene.TextOf("BonusMaxCount"));
        Assert.Equal("bonus-inactive", MainScene.Find("BonusMax").GetComponent<Image>().sprite.name);

        EngineLoop.RunSeconds(1f);
        Assert.True(MainScene.Click("BonusMax"));
        Assert.DoesNotContain(MainScene.Cards, card => card.IsBonusCard);
        Assert.Equal(0, Player.MaxBonusCount.Value);
    }

    [Fact]
    public void UndoBringsBackTheLastPlayedCard()
    {
        Play();
        Input(MainScene.Click("5"));
        Input(MainScene.Click("4"));
        // Each Undo restores one play, last played first: first card 4, then card 5, ending with
        // all six cards back.
        Input(MainScene.Click("Undo"));
        Assert.Equal(new[] { 3, 4 }, FaceUp());

        Input(MainScene.Click("Undo"));
        Assert.Equal(new[] { 5 }, FaceUp());
        Assert.Equal(6, MainScene.Cards.Length);
    }

    [Fact]
    public void ClearingALevelShowsSuccessAndContinueLaysOutTheNext()
    {
        Play();
        // This order respects the covering: 5 first, then 3 and 4, then 0 and 1, the latter freed
        // only once both 3 and 4 are gone. That leaves card 2 as the last card.
        foreach (var index in new[] { "5", "3", "4", "0", "1" })
        {
            Input(MainScene.Click(index));
        }
        Assert.Null(MainScene.TopmostOverlay);

        Input(MainScene.Click("2"));
        // Clearing level 1 is expected to show Success without the bonus reward, and the level
        // text is expected to move on to Level 2.
        Assert.Equal("Success", MainScene.TopmostOverlay);
        Assert.Null(MainScene.Find("BonusCards"));
        Assert.Equal("Level 2", MainScene.TextOf("LevelText"));

        Input(MainScene.Click("Continue"));
        Assert.Null(MainScene.TopmostOverlay);
        // Level 2 is expected to lay out five cards with 2, 3 and 4 face up.
        Assert.Equal(5, MainScene.Cards.Length);
        Assert.Equal(new[] { 2, 3, 4 }, FaceUp());
    }

    [Fact]
    public void TheDailyChallengeHidesItsCardsAndGrantsBonusCards()
    {
        Load();
        Assert.True(MainScene.Click("Daily"));
        EngineLoop.RunSeconds(0.5f);
        // Compares the range 0 to 7 as a sequence: all eight daily cards are shown at 0.5 s, then
        // all are turned face down by 2.5 s.
        Assert.Equal(Enumerable.Range(0, 8), FaceUp());
        EngineLoop.RunSeconds(2f);
        Assert.Empty(FaceUp());

        // A face-down daily card flips up within 12 frames of being clicked.
        Assert.True(MainScene.Click("0"));
        EngineLoop.RunSeconds(0.2f);
        Assert.Equal(new[] { 0 }, FaceUp());
        EngineLoop.RunSeconds(1f);
        for (int index = 1; index < 8; index++)
        {
            Input(MainScene.Click(index.ToString()));
        }

        Assert.Equal("Success", MainScene.TopmostOverlay);
        Assert.NotNull(MainScene.Find("BonusCards"));
        // The daily challenge grants one card of each bonus kind and leaves CurrentLevel at 1.
        // Continue is expected to return to the main menu rather than to a level.
        Assert.Equal(1, Player.MaxBonusCount.Value);
        Assert.Equal(1, Player.MinBonusCount.Value);
        Assert.Equal(1, Player.CurrentLevel.Value);

        Input(MainScene.Click("Continue"));
        Assert.Null(MainScene.TopmostOverlay);
        Assert.NotNull(MainScene.Find("Play"));
    }

    [Fact]
    public void TheGemsBoxFollowsTheGemCountAndPulses()
    {
        Load();
        Player.GemCount.Value = 300;
        // The label must follow GemCount as soon as it is set. After 6 frames the box is expected
        // to be partway through a pulse, scaled past 1.1.
        Assert.Equal("300", MainScene.TextOf("Gems"));

        EngineLoop.RunSeconds(0.1f);
        Assert.True(MainScene.Find("Gems").transform.localScale.x > 1.1f);
    }

    [Fact]
    public void TheLevelTextFollowsTheLocale()
    {
        Load();
        Assert.Equal("Level 1", MainScene.TextOf("LevelText"));

        Player.Locale.Value = "de";
        // A change of locale or level must rewrite LevelText at once, with no frames run in
        // between.
        Assert.Equal("Stufe 1", MainScene.TextOf("LevelText"));
        Player.CurrentLevel.Value = 3;
        Assert.Equal("Stufe 3", MainScene.TextOf("LevelText"));
    }

    [Fact]
    public void SoundsAndMusicFollowTheirSettings()
    {
        Load();
        var music = MainScene.Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Player.SoundsOn.Value = false;
        Player.MusicOn.Value = false;
        // Music must stop as soon as MusicOn turns false. The settings icons then show their off
        // sprites, and a played card must make no sound.
        Assert.False(music.isPlaying);

        Input(MainScene.Click("OpenSettings"));
        Assert.Equal("Sounds-off", MainScene.Find("SoundsIcon").GetComponent<Image>().sprite.name);
        Assert.Equal("Music-off", MainScene.Find("MusicIcon").GetComponent<Image>().sprite.name);
        Input(MainScene.Click("SettingsClose"));

        Input(MainScene.Click("Play"));
        Assert.True(MainScene.Click("5"));
        Assert.False(MainScene.Find("Sounds").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void CardsFollowTheSkin()
    {
        Play();
        Player.CurrentSkinIndex.Value = 1;
        // With skin index 1, sprite names take the "dark." prefix, both for a face-up card and for
        // a face-down one.
        Assert.Equal("dark.positive", MainScene.FindCard(5).GetComponent<Image>().sprite.name);
        Assert.Equal("dark.faceDown", MainScene.FindCard(0).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheDebugPanelStepsAndWrapsTheSettings()
    {
        Load();
        Input(MainScene.Click("OpenDebug"));
        // Level- from level 1 wraps to 75, and Level+ from 75 wraps back to 1.
        Assert.True(MainScene.Click("Level-"));
        Assert.Equal("75", MainScene.TextOf("LevelSetting"));
        Assert.True(MainScene.Click("Level+"));
        Assert.Equal(1, Player.CurrentLevel.Value);

        Assert.True(MainScene.Click("MaxBonus+"));
        Assert.True(MainScene.Click("MinBonus-"));
        Assert.Equal((1, 0), (Player.MaxBonusCount.Value, Player.MinBonusCount.Value));

        // Gems step by 100: two presses are expected to show 200. From 150, two Gems- presses give
        // 50 and then 0, stopping at zero.
        Assert.True(MainScene.Click("Gems+"));
        Assert.True(MainScene.Click("Gems+"));
        Assert.Equal("200", MainScene.TextOf("GemsSetting"));
        Player.GemCount.Value = 150;
        Assert.True(MainScene.Click("Gems-"));
        Assert.True(MainScene.Click("Gems-"));
        Assert.Equal(0, Player.GemCount.Value);
    }

    [Fact]
    public void TheSecondChanceRingCountsDownOnlyWithGemsForIt()
    {
        Play();
        // With exactly the price in gems, the ring is about half empty after 2 s and the button
        // works. By 4.5 s the countdown has ended, the overlay is closed and the main menu shows.
        Player.GemCount.Value = GameController.SecondChancePrice;
        Managers.NavigationManager.ShowOverlay(OverlayType.Failure);
        EngineLoop.RunSeconds(2f);
        Assert.InRange(MainScene.Find("Ring").GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        Assert.True(MainScene.Find("SecondChance").GetComponent<Button>().interactable);
        EngineLoop.RunSeconds(2.5f);
        Assert.Null(MainScene.TopmostOverlay);
        Assert.NotNull(MainScene.Find("MainMenu"));

        // One gem short of the price, the ring stays empty and the overlay stays open after 5 s.
        // The button is disabled and shows its disabled sprite.
        Player.GemCount.Value = GameController.SecondChancePrice - 1;
        Managers.NavigationManager.ShowOverlay(OverlayType.Failure);
        EngineLoop.RunSeconds(5f);
        Assert.Equal("Failure", MainScene.TopmostOverlay);
        Assert.Equal(0f, MainScene.Find("Ring").GetComponent<Image>().fillAmount);
        Assert.False(MainScene.Find("SecondChance").GetComponent<Button>().interactable);
        Assert.Equal("second-chance-disabled", MainScene.Find("SecondChance").GetComponent<Image>().sprite.name);
    }
}
