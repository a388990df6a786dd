// The scenes of the game, built as the scene files would hold them: objects, names, components,
// public fields and prefabs. Sprites and sounds are blank placeholders named for what they show.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code when World loads that scene by name. The templates that
/// Prefabs makes are kept in the static fields and handed to the scripts of later scenes, so the
/// menu, game and leaders builders need preload to have run first.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Templates set once by Prefabs; they stay null until the preload scene has been built.
    /// </summary>
    static GameObject prefabs, card, okDialog, winDialog, loseDialog, buyHintsDialog, settingsDialog, leadersRow;
    /// <summary>
    /// Card faces ordered rank by rank, four suits each, filled by Prefabs.
    /// </summary>
    static Sprite[] cardSprites;

    public static void Register()
    {
        World.AddScene("preload", Preload);
        World.AddScene("menu", Menu);
        World.AddScene("game", Game);
        World.AddScene("leaders", Leaders);
    }

    /// <summary>
    /// With a null parent the object sits at the scene root, where localPosition is also its world
    /// position; z is always 0.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Only Text and TextMesh receive the text; any other component, such as the InputField made
    /// for the login, is returned without it.
    /// </summary>
    static T Label<T>(string name, Transform parent, string text = "") where T : Component
    {
        var c = Make(name, parent).AddComponent<T>();
        if (c is Text t) t.text = text;
        if (c is TextMesh m) m.text = text;
        return c;
    }

    /// <summary>
    /// The caption's Text sits on the button's own object, so Show prints the caption on the
    /// button's line.
    /// </summary>
    static GameObject Button(string name, string text, Transform parent)
    {
        var g = Make(name, parent);
        g.AddComponent<Button>();
        g.AddComponent<Text>().text = text;
        return g;
    }

    /// <summary>
    /// Assets made here hold nothing but their name, which is what Show prints in brackets.
    /// </summary>
    static T Asset<T>(string name) where T : Object, new() => new T { name = name };

    // A button drawn as an image, its sprites (and pressed sprites) one for each language
    static void ImageButton(string name, Transform parent)
    {
        // Six sprites are named after the button, e.g. "PlayTimed ENG" and "PlayTimed UA pressed".
        var g = Make(name, parent);
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        var image = g.AddComponent<LocalizeImageUI>();
        (image.SpriteENG, image.SpriteUA, image.SpriteRU) = (Asset<Sprite>(name + " ENG"), Asset<Sprite>(name + " UA"), Asset<Sprite>(name + " RU"));
        var pressed = g.AddComponent<LocalizeImagePressedUI>();
        (pressed.SpritePressedENG, pressed.SpritePressedUA, pressed.SpritePressedRU) =
            (Asset<Sprite>(name + " ENG pressed"), Asset<Sprite>(name + " UA pressed"), Asset<Sprite>(name + " RU pressed"));
    }

    // A TextMesh is drawn by a MeshRenderer; TextVisibility puts it above the cards
    static void Visible(GameObject text)
    {
        text.AddComponent<MeshRenderer>();
        var visibility = text.AddComponent<TextVisibility>();
        (visibility.LayerName, visibility.SortingOrder) = ("UI", 10);
    }

    // Prefabs are assets: kept, out of every scene's sight, and made once.
    static void Prefabs()
    {
        // Unity's object-to-bool check is false while the holder doesn't exist, so the templates
        // are built only on the first call.
        if (prefabs) return;
        prefabs = new GameObject("Prefabs");
        // Because the holder is inactive, every template under it is inactive in the hierarchy, so
        // their scripts don't start and Show skips them.
        prefabs.SetActive(false);
        // The static fields keep pointing at these templates after scene changes, so the holder
        // must survive scene loads.
        Object.DontDestroyOnLoad(prefabs);

        card = Make("CardPrefab", prefabs.transform);
        card.tag = "card";
        // The card's size, 1.6 by 2.2 units.
        card.AddComponent<RectTransform>().sizeDelta = new Vector2(1.6f, 2.2f);
        card.AddComponent<SpriteRenderer>();
        card.AddComponent<CardInformation>();
        card.AddComponent<CardSelect>();
        // Only the back sprite is set here; the face sprite is left empty on the template.
        card.AddComponent<CardClosed>().ClosedSprite = Asset<Sprite>("card back");
        card.AddComponent<CardBeautyMove>();
        string[] ranks = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "jack", "queen", "king", "ace" };
        string[] colours = { "clubs", "diamonds", "hearts", "spades" };
        cardSprites = new Sprite[52];
        // i / 4 picks the rank and i % 4 the suit: i = 0 is "2 of clubs", i = 5 is "3 of
        // diamonds", i = 51 is "ace of spades".
        for (int i = 0; i < 52; i++) cardSprites[i] = Asset<Sprite>(ranks[i / 4] + " of " + colours[i % 4]);

        okDialog = Make("OkDialog", prefabs.transform);
        // The dialog script sits on the root while its three Text fields point into the animated
        // Window child.
        var ok = okDialog.AddComponent<OkDialogScript>();
        var window = Make("Window", okDialog.transform);
        window.AddComponent<Animator>();
        window.AddComponent<DialogBehaviour>();
        ok.Title = Label<Text>("Title", window.transform);
        ok.Message = Label<Text>("Message", window.transform);
        ok.ButtonTitle = Label<Text>("ButtonTitle", window.transform);

        winDialog = Make("WinDialog", prefabs.transform);
        // ResultText is the dialog's own child, so every copy of the dialog gets its own text.
        winDialog.AddComponent<WinDialogScript>().ResultText = Label<Text>("ResultText", winDialog.transform);
        loseDialog = Make("LoseDialog", prefabs.transform);
        loseDialog.AddComponent<DialogDestroy>();
        // The lose and buy-hints dialogs carry a fixed message and a DialogDestroy.
        Label<Text>("Message", loseDialog.transform, "Time is over");
        buyHintsDialog = Make("BuyHintsDialog", prefabs.transform);
        buyHintsDialog.AddComponent<DialogDestroy>();
        Label<Text>("Message", buyHintsDialog.transform, "Buy hints");
        settingsDialog = Make("SettingsDialog", prefabs.transform);
        settingsDialog.AddComponent<SettingsDialog>();
        settingsDialog.AddComponent<CloseSettingsButton>();
        // The settings template holds its two buttons as direct children.
        Button("FBConnect", "Connect Facebook", settingsDialog.transform);
        Button("Close", "Close", settingsDialog.transform);

        // The row template for the leaders list: LeadersGameManager gets it as item, and each
        // row's Login, Score and Avatar point at its own children.
        leadersRow = Make("RaitingItem", prefabs.transform);
        var row = leadersRow.AddComponent<RaitingItemScript>();
        row.Login = Label<Text>("Login", leadersRow.transform);
        row.Score = Label<Text>("Score", leadersRow.transform);
        row.Avatar = Make("Avatar", leadersRow.transform).AddComponent<Image>();
        row.Avatar.sprite = Asset<Sprite>("no avatar");
    }

    static void Preload()
    {
        Prefabs();
        // Each preload script gets its own root object.
        Make("PreloadGameManager").AddComponent<PreloadGameManager>();
        Make("Notifications").AddComponent<Notifications>();
        var connection = Make("StartConnection").AddComponent<StartConnectionScript>();
        // StartConnectionScript gets the OkDialog template and IsLocalhsot is set to false.
        connection.OkDialogPrefab = okDialog;
        connection.IsLocalhsot = false;
        Make("fbManager").AddComponent<FacebookManager>();
        // The store given to ShowReclame; the choices are the Stores values.
        Make("ShowReclame").AddComponent<ShowReclame>().CurrentStore = Stores.GoogleStore;
        var audio = Make("AudioObject");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioScript>();
        Make("TalrerenEventListener").AddComponent<TalrerenPluginEventListener>();
        Make("BPLNEventListener").AddComponent<BPLNEventListener>();
    }

    static void Menu()
    {
        var canvas = Make("CanvasUI");
        canvas.AddComponent<Canvas>();
        var menu = Make("MainMenu").AddComponent<MainMenuGameManager>();
        var title = Label<Text>("Title", canvas.transform);
        // The title carries one text for each of the three languages, picked by LocalizeTextUI.
        var localized = title.gameObject.AddComponent<LocalizeTextUI>();
        localized.TitleENG = "Fifteen Solitaire";
        localized.TitleUA = "Солiтер П'ятнадцять";
        localized.TitleRU = "Пасьянс Пятнадцать";
        string[] bests = { "BestTime", "BestMonthTime", "BestWeekTime" };
        // Each best-time label sets exactly one of the three flags: i = 0 is BestTime with
        // IsMaxRaiting, i = 1 is BestMonthTime with IsMaxRaitingMonth, and i = 2 is BestWeekTime
        // with IsMaxRaitingWeek.
        for (int i = 0; i < 3; i++)
        {
            var best = Label<Text>(bests[i], canvas.transform).gameObject.AddComponent<MaxRaitingsScript>();
            best.IsMaxRaiting = i == 0;
            best.IsMaxRaitingMonth = i == 1;
            best.IsMaxRaitingWeek = i == 2;
        }
        foreach (var b in new[] { "PlayTimed", "PlayUntimed", "LeadersButton" }) ImageButton(b, canvas.transform);
        var facebook = Button("FacebookButton", "Connect Facebook", canvas.transform);
        // The Facebook button carries its own RegisterScript, apart from the one on the splash.
        facebook.AddComponent<RegisterScript>();
        facebook.AddComponent<ShowFBConnectButton>();

        // The menu manager holds the splash through RegisterSplash.
        menu.RegisterSplash = Make("RegisterSplash", canvas.transform);
        var register = menu.RegisterSplash.AddComponent<RegisterScript>();
        register.OkDialogPrefab = okDialog;
        register.LoginText = Label<InputField>("Login", menu.RegisterSplash.transform);
        Button("LoginButton", "Register", menu.RegisterSplash.transform);
        // The splash is built while active and hidden only once its children and fields are in
        // place.
        menu.RegisterSplash.SetActive(false);
    }

    static void Game()
    {
        var canvas = Make("CanvasUI");
        canvas.AddComponent<Canvas>();
        var table = Make("table");
        // Layout in world units: pack at (-3, -6.5), target at (3, -6.5), origin at (0, 3) and
        // spawn at (0, -9).
        var pack = Make("pack", null, -3, -6.5f);
        var target = Make("target", null, 3, -6.5f);
        var origin = Make("origin", null, 0, 3);
        var spawn = Make("spawn", null, 0, -9);

        var timer = Make("Timer", null, 0, 5.5f);
        timer.AddComponent<TextMesh>();
        timer.AddComponent<TimerScript>();
        // Visible runs after the TextMesh is added so the text gets its renderer and sort order.
        Visible(timer);
        var hint = Make("Hint", null, 2.5f, 5.5f);
        hint.AddComponent<TextMesh>();
        hint.AddComponent<HintSctipt>().BuyHintsDialog = buyHintsDialog;
        Visible(hint);

        var logo = Make("Logo", null, 0, 7).AddComponent<Localize>();
        (logo.Object_ENG, logo.Object_UA, logo.Object_RU) = (Make("ENG", logo.transform), Make("UA", logo.transform), Make("RU", logo.transform));
        foreach (var lang in new[] { logo.Object_ENG, logo.Object_UA, logo.Object_RU })
            lang.AddComponent<SpriteRenderer>().sprite = Asset<Sprite>("logo " + lang.name);
        var caption = Label<TextMesh>("Caption", null).gameObject.AddComponent<LocalizeText>();
        // "\\n" puts a backslash and an n into the string, not a line break.
        caption.TitleENG = "Take cards\\nthat sum to 15";
        caption.TitleUA = "Берiть карти\\nз сумою 15";
        caption.TitleRU = "Берите карты\\nс суммой 15";

        // GameManager, History and CardGenerator share one object and are all given the same table
        // object.
        var managerObject = Make("GameManager");
        var manager = managerObject.AddComponent<GameManager>();
        manager.table = table;
        manager.pack = pack;
        manager.target = target;
        manager.CardSound = Asset<AudioClip>("card");
        manager.WinDialog = winDialog;
        manager.WinSound = Asset<AudioClip>("win");
        manager.LoseDialog = loseDialog;
        manager.LoseSound = Asset<AudioClip>("lose");
        manager.TimerObject = timer;
        manager.BuyHintsDialog = buyHintsDialog;
        manager.SettingsDialog = settingsDialog;
        var history = managerObject.AddComponent<History>();
        history.table = table;
        history.pack = pack;
        // History's place is the same object as the manager's target.
        history.place = target;
        var generator = managerObject.AddComponent<CardGenerator>();
        generator.canvas = canvas.GetComponent<Canvas>();
        generator.table = table;
        generator.cardPrefab = card;
        generator.SpawnObject = spawn;
        generator.IsAnimated = true;
        generator.origin = origin;
        // The generator gets the 52 face sprites built in Prefabs.
        generator.cardSprites = cardSprites;
        generator.ShuffleClip = Asset<AudioClip>("shuffle");

        // The object is named Undestroyed and carries an Undestroyed component, with an empty
        // child named Saved.
        var kept = Make("Undestroyed");
        kept.AddComponent<Undestroyed>();
        Make("Saved", kept.transform);
        // Each button's name and caption are the same, so "tap" and "press" reach them by that
        // word.
        foreach (var b in new[] { "Settings", "Undo", "HintButton", "GiveUp", "Menu" }) Button(b, b, canvas.transform);
    }

    static void Leaders()
    {
        var canvas = Make("CanvasUI");
        canvas.AddComponent<Canvas>();
        var leaders = Make("Leaders").AddComponent<LeadersGameManager>();
        leaders.item = leadersRow;
        leaders.ProgressBar = Label<Text>("ProgressBar", canvas.transform, "Loading...").gameObject;
        leaders.grid = Make("grid", canvas.transform);
        var group = canvas.AddComponent<ToggleGroup>();
        // The toggles are built inside this loop.
        foreach (var name in new[] { "Week", "Month", "Max" })
        {
            var toggle = Make(name, canvas.transform).AddComponent<Toggle>();
            // isOn is set before the group and the listener are attached, so Week starts on
            // without calling any loader.
            toggle.isOn = name == "Week";
            toggle.group = group;
            toggle.gameObject.AddComponent<Text>().text = name;
            // Each toggle gets its own copy of name, so each listener knows which toggle it
            // belongs to. It ignores the new value, so a loader is called both when its toggle
            // turns on and when the group turns it off, and it gets the toggle to read isOn from.
            toggle.onValueChanged.AddListener(on =>
            {
                if (name == "Week") leaders.LoadWeekRaiting(toggle);
                else if (name == "Month") leaders.LoadMonthRaiting(toggle);
                else leaders.LoadMaxRaiting(toggle);
            });
        }
        // The Back button is added last, on the canvas.
        Button("Back", "Back", canvas.transform);
    }
}
