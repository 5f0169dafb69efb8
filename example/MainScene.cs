/*
 * Builds a whole scene from code, then drives it and reports on it. Load creates four inactive
 * roots and fills them with components. The Set extension writes their private serialized fields
 * by reflection before anything is activated. The roots list and overlaysRoot are the shared
 * state: Find, TopmostOverlay and Describe look only beneath them. Click and Drag resolve a card
 * index or an object name, refuse input under any CanvasGroup that stops raycasts, and call the
 * handlers directly. Load must have run before any input or query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the host's part of a Unity scene: builds the objects in code, sets their serialized fields and
/// wires the buttons and drop targets, then passes on the player's input as the event system would.
/// Art and sounds are blank placeholders that carry only a name.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Roots in creation order. Find searches only beneath these, so the card prefab, which has no
    /// parent, is never found by name.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Parent of every overlay. It must be assigned before BuildOverlays runs, since that method
    /// parents each overlay to it.
    /// </summary>
    static GameObject overlaysRoot;

    #region Building

    /// <summary>
    /// Destroys the scene loaded before, builds this one with every object inactive, then activates it,
    /// Managers first.
    /// </summary>
    public static void Load()
    {
        // Roots left from an earlier Load are destroyed, and the list is cleared so later lookups
        // never walk them.
        foreach (var root in roots)
        {
            Object.Destroy(root);
        }
        roots.Clear();

        // The order of these calls is the activation order at the end, so Managers is switched on
        // before the screens whose scripts read its static properties.
        var managers = Root("Managers");
        var gameScreen = Root("GameScreen");
        var mainMenuRoot = Root("MainMenu");
        overlaysRoot = Root("Overlays");

        managers.AddComponent<Managers>();
        var playerManager = managers.AddComponent<PlayerManager>();
        managers.AddComponent<LevelDataManager>();
        managers.AddComponent<LocalizationManager>();
        var navigation = managers.AddComponent<NavigationManager>();
        var soundManager = managers.AddComponent<SoundManager>();
        // CurrentSkinIndex starts at 0, so the "classic" skin is the one used until it changes.
        playerManager.Set("skins", new List<SkinData> { Skin("classic"), Skin("dark") });
        var music = Create("Music", managers).AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "music" };
        // With loop set, Play keeps the source playing until Stop, so the music runs as long as
        // MusicOn stays true.
        music.loop = true;
        // Enum.GetNames returns names in the order of their values, so sounds[(int)type] picks the
        // clip of that name as long as SoundType values run 0, 1, 2 with no gaps.
        soundManager.Set("soundSource", Create("Sounds", managers).AddComponent<AudioSource>())
            .Set("musicSource", music)
            .Set("sounds", System.Enum.GetNames(typeof(SoundType)).Select(name => new AudioClip { name = name }).ToList());

        // The game screen is built first because the menu buttons subscribe to its
        // GameController's start methods.
        var gameController = BuildGameScreen(gameScreen);
        var mainMenu = BuildMainMenu(mainMenuRoot, gameController, navigation);
        // Navigation gets both parts only after they exist, since ShowMainMenu and ShowOverlay
        // read them.
        navigation.Set("mainMenu", mainMenu).Set("overlays", BuildOverlays(navigation));

        // Children were added under inactive roots, so their components wake only here, after
        // every Set call has filled their fields.
        foreach (var root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Coordinates are anchored positions inside the screen, with the bottom row of targets,
    /// holders and trash at y = -450 and the top row at y = 600.
    /// </summary>
    static GameController BuildGameScreen(GameObject screen)
    {
        var gameController = screen.AddComponent<GameController>();
        var board = Create("Board", screen, 0f, 100f, 1150f, 875f).AddComponent<GameBoard>();
        // Both targets are bare rectangles of card size. Cards and the star emitter use them only
        // as positions.
        var mainTarget = Create("MainTarget", screen, 0f, -450f, 100f, 140f);
        var bottomTarget = Create("BottomTarget", screen, 300f, -450f, 100f, 140f);

        // Each holder becomes a drop target whose DropCardEvent hands the dropped Card to that
        // holder's OnDropCard.
        foreach (var (name, x) in new[] { ("Holder1", -450f), ("Holder2", -300f) })
        {
            var holder = Create(name, screen, x, -450f, 120f, 168f).AddComponent<CardHolder>();
            AddDropTarget(holder.gameObject, holder.OnDropCard);
        }

        var trash = Create("Trash", screen, 450f, -450f, 120f, 168f).AddComponent<CardTrash>();
        var priceText = CreateText("TrashPrice", trash.gameObject, 0f, -100f);
        priceText.text = "100";
        // The trash is a drop target like the holders, and it shows the price label set just
        // above.
        trash.Set("priceText", priceText);
        AddDropTarget(trash.gameObject, trash.OnDropCard);

        foreach (var (type, x) in new[] { (BonusCardType.Max, -550f), (BonusCardType.Min, -400f) })
        {
            // The names come out as "BonusMax" and "BonusMin", and their count texts as
            // "BonusMaxCount" and "BonusMinCount", which are the names Describe reads.
            var bonusCard = Create("Bonus" + type, screen, x, -620f).AddComponent<BonusCard>();
            bonusCard.Set("inactiveImage", new Sprite { name = "bonus-inactive" })
                .Set("activeImage", new Sprite { name = "bonus-" + type })
                .Set("bonusCardType", type)
                .Set("countText", CreateText("Bonus" + type + "Count", bonusCard.gameObject, 0f, -60f));
            // The whole bonus card is the button, so Click("BonusMax") reaches its OnClick.
            CreateButton(bonusCard.gameObject, bonusCard.OnClick);
        }

        var gemsBox = Create("Gems", screen, 450f, 600f);
        // The Text sits on the Gems object itself, so TextOf("Gems") reads the same component that
        // GemsBox holds as valueText.
        gemsBox.AddComponent<GemsBox>().Set("valueText", gemsBox.AddComponent<Text>());
        // The key "level" makes the text localized, and Describe prints it by the name
        // "LevelText".
        CreateText("LevelText", screen, 0f, 600f, "level").gameObject.AddComponent<LevelText>();

        var stars = Create("Stars", screen);
        // The ParticleSystem goes on before StarsEmitter so the emitter's Awake finds it with
        // GetComponent.
        stars.AddComponent<ParticleSystem>();
        stars.AddComponent<StarsEmitter>().Set("cardPlayedEmitTarget", mainTarget.transform);

        // The pool clones the prefab, which lives outside the scene, and the clones become the
        // cards that Cards lists.
        var cardPool = Create("CardPool", screen).AddComponent<CardPool>().Set("cardPrefab", BuildCardPrefab());
        CreateButton(Create("Undo", screen, -450f, 600f), gameController.Undo);

        // Public fields are assigned directly. Private serialized ones go through Set.
        gameController.cardPool = cardPool;
        gameController.cardTargetMain = (RectTransform)mainTarget.transform;
        gameController.cardTargetBottom = (RectTransform)bottomTarget.transform;
        // This CanvasGroup's blocksRaycasts backs Interactable. While it is false, IsBlocked
        // refuses every click and drag under the game screen.
        gameController.Set("gameBoard", board).Set("gameCanvasGroup", screen.AddComponent<CanvasGroup>());
        return gameController;
    }

    /// <summary>
    /// An asset outside the scene: inactive, and only ever cloned.
    /// </summary>
    static Card BuildCardPrefab()
    {
        var prefab = new GameObject("Card");
        prefab.SetActive(false);
        ((RectTransform)prefab.transform).sizeDelta = new Vector2(100f, 140f);
        // Describe prints this Image's sprite name for each card.
        prefab.AddComponent<Image>();
        var card = prefab.AddComponent<Card>().Set("valueText", Create("Value", prefab).AddComponent<Text>());
        // The boundary is 96×136, which is 2 units narrower and 2 units shorter than the 100×140
        // card.
        card.realCardBoundaryRect = (RectTransform)Create("Boundary", prefab, 0f, 0f, 96f, 136f).transform;
        return card;
    }

    /// <summary>
    /// Builds the menu's buttons and its UIElementGroup entry and exit animations, and returns the
    /// MainMenu.
    /// </summary>
    static MainMenu BuildMainMenu(GameObject root, GameController gameController, NavigationManager navigation)
    {
        // IsBlocked checks this group, so menu buttons ignore Click while it stops raycasts.
        root.AddComponent<CanvasGroup>();
        var elementGroup = root.AddComponent<UIElementGroup>();
        var mainMenu = root.AddComponent<MainMenu>();

        // Buttons stack at y = 100, -50, -200 and -280. Only Play and Daily get a localization
        // key.
        var play = CreateMenuButton("Play", root, 100f, "play");
        // UnityEvent listeners run in the order added, so Dismiss runs before StartCurrentLevel.
        play.onClick.AddListener(() => mainMenu.Dismiss(0));
        play.onClick.AddListener(gameController.StartCurrentLevel);
        var daily = CreateMenuButton("Daily", root, -50f, "daily");
        daily.onClick.AddListener(() => mainMenu.Dismiss(1));
        daily.onClick.AddListener(gameController.StartDailyChallenge);
        // Without a key, CreateText adds no LocalizedText to the settings and debug buttons.
        var settings = CreateMenuButton("OpenSettings", root, -200f);
        settings.onClick.AddListener(() => navigation.ShowOverlay(OverlayType.Settings));
        var debug = CreateMenuButton("OpenDebug", root, -280f);
        debug.onClick.AddListener(() => navigation.ShowOverlay(OverlayType.Debug));

        // MainMenu.Show plays the entry animation, so the group does not play it on enable as well.
        elementGroup.Set("playEntryAnimationOnEnable", false)
            .Set("entryAnimationSteps", new List<UIElementGroup.AnimationStep>
            {
                new UIElementGroup.AnimationStep { delay = 0f, elements = new List<GameObject> { play.gameObject } },
                new UIElementGroup.AnimationStep { delay = 0.1f, elements = new List<GameObject> { daily.gameObject } },
                new UIElementGroup.AnimationStep { delay = 0.2f, elements = new List<GameObject> { settings.gameObject, debug.gameObject } },
            })
            .Set("exitAnimationGroups", new List<UIElementGroup.AnimationGroup>
            {
                new UIElementGroup.AnimationGroup { elements = new List<GameObject> { play.gameObject } },
                new UIElementGroup.AnimationGroup { elements = new List<GameObject> { daily.gameObject } },
                new UIElementGroup.AnimationGroup { elements = new List<GameObject> { settings.gameObject, debug.gameObject } },
            });
        return mainMenu;
    }

    /// <summary>
    /// One overlay per OverlayType, in its order; the scene has none for Pause, Instructions and Shop.
    /// </summary>
    static List<GameObject> BuildOverlays(NavigationManager navigation)
    {
        // Each overlay is a direct child of overlaysRoot, which TopmostOverlay depends on.
        var success = Create("Success", overlaysRoot);
        var successOverlay = success.AddComponent<SuccessOverlay>().Set("bonusCardsGameObject", Create("BonusCards", success));
        // The Continue text object is itself the button, found by the name "Continue".
        CreateButton(CreateText("Continue", success, 0f, -200f, "continue").gameObject, successOverlay.HandleContinue);

        var failure = Create("Failure", overlaysRoot);
        var ring = Create("Ring", failure);
        ring.AddComponent<Image>();
        ring.AddComponent<AudioSource>().loop = true;
        // When the ring's timer finishes, ShowMainMenu dismisses every shown overlay before
        // showing the menu.
        var timerFinishedEvent = new UnityEvent();
        timerFinishedEvent.AddListener(navigation.ShowMainMenu);
        ring.AddComponent<ContinueRing>().Set("timerFinishedEvent", timerFinishedEvent);
        var secondChance = Create("SecondChance", failure, 0f, -200f);
        secondChance.AddComponent<Image>().sprite = new Sprite { name = "second-chance" };
        // The Button is added without a listener here, unlike those made through CreateButton.
        secondChance.AddComponent<Button>();
        secondChance.AddComponent<SecondChanceContinueButton>().Set("disabledImage", new Sprite { name = "second-chance-disabled" });

        var settings = Create("Settings", overlaysRoot);
        foreach (var type in new[] { AudioSettingIcon.SettingType.Sounds, AudioSettingIcon.SettingType.Music })
        {
            // The icons are named "SoundsIcon" and "MusicIcon", with sprites such as "Sounds-on".
            var icon = Create(type + "Icon", settings);
            icon.AddComponent<Image>();
            icon.AddComponent<AudioSettingIcon>().Set("settingType", type)
                .Set("OnImage", new Sprite { name = type + "-on" })
                .Set("OffImage", new Sprite { name = type + "-off" });
        }
        // The close button dismisses whichever overlay was pushed last, which is Settings when it
        // was opened last.
        CreateButton(Create("SettingsClose", settings), navigation.DismissTopmostOverlay);

        var debug = Create("Debug", overlaysRoot);
        // Each setting type gets a text row named after it plus "Setting", with "+" and "-"
        // buttons as children of that row.
        foreach (PlayerSettingDebug.SettingType type in System.Enum.GetValues(typeof(PlayerSettingDebug.SettingType)))
        {
            var row = CreateText(type + "Setting", debug, 0f, 0f);
            var settingDebug = row.gameObject.AddComponent<PlayerSettingDebug>().Set("valueText", row).Set("settingType", type);
            CreateButton(Create(type + "+", row.gameObject), settingDebug.Increment);
            CreateButton(Create(type + "-", row.gameObject), settingDebug.Decrement);
        }
        CreateButton(Create("DebugClose", debug), navigation.DismissTopmostOverlay);

        // Overlays stay inactive when their root is activated, so one shows only through
        // ShowOverlay.
        foreach (var overlay in new[] { success, failure, settings, debug })
        {
            overlay.SetActive(false);
        }
        // Indices follow OverlayType: Success at 1, Failure at 2, Settings at 5 and Debug at 6.
        return new List<GameObject> { null, success, failure, null, null, settings, debug };
    }

    /// <summary>
    /// Gives every public field of SkinData a named sprite. For example, the skin "dark" with field
    /// maxBonusImage gets the sprite name "dark.maxBonus".
    /// </summary>
    static SkinData Skin(string name)
    {
        var skin = ScriptableObject.CreateInstance<SkinData>();
        foreach (var field in typeof(SkinData).GetFields())
        {
            field.SetValue(skin, new Sprite { name = name + "." + field.Name.Replace("Image", "") });
        }
        return skin;
    }

    /// <summary>
    /// Each root is deactivated before anything is added, and it is registered so Load can activate
    /// it and later destroy it.
    /// </summary>
    static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    /// <summary>
    /// Makes a child with its anchored position and size. The defaults put it at the parent's
    /// origin at 100×100.
    /// </summary>
    static GameObject Create(string name, GameObject parent, float x = 0f, float y = 0f, float width = 100f, float height = 100f)
    {
        var gameObject = new GameObject(name);
        // Passing false keeps the local values, so the anchored position stays relative to the
        // parent.
        gameObject.transform.SetParent(parent.transform, false);
        var rectTransform = (RectTransform)gameObject.transform;
        rectTransform.anchoredPosition = new Vector2(x, y);
        rectTransform.sizeDelta = new Vector2(width, height);
        return gameObject;
    }

    static Text CreateText(string name, GameObject parent, float x, float y, string localizationKey = null)
    {
        var text = Create(name, parent, x, y).AddComponent<Text>();
        if (localizationKey != null)
        {
            text.gameObject.AddComponent<LocalizedText>().Set("key", localizationKey);
        }
        return text;
    }

    /// <summary>
    /// Image and Button go on the given object itself, so Click finds the button by that object's
    /// name.
    /// </summary>
    static Button CreateButton(GameObject gameObject, UnityAction onClick)
    {
        gameObject.AddComponent<Image>();
        var button = gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The menu text object becomes the button, with no Image added.
    /// </summary>
    static Button CreateMenuButton(string name, GameObject menu, float y, string localizationKey = null)
    {
        var button = CreateText(name, menu, 0f, y, localizationKey).gameObject.AddComponent<Button>();
        button.gameObject.AddComponent<Animator>();
        return button;
    }

    static void AddDropTarget(GameObject gameObject, UnityAction<Card> onDropCard)
    {
        // Each drop target gets its own event, with the given handler as its only listener.
        var dropCardEvent = new DropCardEvent();
        dropCardEvent.AddListener(onDropCard);
        gameObject.AddComponent<CardDropTarget>().Set("image", gameObject.AddComponent<Image>()).Set("dropCardEvent", dropCardEvent);
    }

    /// <summary>
    /// Sets a serialized field, as the scene file would.
    /// </summary>
    static T Set<T>(this T component, string field, object value)
    {
        // GetField looks at the static type T of the receiver. A misspelled name gives null, and
        // SetValue then throws. Returning the component lets calls chain, as in x.Set("a",
        // 1).Set("b", 2).
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    #endregion


    #region Input

    /// <summary>
    /// A click on a card, by its index in the level, or on a button, by its object's name. False when
    /// nothing shown has that name.
    /// </summary>
    public static bool Click(string name)
    {
        // Any name that parses as an integer is taken as a card index. Click("3"), for example,
        // looks for the shown card whose IndexInLevel is 3.
        if (int.TryParse(name, out int index))
        {
            var card = FindCard(index);
            if (card != null && !IsBlocked(card.gameObject))
            {
                card.OnClick(new PointerEventData { position = Center(card.gameObject) });
            }
            // This returns true whenever the card exists, even if a blocked pointer meant no click
            // was sent.
            return card != null;
        }

        // A button counts when it exists, whether or not it was interactable and unblocked.
        var button = Find(name)?.GetComponent<Button>();
        if (button != null && button.interactable && !IsBlocked(button.gameObject))
        {
            button.onClick.Invoke();
        }
        return button != null;
    }

    /// <summary>
    /// Drags a card from its centre to the target's centre and drops it there, as the event system would.
    /// </summary>
    public static bool Drag(int index, string targetName)
    {
        var card = FindCard(index);
        var target = Find(targetName);
        // If both objects exist but the card is blocked, nothing is sent and the method still
        // returns true.
        if (card == null || target == null || IsBlocked(card.gameObject))
        {
            return card != null && target != null;
        }

        // The order matches the event system's: begin at the card, drag to the target, enter and
        // drop on the target, then end the drag last.
        var eventData = new PointerEventData { position = Center(card.gameObject), pointerDrag = card.gameObject };
        card.OnBeginDrag(eventData);
        eventData.dragging = true;
        eventData.position = Center(target);
        card.OnDrag(eventData);
        // If the target has no EventTrigger, the card still gets its begin, drag and end calls but
        // no drop.
        var trigger = target.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            trigger.OnPointerEnter(eventData);
            trigger.OnDrop(eventData);
        }
        card.OnEndDrag(eventData);
        return true;
    }

    /// <summary>
    /// A CanvasGroup that does not block raycasts keeps the pointer from everything below it.
    /// </summary>
    static bool IsBlocked(GameObject target)
    {
        // Walks from the object up to its root. Only blocksRaycasts counts here, not alpha.
        for (var transform = target.transform; transform != null; transform = transform.parent)
        {
            if (transform.GetComponent<CanvasGroup>() is { blocksRaycasts: false })
            {
                return true;
            }
        }
        return false;
    }

    static Vector3 Center(GameObject gameObject) => ((RectTransform)gameObject.transform).GetWorldCenter();

    #endregion


    #region State

    /// <summary>
    /// The shown object of that name.
    /// </summary>
    public static GameObject Find(string name) =>
        roots.SelectMany(root => root.GetComponentsInChildren<Transform>(false))
            .Select(transform => transform.gameObject)
            .FirstOrDefault(gameObject => gameObject.name == name);

    /// <summary>
    /// The cards shown: on the board, in the holders or in flight.
    /// </summary>
    public static Card[] Cards => GameController.i.cardPool.gameObject.GetComponentsInChildren<Card>(false);

    /// <summary>
    /// IndexInLevel is nullable, so a card without an index never matches.
    /// </summary>
    public static Card FindCard(int index) => Cards.FirstOrDefault(card => card.IndexInLevel == index);

    /// <summary>
    /// Children are returned in hierarchy order, and ShowOverlay moves each shown overlay to the
    /// last sibling, so the last active direct child is the newest. The result is null when none is
    /// active.
    /// </summary>
    public static string TopmostOverlay =>
        overlaysRoot.GetComponentsInChildren<Transform>(false).LastOrDefault(transform => transform.parent == overlaysRoot.transform)?.gameObject.name;

    /// <summary>
    /// The result is null when no active object has that name, and Describe prints that as "none".
    /// </summary>
    public static string TextOf(string name) => Find(name)?.GetComponent<Text>().text;

    public static string Describe()
    {
        // The menu counts as shown when its root is active, since Find skips inactive objects.
        var lines = new List<string>
        {
            $"menu: {(Find("MainMenu") != null ? "shown" : "hidden")}, overlay: {TopmostOverlay ?? "none"}, "
                + $"{TextOf("LevelText")}, gems: {TextOf("Gems")}, "
                + $"bonus Max: {TextOf("BonusMaxCount") ?? "none"}, bonus Min: {TextOf("BonusMinCount") ?? "none"}",
        };
        // OrderBy puts cards with a null index first.
        foreach (var card in Cards.OrderBy(card => card.IndexInLevel))
        {
            // Only cards in a holder get a place, for example " in Holder1".
            string place = card.cardHolder != null ? " in " + card.cardHolder.gameObject.name : "";
            lines.Add($"  card {card.IndexInLevel}: {card.Value} {card.Orientation} {card.GetComponent<Image>().sprite.name}{place}");
        }
        return string.Join("\n", lines);
    }

    #endregion
}
