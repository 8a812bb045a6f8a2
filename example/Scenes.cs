// The scenes and assets that a Unity project keeps as scene and prefab files, built in code: the
// prefabs, two themes of blank placeholder sprites, the listing rows, and the scenes Menu (0),
// Play (1) and Editor (2) with the objects that the scripts look up.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    // Each sprite is drawn by the first character of its name; in TileTheme's field order.
    private const string SpriteSymbols = ".#EbB|'-_scCxX%O*0oPM";

    private static GameObject LevelListingPrefab;
    private static GameObject TileListingPrefab;
    private static GameObject[] EditListingPrefabs;

    public static void MakeAssets()
    {
        // The prefabs and listing templates are made while this flag is set; it is cleared before
        // any scene is registered.
        Engine.MakingAssets = true;
        StaticHolder.TilePrefab = Prefab<Tile>("Tile");
        StaticHolder.EndPrefab = Prefab<End>("End");
        StaticHolder.ButtonPrefab = Prefab<Button_Tile>("Button_Tile");
        StaticHolder.DoorPrefab = Prefab<Door>("Door");
        StaticHolder.SignPrefab = Prefab<Sign>("Sign");
        StaticHolder.CheckpointPrefab = Prefab<Checkpoint>("Checkpoint");
        StaticHolder.ExclusionPrefab = Prefab<Exclusion>("Exclusion");
        StaticHolder.PlayerPrefab = Prefab<Player>("Player");
        StaticHolder.BreakablePrefab = Prefab<Breakable>("Breakable");
        StaticHolder.BoulderPrefab = Prefab<Boulder>("Boulder");
        StaticHolder.GemPrefab = Prefab<Gem>("Gem");
        StaticHolder.EnemyPrefab = Prefab<Enemy>("Enemy");
        StaticHolder.ZeroGravityBoulderPrefab = Prefab<ZeroGravityBoulder>("ZeroGravityBoulder");
        StaticHolder.CompanionBoulderPrefab = Prefab<CompanionBoulder>("CompanionBoulder");
        // The two themes differ only in the theme index written into each sprite's name.
        StaticHolder.Themes = new TileTheme[] { Theme(0), Theme(1) };

        LevelListingPrefab = UI("LevelListing", null);
        // The name label is a child object, and the listing's NameText points at it.
        LevelListingPrefab.AddComponent<LevelListing>().NameText = Label("Name", LevelListingPrefab.transform, "");
        TileListingPrefab = UI("TileListing", null);
        // The tile image sits on the listing's root object itself.
        TileListingPrefab.AddComponent<TileListing>().TileImage = TileListingPrefab.AddComponent<Image>();
        // BuildEditor reads this array by position, so its order must stay NoTile, TileInfo,
        // String, Integer, Direction, Boolean.
        EditListingPrefabs = new GameObject[] {
            EditListingPrefab("NoTile", EditListingInfo.EditListingType.NoTile),
            EditListingPrefab("TileInfo", EditListingInfo.EditListingType.First),
            EditListingPrefab("StringListing", EditListingInfo.EditListingType.String),
            EditListingPrefab("IntegerListing", EditListingInfo.EditListingType.Integer),
            EditListingPrefab("DirectionListing", EditListingInfo.EditListingType.Direction),
            EditListingPrefab("BooleanListing", EditListingInfo.EditListingType.Boolean)
        };
        Engine.MakingAssets = false;

        Engine.AddScene("Menu", BuildMenu);
        // Play builds the game layout with game logic on. Editor reuses the same builder with it
        // off.
        Engine.AddScene("Play", () => BuildGame(true));
        Engine.AddScene("Editor", BuildEditor);
    }

    private static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject g = new GameObject(name);
        // Every prefab carries a SpriteRenderer, which is what Program.Show draws from.
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<T>();
        return g;
    }

    private static TileTheme Theme(int index)
    {
        TileTheme theme = ScriptableObject.CreateInstance<TileTheme>();
        theme.name = "Theme " + index;
        // The i-th public field gets SpriteSymbols[i], so TileTheme must have no more public
        // fields than the string has symbols.
        FieldInfo[] sprites = typeof(TileTheme).GetFields();
        for (int i = 0; i < sprites.Length; i++)
        {
            // A name is its symbol, a space, the field name and the theme index. Program.Show
            // draws it by that first symbol.
            sprites[i].SetValue(theme, new Sprite(SpriteSymbols[i] + " " + sprites[i].Name + ", theme " + index));
        }
        return theme;
    }

    private static GameObject EditListingPrefab(string name, EditListingInfo.EditListingType type)
    {
        GameObject g = UI(name, null);
        EditListing listing = g.AddComponent<EditListing>();
        listing.Type = type;
        listing.NameText = Label("Name", g.transform, "");
        listing.DefaultButtonColor = new Color32(255, 255, 255, 255);
        listing.HighlightButtonColor = new Color32(255, 200, 23, 255);
        // String and Integer listings edit their value in an InputField on the root, and Boolean
        // listings use a Toggle.
        if (type == EditListingInfo.EditListingType.String || type == EditListingInfo.EditListingType.Integer)
        {
            listing.ValueInput = g.AddComponent<InputField>();
        }
        else if (type == EditListingInfo.EditListingType.Boolean)
        {
            listing.ValueToggle = g.AddComponent<Toggle>();
        }
        else if (type == EditListingInfo.EditListingType.Direction)
        {
            string[] directions = { "Up", "Right", "Down", "Left" };
            listing.Buttons = new Button[directions.Length];
            // The four buttons are children in Up, Right, Down, Left order. Each gets an Image as
            // its image, so Buttons[0] is Up.
            for (int i = 0; i < directions.Length; i++)
            {
                GameObject b = UI(directions[i], g.transform);
                listing.Buttons[i] = b.AddComponent<Button>();
                listing.Buttons[i].image = b.AddComponent<Image>();
            }
        }
        // Only value listings get a Restriction label; the First and NoTile listings have none.
        if (type != EditListingInfo.EditListingType.First && type != EditListingInfo.EditListingType.NoTile)
        {
            listing.RestrictionText = Label("Restriction", g.transform, "");
        }
        return g;
    }

    private static GameObject UI(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        // A null parent makes a root object; false keeps the local placement instead of the world
        // position.
        g.transform.SetParent(parent, false);
        ((RectTransform)g.transform).sizeDelta = new Vector2(300, 40);
        // Passing false builds a menu that starts hidden, as with PauseMenu and WinMenu.
        g.SetActive(active);
        return g;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        Text label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A lister whose ListingParent holds a placeholder first child, as Lister.Clear expects.
    /// </summary>
    private static T Lister<T>(string name, Transform parent) where T : Lister
    {
        GameObject g = UI(name, parent);
        T lister = g.AddComponent<T>();
        // The lister's Content child is where listings go. Its Top child is the placeholder that
        // Lister.Clear expects first.
        lister.ListingParent = (RectTransform)UI("Content", g.transform).transform;
        UI("Top", lister.ListingParent);
        return lister;
    }

    private static LevelLister LevelLister(string name, Transform parent, string folder)
    {
        LevelLister lister = Lister<LevelLister>(name, parent);
        // EditLister and SaveLister both list the EditorLevels folder; CampaignLister lists
        // Campaign.
        lister.Folder = folder;
        lister.ListingPrefab = LevelListingPrefab;
        return lister;
    }

    private static void MainCamera(bool follow)
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        // At z -10 the camera stands in front of the level sprites.
        camera.transform.position = new Vector3(0, 0, -10);
        if (follow) camera.AddComponent<Follow>().Z = false;
    }

    private static void BuildMenu()
    {
        MainCamera(false);
        Transform canvas = UI("Canvas", null).transform;
        GameObject baseMenu = UI("BaseMenu", canvas);
        string[] buttons = { "Edit levels", "Campaign", "New level", "Developer site", "Level folder", "Download levels", "Quit" };
        foreach (string button in buttons)
        {
            // The buttons are named by their labels. PlatformDependent below and the host's send
            // command both find them by these exact names.
            UI(button, baseMenu.transform).AddComponent<Button>();
        }
        MenuMaster master = new GameObject("MenuMaster").AddComponent<MenuMaster>();
        master.BaseMenu = baseMenu;
        master.EditMenu = UI("EditMenu", canvas);
        master.EditLister = LevelLister("EditLister", master.EditMenu.transform, "EditorLevels");
        master.CampaignMenu = UI("CampaignMenu", canvas);
        master.CampaignLister = LevelLister("CampaignLister", master.CampaignMenu.transform, "Campaign");
        // GameObject.Find only works because the buttons were created in the loop above.
        new GameObject("PlatformDependent").AddComponent<PlatformDependent>().Depencies = new GameObjectPlatformDepency[] {
            new GameObjectPlatformDepency { gameObject = GameObject.Find("Level folder"), WebGL = false, Default = false },
            new GameObjectPlatformDepency { gameObject = GameObject.Find("Download levels"), Windows = false, Default = false },
            new GameObjectPlatformDepency { gameObject = GameObject.Find("Quit"), WebGL = false }
        };
        Text version = Label("VersionText", canvas, "");
        // VersionText is attached to the label's own object and pointed at that label.
        version.gameObject.AddComponent<VersionText>().versiontext = version;
        new GameObject("EasterEggLevels").AddComponent<EasterEggLevels>();
    }

    private static GameMaster BuildGame(bool gameLogic)
    {
        MainCamera(true);
        Transform canvas = UI("Canvas", null).transform;
        GameMaster master = new GameObject("GameMaster").AddComponent<GameMaster>();
        master.DoGameLogic = gameLogic;
        master.PlayUI = UI("PlayUI", canvas);
        master.PauseMenu = UI("PauseMenu", canvas, false);
        Label("PauseText", master.PauseMenu.transform, "Paused");
        master.WinMenu = UI("WinMenu", canvas, false);
        Label("WinText", master.WinMenu.transform, "Level complete!");
        GameObject popup = UI("Popup", canvas);
        master.popup = popup.AddComponent<TextPopup>();
        master.popup.BackGround = popup.AddComponent<Image>();
        master.popup.textComponent = Label("PopupText", popup.transform, "");
        // Background and text start disabled, so Show lists Popup with no text or colour until it
        // is shown.
        master.popup.BackGround.enabled = master.popup.textComponent.enabled = false;
        return master;
    }

    private static void BuildEditor()
    {
        // The editor starts from the Play layout with game logic off and then adds its own canvas.
        BuildGame(false);
        Transform canvas = UI("EditorCanvas", null).transform;
        Editor editor = new GameObject("Editor").AddComponent<Editor>();
        editor.EditorCamPoint = new GameObject("EditorCamPoint").transform;
        editor.FileMenu = UI("FileMenu", canvas);
        editor.EditMenu = UI("EditMenu", canvas);
        editor.SaveMenu = UI("SaveMenu", canvas);
        editor.LevelSettingsMenu = UI("LevelSettingsMenu", canvas);
        editor.SaveNameField = UI("SaveNameField", editor.SaveMenu.transform).AddComponent<InputField>();
        editor.SaveNameField.gameObject.AddComponent<LevelNameValidator>().NameFields = new InputField[] { editor.SaveNameField };
        editor.SaveLister = LevelLister("SaveLister", editor.SaveMenu.transform, "EditorLevels");
        TileLister place = Lister<TileLister>("PlaceLister", editor.EditMenu.transform);
        place.ListingPrefab = TileListingPrefab;
        // Fifteen entries cover the ids 0 to 14 in StaticHolder's type list, one listing per tile
        // type.
        place.TileStringsToList = new string[15];
        for (int i = 0; i < place.TileStringsToList.Length; i++)
        {
            place.TileStringsToList[i] = StaticHolder.IntToTileType(i);
        }
        editor.PlaceLister = place;
        EditLister edit = Lister<EditLister>("EditLister", editor.EditMenu.transform);
        // Each prefab is taken by its position in EditListingPrefabs.
        edit.NoTilePrefab = EditListingPrefabs[0];
        edit.TileInfoPrefab = EditListingPrefabs[1];
        edit.StringPrefab = EditListingPrefabs[2];
        edit.IntegerPrefab = EditListingPrefabs[3];
        edit.DirectionPrefab = EditListingPrefabs[4];
        edit.BooleanPrefab = EditListingPrefabs[5];
        editor.EditLister = edit;
        // The EventSystem's Awake makes it EventSystem.current.
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }
}
