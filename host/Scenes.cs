// The game's two scenes as Unity would load them: Loading (LoadingScreen) and Main (every object
// and field the code reads, named after the field or the class). Art and sounds are blank
// placeholders named for what they are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes by reflection. Each game script's unset fields get a new child object,
/// component, asset or array, and a shared instance is used where one is registered.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Maps a type to the one component built for it. Element hands this instance to any field of
    /// that type instead of building a new child. A type stored with a null value makes such fields
    /// stay unset.
    /// </summary>
    static readonly Dictionary<Type, Component> singletons = new Dictionary<Type, Component>();
    /// <summary>
    /// The element count for each array field by name. An array field missing from this table goes
    /// through Element with its array type, which returns null, so the field is left as it is.
    /// </summary>
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        { "Stars", 3 }, { "backgroundColor", 2 }, { "headerColor", 2 }, { "effectStar", 3 }, { "defaulBoxPos", 4 },
        { "spriteBackgrounds", 4 }, { "ListNotesAudio", 88 }, { "boxTrigger", 13 }, { "starResult", 3 },
        { "ballsSprite", 10 }, { "ballsColor", 10 }, { "sprites", 3 }, { "listAvatar", 1 }, { "boxColors", 14 },
    };
    // Where a filled field's object goes: inside the object of another field of the same script.
    static readonly Dictionary<string, string> inside = new Dictionary<string, string>
    {
        { "numAdsRemainText", "unlockButton" }, { "Stars", "starContainer" },
        { "songNameText", "resultScreen" }, { "currentScoreText", "resultScreen" }, { "highScoreText", "resultScreen" },
        { "speedText", "resultScreen" }, { "star1", "resultScreen" }, { "star2", "resultScreen" }, { "star3", "resultScreen" },
        { "effectStar", "resultScreen" }, { "rankTextRunning", "resultScreen" },
        { "timeImage", "revivalDialog" }, { "dialogStar1", "revivalDialog" }, { "dialogStar2", "revivalDialog" }, { "dialogStar3", "revivalDialog" },
        { "dialogCurrentScoreText", "revivalDialog" }, { "dialogHighScoreText", "revivalDialog" }, { "timeRemainCountDown", "revivalDialog" },
        { "nameSongBottom", "bottomInfo" }, { "highScoreBottom", "bottomInfo" },
        { "tabAllSongs", "mainMenu" }, { "tabFavoriteSongs", "mainMenu" }, { "scrollbar", "mainMenu" }, { "musicSettingText", "mainMenu" },
        { "soundSettingText", "mainMenu" }, { "removeAdsButton", "mainMenu" }, { "unlockSongUI", "unlockSongScreen" },
        { "imgAds", "container" }, { "nameAds", "container" }, { "desAds", "container" }, { "messageTxt", "container" },
        { "status", "panel" }, { "btnYes", "panel" }, { "btnNo", "panel" }, { "priceText", "priceObj" },
    };
    /// <summary>
    /// Objects built under these field names are deactivated once a script has been filled and
    /// reparented.
    /// </summary>
    static readonly string[] hidden =
    {
        "resultScreen", "revivalDialog", "unlockSongScreen", "bannedScreen", "container", "bottomInfo", "buttonStart", "btnStartGame",
        "startTimeCountDown", "numRoundText", "numStar1", "numStar2", "numStar3", "boxSelectedFail", "toastPool",
    };
    /// <summary>
    /// A child built under one of these names gets a Text child showing the label.
    /// </summary>
    static readonly Dictionary<string, string> labels = new Dictionary<string, string>
    {
        { "playButton", "Play" }, { "unlockButton", "Unlock" }, { "buttonStart", "Start" }, { "removeAdsButton", "Remove ads" },
    };

    public static void Register()
    {
        // Each scene name is bound to the method that builds it when the scene loads.
        UnityEngine.SceneManagement.SceneManager.RegisterScene("Loading", BuildLoading);
        UnityEngine.SceneManagement.SceneManager.RegisterScene("Main", BuildMain);
    }

    static void BuildLoading()
    {
        // Clearing the table keeps components of an earlier scene from being handed out again.
        singletons.Clear();
        Make<LoadingScreen>(null);
    }

    static T Make<T>(Transform parent) where T : Component
    {
        // The object is named after the script's type, as it is shown in screen paths.
        var go = new GameObject(typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = go.AddComponent<T>();
        // The component is registered before Fill, so nested scripts filled within it that have a
        // field of this type get this same instance.
        singletons[typeof(T)] = c;
        Fill(c);
        return c;
    }

    static T Prefab<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        var c = go.AddComponent<T>();
        Fill(c);
        Engine.MakePrefab(go);
        return c;
    }

    static Transform Child(Component owner, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        if (labels.TryGetValue(name, out var label)) Label(go.transform, label);
        return go.transform;
    }

    static Text Label(Transform parent, string text)
    {
        // Every label object is named "Text", so screen paths end in /Text.
        var t = new GameObject("Text").AddComponent<Text>();
        t.transform.SetParent(parent, false);
        t.text = text;
        return t;
    }

    // Fields whose prefab or object is set by the scene itself, or left to the code.
    static readonly string[] skip = { "songPrefab", "textNoticeSongPrefab", "ballStorePrefab", "boxSquarePrefab", "boxSquareBonusPrefab",
        "boxSquareLongPrefab", "boxNumTxtPrefab", "touchEffectPrefab", "scoreText" };

    /// <summary>
    /// Only types from the game's own assembly count. Fill stops walking base classes at the first
    /// engine type, and Element recurses only into game scripts.
    /// </summary>
    static bool IsGameType(Type t) { return t.Assembly == typeof(GameStatic).Assembly; }

    /// <summary>Gives every unset field of a script its object, component, clip, sprite or array.</summary>
    static void Fill(Component c)
    {
        var fields = new List<FieldInfo>();
        // Walks from the script's own class up through its game base classes. DeclaredOnly at each
        // level collects every field once, including private serialized ones from base classes.
        for (var t = c.GetType(); t != null && IsGameType(t); t = t.BaseType)
            fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
        // Records each child built for this script, by name, for the reparenting and hiding at the
        // end.
        var made = new Dictionary<string, Transform>();
        foreach (var f in fields)
        {
            var t = f.FieldType;
            var cur = f.GetValue(c);
            // The && binds tighter than ||. A field is skipped when its name is in the skip list
            // on any script but MainUI, or when it already has a value. An empty array counts as
            // having no value and is refilled.
            if (skip.Contains(f.Name) && !(c is MainUI) || cur != null && !(cur is Array a0 && a0.Length == 0)) continue;
            if (t.IsArray && sizes.TryGetValue(f.Name, out int n))
            {
                var et = t.GetElementType();
                var arr = Array.CreateInstance(et, n);
                Transform holder = null;
                // An object or component array gets a holder child named after the field. Its
                // elements become children named with their index, so Stars yields Stars0 to
                // Stars2 under Stars.
                if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) made[f.Name] = holder = Child(c, f.Name);
                for (int i = 0; i < n; i++) arr.SetValue(Element(c, et, f.Name, i, made, holder), i);
                f.SetValue(c, arr);
                continue;
            }
            object v = Element(c, t, f.Name, -1, made, null);
            // A null from Element means an unsupported type, and the field keeps its current
            // value.
            if (v != null) f.SetValue(c, v);
        }
        foreach (var pair in made)
            if (inside.TryGetValue(pair.Key, out var parent) && made.TryGetValue(parent, out var p)) pair.Value.SetParent(p, false);
        foreach (var pair in made)
            if (hidden.Contains(pair.Key)) pair.Value.gameObject.SetActive(false);
    }

    static object Element(Component c, Type t, string name, int index, Dictionary<string, Transform> made, Transform holder = null)
    {
        // Array elements carry their index in the name, such as Stars2 for index 2 of Stars.
        string childName = index < 0 ? name : name + index;
        // Note clips are named by index plus 21, so element 0 is "21" and element 87 is "108".
        if (t == typeof(AudioClip)) return new AudioClip { name = name == "ListNotesAudio" ? (index + 21).ToString() : childName };
        if (t == typeof(Sprite)) return new Sprite { name = childName };
        if (t == typeof(Color)) return new Color(1, 1, 1);
        if (t == typeof(GameObject) || t == typeof(Transform) || (typeof(Component).IsAssignableFrom(t) && t != typeof(GUIText)))
        {
            // A registered type returns its shared instance. A type registered as null returns
            // null, which leaves the field unset.
            if (singletons.TryGetValue(t, out var s)) return s;
            // An Animator field shares one Animator on the script's own object instead of getting
            // a child.
            if (t == typeof(Animator)) return c.GetComponent<Animator>() ?? c.gameObject.AddComponent<Animator>();
            var tr = Child(c, childName);
            if (holder != null) tr.SetParent(holder, false);
            made[childName] = tr;
            if (t == typeof(GameObject)) return tr.gameObject;
            if (t == typeof(Transform)) return tr;
            var comp = tr.gameObject.AddComponent(t);
            // A Button gets a Text holding its field name, so it shows up in the screen printout.
            if (t == typeof(Button)) tr.gameObject.AddComponent<Text>().text = name;
            // A nested game script is filled in turn. It keeps its own table of built children, so
            // reparenting and hiding apply per script.
            if (IsGameType(t)) Fill(comp);
            return comp;
        }
        return null;
    }

    static void BuildMain()
    {
        singletons.Clear();
        var songData = ScriptableObject.CreateInstance<SongData>();
        ListSongController.UpdateNewSongData(ref songData);
        var settings = ScriptableObject.CreateInstance<GameSparksSettings>();

        // GameStatic wakes first: the others read GameStatic.ins.
        var gsGo = new GameObject("GameStatic");
        // GameStatic is built and registered first, so every script filled later that has a
        // GameStatic field points at this one.
        var gs = gsGo.AddComponent<GameStatic>();
        singletons[typeof(GameStatic)] = gs;
        gsGo.AddComponent<GSM>();
        gsGo.AddComponent<GameSparksUnity>().settings = settings;
        // Both components get the same settings object.
        gsGo.AddComponent<GSServer>().settings = settings;
        gs.songData = songData;

        var camera = new GameObject("MainCamera").AddComponent<Camera>();
        // The camera sits at z = -10, looking at the z = 0 plane where the command coordinates
        // lie.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        singletons[typeof(Camera)] = camera;
        // These null entries make fields typed as scripts not built yet stay unset instead of
        // getting stray child copies. Each entry is replaced as its script is built.
        foreach (var t in new[] { typeof(MainUI), typeof(GameController), typeof(GameResult), typeof(GameSounds), typeof(BGMusic), typeof(ListSongController),
            typeof(StoreController), typeof(Tutorial), typeof(RatePopup), typeof(AdsModule), typeof(AdsManager), typeof(BannedPopup), typeof(GameUpdatePopup),
            typeof(PushNotification), typeof(SongDiscAvatar), typeof(NetworkConnectionStatus), typeof(ShareScript), typeof(GameColors) })
            singletons[t] = null;

        var mainUI = Make<MainUI>(null);
        var gc = Make<GameController>(null);
        var result = Make<GameResult>(null);
        Make<BGMusic>(null);
        Make<GameSounds>(null);
        // The song list and the store are built under mainMenu, which exists only once MainUI has
        // been filled.
        var list = Make<ListSongController>(mainUI.mainMenu.transform);
        var store = Make<StoreController>(mainUI.mainMenu.transform);
        var tutorial = Make<Tutorial>(null);
        var rate = Make<RatePopup>(null);
        var ads = Make<AdsModule>(null);
        foreach (var t in new[] { typeof(AdsManager), typeof(BannedPopup), typeof(GameUpdatePopup), typeof(PushNotification), typeof(SongDiscAvatar),
            typeof(NetworkConnectionStatus), typeof(ShareScript), typeof(GameColors) })
            Fill(NewObject(t));
        // Drops any entry still null, so later lookups return only built instances.
        foreach (var k in singletons.Keys.ToList()) if (singletons[k] == null) singletons.Remove(k);
        // GameStatic is filled last, once every listed script is registered, so its fields of
        // those types get the built instances.
        Fill(gs);
        gs.mainUI = mainUI; gs.gameController = gc; gs.storeController = store; gs.tutorial = tutorial; gs.adsPopup = ads; gs.ratePopup = rate;
        gs.toastPool.SetActive(false);
        // The toast pool starts hidden, with one empty Text under it.
        Label(gs.toastPool.transform, string.Empty);
        mainUI.gameResult = result;
        // The start button is the game controller's own, shared with the menu.
        mainUI.btnStartGame = gc.buttonStart;
        mainUI.unlockSongUI.unlockButton.SetActive(false);
        mainUI.listSongController = list;
        // The store's purchase button: an unpaid purchase calls the menu's failure callback.
        var iap = mainUI.removeAdsButton.AddComponent<UnityEngine.Purchasing.IAPButton>();
        iap.productId = "com.music.game.bluesky.taylorswift.remove_ads";
        // A failed purchase calls the menu's remove-ads failure handler.
        iap.onPurchaseFailed.AddListener(mainUI.RemoveAdsFail);
        mainUI.tabAllSongs.text.text = "All songs";
        mainUI.tabFavoriteSongs.text.text = "Favorites";
        // Each tab's active marker gets a "selected" label, so the printout shows which tab is on.
        foreach (var tab in new[] { mainUI.tabAllSongs, mainUI.tabFavoriteSongs }) Label(tab.objActive.transform, "selected");

        // The game world: four lanes, the top and bottom lines (the camera's edges), the tile
        // container, and the tiles as prefabs.
        float[] lanes = { -2.34f, -0.78f, 0.78f, 2.34f };
        // The lanes' first tile places are in the tile container, so a revival puts the lowest
        // untouched tile back there.
        gc.boxsContainer.transform.SetParent(null);
        // The lane markers' holder, built for the defaulBoxPos array, is moved into the tile
        // container, which itself is first detached to the scene root.
        gc.defaulBoxPos[0].parent.SetParent(gc.boxsContainer.transform, false);
        // Each lane's first tile place is at y = 2, z = 1, at that lane's x.
        for (int i = 0; i < 4; i++) gc.defaulBoxPos[i].localPosition = new Vector3(lanes[i], 2, 1);
        gc.topTransform.localPosition = new Vector3(0, 5, 0);
        // The top line is at y = 5 and the bottom line at y = -5.
        gc.bottom1Transform.localPosition = new Vector3(0, -5, 0);
        gc.boxSquarePrefab = Tile("BoxSquare");
        gc.boxSquareLongPrefab = Tile("BoxSquareLong");
        gc.boxSquareBonusPrefab = Tile("BoxSquareBonus");
        var scoreText = Prefab<HoveringText>("BoxNumText");
        gc.boxNumTxtPrefab = scoreText.gameObject;
        gc.touchEffectPrefab = Engine.MakePrefab(new GameObject("TouchEffect")).gameObject;
        gc.touchEffectPrefab.AddComponent<ParticleSystem>();
        // An event at one second into the fail animation calls endBoxSelectedFailAnimation.
        gc.boxSelectedFail.anim.AddClipEvent("BoxSelectedFail", 1f, "endBoxSelectedFailAnimation");
        // The round buttons show one, two or three stars by name.
        foreach (var b in new[] { gc.numStar1, gc.numStar2, gc.numStar3 }) Label(b.transform, b.name == "numStar1" ? "*" : b.name == "numStar2" ? "**" : "***");

        // The song list: its rows come from the prefabs, and its search edits call the controller.
        list.songData = songData;
        list.songPrefab = Prefab<SongUI>("SongRow");
        Label(list.songPrefab.favoriteStar.objActive.transform, "favorite");
        list.textNoticeSongPrefab = Prefab<SongUI>("NoticeRow");
        // The notice row's built children are hidden, leaving only the message label added next.
        foreach (Transform child in list.textNoticeSongPrefab.transform) child.gameObject.SetActive(false);
        Label(list.textNoticeSongPrefab.transform, "Get 2 stars on the song above, or watch ads, to unlock the next songs");
        list.scroller.gameObject.AddComponent<ScrollRect>();
        // The listeners ignore the new value and just call the controller's handlers.
        list.searchInputField.onValueChanged.AddListener(v => list.searchSongValueChange());
        list.toggleSearchSong.onValueChanged.AddListener(v => list.onToggleSearchBySongName());
        list.toggleSearchSinger.onValueChanged.AddListener(v => list.onToggleSearchBySinger());

        // Seven ball prices, one per store slot.
        store.ballsPrice = new[] { 0, 10, 20, 30, 50, 80, 100 };
        var ball = Prefab<BallInfo>("BallStore");
        store.ballStorePrefab = ball.gameObject;
        tutorial.descriptions = new[] { "Tap each tile as it falls", "Hold a long tile to its end", "Never tap an empty lane" };
        tutorial.gameObject.SetActive(false);
        var songDisc = (SongDiscAvatar)singletons[typeof(SongDiscAvatar)];
        // The disc avatar starts with an empty id list.
        songDisc.listId = new string[0];
        var network = (NetworkConnectionStatus)singletons[typeof(NetworkConnectionStatus)];
        network.checkNetworkURL = "https://www.google.com";
        // The connection check is set to a 5 timing value and a count of 3.
        network.checkNetworkTime = 5;
        network.checkNetworkCount = 3;
    }

    static Component NewObject(Type t)
    {
        // Registers the new component but does not fill it. The caller fills it once registration
        // is done.
        var c = new GameObject(t.Name).AddComponent(t);
        singletons[t] = c;
        return c;
    }

    static GameObject Tile(string name)
    {
        var box = Prefab<BoxBase>(name);
        // Each tile starts with an empty dot list.
        box.listDot = new List<GameObject>();
        // Takes the Animator added to the tile while filling, if there is one.
        box.anim = box.GetComponent<Animator>();
        return box.gameObject;
    }
}
