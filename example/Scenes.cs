// The example player's scene builders: each makes only the objects, components, inspector values,
// button listeners and placeholder assets that the game's code looks up, as the Unity scene would.
using System;
using System.Linq;
using IndieStudio.DrawingAndColoring.Logic;
using Puppet2D;
using Ricimi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builders for Menu, Puzzle, Compare, Draw, Gallery and the ad test panel (AdTest).
/// </summary>
public static class Scenes
{
    /// <summary>The Gallery's theme, one asset for every load of the scene, as in Unity.</summary>
    static readonly AudioClip GalleryTheme = new AudioClip("gallery_theme", 120);

    /// <summary>
    /// Builds, for each scene name, the objects, inspector values and persistent button listeners
    /// that the game's scripts look up, and registers those builders with EngineHost so that
    /// loading a scene by name runs its builder. Every builder starts with Common, which sets up
    /// the shared assets and an EventSystem. Puzzle, Compare and Draw share Mode, which varies
    /// cameras, buttons and panels by the mode component type; AdTest builds a Puzzle scene and
    /// adds its panel on top. Popups and list items that the game clones are passed through
    /// EngineHost.Asset, and the fields hold its result, while plain scene objects are left as
    /// built.
    /// </summary>
    public static void Register()
    {
        // The three mode scenes share one builder. The component type passed to Mode is the only
        // difference between them.
        EngineHost.RegisterScene("Menu", Menu);
        EngineHost.RegisterScene("Puzzle", () => Mode(typeof(PuzzleMode)));
        EngineHost.RegisterScene("Compare", () => Mode(typeof(CompareMode)));
        EngineHost.RegisterScene("Draw", () => Mode(typeof(DrawMode)));
        EngineHost.RegisterScene("Gallery", Gallery);
        EngineHost.RegisterScene("AdTest", AdTest);
    }

    static void Common()
    {
        // Ensure has to run before GameAssets.Items, Slots or ItemGroups are read. It returns at
        // once while the doll resource is loaded, so calling it on every scene load repeats no
        // work.
        GameAssets.Ensure();
        Build.Obj("EventSystem", null, typeof(EventSystem));
    }

    static void Menu()
    {
        Common();
        // The "MainCamera" tag is what Camera.main finds, and Player's WorldToScreen and ShowTree
        // read positions through that camera.
        Build.Obj("Camera", null, typeof(Camera)).tag = "MainCamera";
        GameObject music = Build.Obj("BgSoundCtrl", null, typeof(AudioSource), typeof(Music));
        music.GetComponent<Music>().myMusic = new[] { new AudioClip("track_1", 60), new AudioClip("track_2", 45) };

        // All the ad components sit on one object. Only AdSmartManager's ids are filled in here,
        // and FBBanner is its child image.
        GameObject ads = Build.Obj("Ads", null, typeof(AdSmartManager), typeof(AppmediationAdManager), typeof(FBAdviewObject),
            typeof(RevmobAdManager), typeof(InterstitialAds), typeof(RewardVideoAds));
        var manager = ads.GetComponent<AdSmartManager>();
        manager.HeyzapAdsId = "heyzap-id";
        manager.AppmediationSdkKey = "appmediation-key";
        manager.FBBannerPlacement = "banner-placement";
        manager.FBNativePlacement = "native-placement";
        Build.UI("FBBanner", ads.transform, typeof(Image));

        GameObject fb = Build.Obj("FBCanvas", null, typeof(FBCanvas));
        // The native ad panel starts inactive, and FBCanvas reaches it only through popAds.
        GameObject native = Build.UI("FBNativeAds", fb.transform, typeof(FBNativeAds));
        native.SetActive(false);
        fb.GetComponent<FBCanvas>().popAds = native.GetComponent<FBNativeAds>();
        SelfAdsInterstitial(fb.transform);

        // Build.UI always parents to the given transform, so root UI objects like this one are
        // made with Obj and an explicit RectTransform.
        GameObject selfAds = Build.Obj("SelfAds", null, typeof(RectTransform), typeof(Button), typeof(SelfAds));
        Build.UI("starAds", Build.UI("Icon", selfAds.transform, typeof(Image)).transform, typeof(Image));

        Transform canvas = Build.Obj("Canvas", null, typeof(RectTransform)).transform;
        GameObject modes = Build.UI("PanelMode", canvas, typeof(PopupSelectMode));
        // Baby and Normal differ only in the index passed to OnModeClick: 0 and 1.
        Build.Button("BtnBaby", modes.transform, modes.GetComponent<PopupSelectMode>(), "OnModeClick", 0);
        Build.Button("BtnNormal", modes.transform, modes.GetComponent<PopupSelectMode>(), "OnModeClick", 1);
        // One go-to-scene popup prefab is shared by all four scene buttons. Each button's
        // controller carries its own scene name and title.
        GameObject goPopup = GoToScenePopup();
        foreach (var (button, scene, title) in new[] { ("BtnPuzzle", "Puzzle", "Puzzle"), ("BtnCompare", "Compare", "VS"), ("BtnDraw", "Draw", "Draw"), ("BtnGallery", "Gallery", "Gallery") })
        {
            GameObject go = Build.UI(button, canvas, typeof(GoToScenesController), typeof(ButtonUtils));
            var controller = go.GetComponent<GoToScenesController>();
            controller.prefabPopup = goPopup;
            controller.name = scene;
            controller.title = title;
            Build.Add<Image>(go);
            // Image and Button are added after the controller. The click's only listener is
            // OpenPopupScenes.
            Build.Add<Button>(go).onClick.AddPersistentListener(controller, "OpenPopupScenes");
        }
        foreach (string name in new[] { "music", "sound" })
        {
            Toggle toggle = Build.UI(name, canvas, typeof(Toggle), typeof(SoundButton)).GetComponent<Toggle>();
            // Both toggles start on, and each SoundButton is pointed at the Toggle on its own
            // object.
            toggle.isOn = true;
            toggle.GetComponent<SoundButton>().button = toggle;
        }
        OpenerButton("BtnGiftBox", canvas, GiftBoxPopup());
        OpenerButton("BtnParents", canvas, ParentalPopup());
    }

    static void OpenerButton(string name, Transform parent, GameObject popup)
    {
        // With no target, Build.Button adds no listener, so the opener's OpenPopup added below is
        // the only one.
        GameObject go = Build.Button(name, parent).gameObject;
        PopupOpener opener = Build.Add<PopupOpener>(go);
        opener.popupPrefab = popup;
        go.GetComponent<Button>().onClick.AddPersistentListener(opener, "OpenPopup");
    }

    /// <summary>
    /// A popup prefab with the kit's Popup and a "Close" button that closes it.
    /// </summary>
    static GameObject PopupPrefab(string name, string text)
    {
        // The Close button's listener calls Close on this popup's own Popup component.
        GameObject popup = Build.Obj(name, null, typeof(RectTransform), typeof(Image), typeof(Popup));
        Build.Text("Text", popup.transform, text);
        Build.Button("Close", popup.transform, popup.GetComponent<Popup>(), "Close");
        return popup;
    }

    static GameObject GoToScenePopup()
    {
        GameObject popup = PopupPrefab("PopupGoToScene", "");
        var go = Build.Add<GoToScenesPopup>(popup);
        go.heading = Build.Text("Heading", popup.transform, "");
        go.title = Build.Text("Title", popup.transform, "");
        // Each LoadingScreen call makes a new hidden loading asset, so this popup and the
        // Gallery's save items get separate ones.
        Build.Add<MenuScenesLoader>(popup).loader = LoadingScreen();
        Build.Button("BtnYes", popup.transform, go, "GoToScenes");
        return EngineHost.Asset(popup);
    }

    static GameObject LoadingScreen()
    {
        GameObject loading = Build.Obj("LoadingScreen", null, typeof(RectTransform), typeof(SceneLoader));
        loading.GetComponent<SceneLoader>().loadingText = Build.Text("Text", loading.transform, "Loading...");
        // The loading screen stays inactive until SceneLoader uses it, with "Loading..." already
        // in its text.
        loading.SetActive(false);
        return EngineHost.Asset(loading);
    }

    static GameObject GiftBoxPopup()
    {
        GameObject popup = Build.Obj("PopupGiftBox", null, typeof(RectTransform), typeof(Popup));
        GameObject box = Build.UI("GiftBox", popup.transform, typeof(Image), typeof(Button), typeof(AudioSource), typeof(GiftBox));
        box.GetComponent<AudioSource>().clip = new AudioClip("gift_box", 1);
        Build.UI("Image", box.transform, typeof(Image));
        // CloseGift gets no listener here, unlike the popups built with PopupPrefab.
        Build.Button("CloseGift", box.transform);
        return EngineHost.Asset(popup);
    }

    static GameObject ParentalPopup()
    {
        GameObject popup = PopupPrefab("PopupParental", "Ask your parents");
        var gate = Build.Add<Parental>(popup);
        // The gate's PopupOpener holds a second popup prefab, the parents' area.
        Build.Add<PopupOpener>(popup).popupPrefab = EngineHost.Asset(PopupPrefab("PopupParentsArea", "Parents' area"));
        // Finds the button PopupPrefab made by its name, so the name "Close" has to stay the same
        // in both places.
        gate.btnClose = popup.transform.Find("Close").GetComponent<Button>();
        gate.listText = Enumerable.Range(0, 3).Select(i => Build.Text("Word" + i, popup.transform, "")).ToArray();
        gate.listInput = Enumerable.Range(0, 3).Select(i => Build.Text("Input" + i, popup.transform, "")).ToArray();
        // Enumerable.Range(1, 9) yields 1 to 9, so the nine digit buttons are labelled "1" to "9"
        // by their child Text.
        gate.listBtn = Enumerable.Range(1, 9).Select(i =>
        {
            Button digit = Build.Button("Digit" + i, popup.transform);
            Build.Text("Text", digit.transform, "" + i);
            return digit;
        }).ToArray();
        return EngineHost.Asset(popup);
    }

    static void SelfAdsInterstitial(Transform parent)
    {
        GameObject go = Build.UI("SelfAdsInterstitial", parent, typeof(SelfAdsInterstitial));
        var ad = go.GetComponent<SelfAdsInterstitial>();
        GameObject content = Build.UI("Content", go.transform, typeof(Image));
        ad.icon = Build.UI("Icon", content.transform, typeof(Image)).GetComponent<Image>();
        ad.topBanner = Build.UI("TopBanner", content.transform, typeof(Image)).GetComponent<Image>();
        ad.title = Build.Text("Title", content.transform, "");
        ad.description = Build.Text("Description", content.transform, "");
        ad.buttonPlay = Build.Button("ButtonPlay", content.transform, ad, "PlayClick");
        // Close hides only the Content child, not SelfAdsInterstitial itself. Content starts
        // hidden, so the ad shows only once something activates it.
        Build.Button("Close", content.transform, content, "SetActive", false);
        content.SetActive(false);
    }

    /// <summary>
    /// A mode scene: the "Camera" with the mode component, the item groups, the canvas and its popups.
    /// </summary>
    static Game Mode(Type modeType)
    {
        Common();
        bool draw = modeType == typeof(DrawMode);
        // The mode component shares the camera object with ModeHelper, the zoom scripts and an
        // AudioSource. DrawParts relies on this to reach PinchZoom through the helper.
        GameObject cameraObject = Build.Obj("Camera", null, typeof(Camera), modeType, typeof(ModeHelper), typeof(AudioSource), typeof(DollCameraZoom), typeof(PinchZoom));
        cameraObject.tag = "MainCamera";
        var mode = (Game)cameraObject.GetComponent(modeType);
        var helper = cameraObject.GetComponent<ModeHelper>();
        Camera camera = cameraObject.GetComponent<Camera>();
        // The z of -10 keeps the camera in front of sprites at z 0. x and y stay at 0, which
        // WorldToScreen uses as the screen centre.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.GetComponent<DollCameraZoom>().targetCamera = camera;
        cameraObject.GetComponent<PinchZoom>().mCamera = camera;

        GameObject thumb = Build.Obj("ThumbCamera", null, typeof(Camera), typeof(ScreenRecorder));
        // The thumbnail camera renders into its own 300 by 300 texture with a 24-bit depth buffer,
        // and ScreenRecorder is pointed at that camera.
        thumb.GetComponent<Camera>().targetTexture = new RenderTexture(300, 300, 24);
        thumb.GetComponent<ScreenRecorder>().cam = thumb.GetComponent<Camera>();

        Transform positions = Build.Obj("RandomPositions", null).transform;
        helper.listRandomPosition = Enumerable.Range(0, 10)
            .Select(i => Build.Obj("P" + i, positions).transform).ToArray();
        // Two columns of five: x is -5 for i below 5 and 5 otherwise, and y is 3 - 1.5 × (i % 5).
        // For example, i = 7 gives (5, 0).
        for (int i = 0; i < 10; i++)
        {
            helper.listRandomPosition[i].position = new Vector3(i < 5 ? -5 : 5, 3 - 1.5f * (i % 5));
        }
        // Each load makes new group objects in the scene, but their items are the prefabs Ensure
        // made once.
        EquippableItemGroup[] groups = GameAssets.ItemGroups();
        // Slots are built from the groups in order with duplicates dropped, so Slots[0] is "hair".
        // Only Compare forbids leaving it empty.
        Slot[] cantBeEmpty = modeType == typeof(CompareMode) ? new[] { GameAssets.Slots[0] } : new Slot[0];
        // These fields are set by reflection because the mode types are handled through a Type.
        // GetField returns null for a missing public field, so every mode type needs these three,
        // while the sprite fields below use ?. and are skipped where absent.
        modeType.GetField("itemGroups").SetValue(mode, groups);
        modeType.GetField("itemsEquippedByDefault").SetValue(mode, new EquippableItem[0]);
        modeType.GetField("slotsThatCantBeEmpty").SetValue(mode, cantBeEmpty);
        foreach (string sprite in new[] { "btn_item", "btn_item_equipped", "btn_item_group", "btn_item_group_selected" })
        {
            modeType.GetField(sprite)?.SetValue(mode, Build.Sprite(sprite));
        }

        Transform canvas = Build.Obj("Canvas", null, typeof(RectTransform)).transform;
        GameObject status = Build.UI("StatusPanel", canvas, typeof(Image));
        Build.Add<AutoText>(Build.Text("StatusText", status.transform, "").gameObject);
        // The status panel and its AutoText start hidden.
        status.SetActive(false);
        helper.textMode = Build.Text("TextMode", canvas, "");
        helper.textLevel = Build.Text("TextLevel", canvas, "");
        // In VS the help button shows the model doll again (and shrinks it back).
        helper.helpButton = Build.Button("BtnHelp", canvas, modeType == typeof(CompareMode) ? mode : null,
            "ButtonMiniDollClick").gameObject;

        GameObject dolls = Build.UI("PanelDollSelection", canvas, typeof(PopupOpener));
        dolls.GetComponent<PopupOpener>().popupPrefab = EngineHost.Asset(PopupPrefab("PopupDollSelection", "Choose your doll!"));
        for (int n = 1; n <= 3; n++)
        {
            Button button = Build.Button("ButtonDoll" + n, dolls.transform);
            button.onClick.AddPersistentListener(mode, "DollSelectClick", button);
            Build.Add<Animator>(button.gameObject);
            Build.UI("Frame", button.transform, typeof(Image));
            // n = 1 to 3 places the doll buttons at x 0, 200 and 400. Each button passes itself to
            // DollSelectClick.
            button.transform.localPosition = new Vector3(-200 + 200 * n, 0);
        }

        Build.Popup("PopupNotify", canvas, "");
        GameObject exit = Build.Popup("PopupExit", canvas, "Do you want to exit?");
        Build.Button("ButtonExit", exit.transform);
        Build.Add<PopupEffect>(exit);
        GameObject update = Build.UI("PopupUpdate", canvas, typeof(Image));
        Build.Button("BtnUpdate", update.transform);
        Build.Text("Text", update.transform, "A new version is available!");
        update.SetActive(false);
        GameObject screenshot = Build.Popup("PopupScreenshot", canvas, "");
        Build.Button("ShareButton", screenshot.transform);

        GameObject top = Build.UI("TopButtons", canvas, typeof(Animator), typeof(PopupOpener));
        // Compare's TopButtons opener gets a win popup with PopupWinCompare; the other modes get
        // one with PopupWin.
        top.GetComponent<PopupOpener>().popupPrefab = WinPopup(modeType == typeof(CompareMode) ? typeof(PopupWinCompare) : typeof(PopupWin));
        Transform actions = Build.UI("BtnActions", top.transform).transform;
        // In Draw, the screenshot and reset buttons sit under BtnActions, elsewhere directly under
        // TopButtons, which changes the paths used to click them.
        Transform shots = draw ? actions : top.transform;
        Build.Button("BtnMakeScreenshotToGallery", shots);
        Build.Button("BtnReset", shots);
        Build.Button("BtnGiveRating", top.transform);
        Build.Button("BtnMoreGames", top.transform);
        Build.Button("BtnHome", top.transform, mode, "LoadScenes", "Menu");
        Build.Button("Save", actions, mode, "SaveMyGame");
        // Draw gets no Next button.
        if (!draw)
        {
            Build.Add<Animator>(Build.Button("Next", actions, mode, "ButtonNextClick").gameObject);
        }
        Build.UI("AdsPanel", canvas, typeof(AdPanelControl));

        if (modeType == typeof(CompareMode))
        {
            CompareParts((CompareMode)mode, canvas);
        }
        if (draw)
        {
            DrawParts(helper, canvas);
        }
        return mode;
    }

    static GameObject WinPopup(Type winType)
    {
        GameObject popup = PopupPrefab("PopupWin", "You win!");
        popup.AddComponent(winType);
        AudioSource sound = Build.Add<AudioSource>(popup);
        sound.clip = new AudioClip("win", 2);
        sound.playOnAwake = true;
        // Both win types need a public textLevel field, or GetField returns null and SetValue
        // throws.
        winType.GetField("textLevel").SetValue(popup.GetComponent(winType), Build.Text("TextLevel", popup.transform, ""));
        Button next = Build.Button("Continue", popup.transform, popup.GetComponent(winType), "OnContinueClick");
        // Continue gets two listeners, OnContinueClick on the win component and Close on the
        // popup.
        next.onClick.AddPersistentListener(popup.GetComponent<Popup>(), "Close");
        return EngineHost.Asset(popup);
    }

    /// <summary>
    /// The item groups and items panels with two template buttons each.
    /// </summary>
    static void CompareParts(CompareMode mode, Transform canvas)
    {
        // Two scroll lists built the same way: groups call OnItemGroupBtnPressed and items call
        // OnItemBtnPressed.
        foreach (var (scroll, panel, button, method) in new[] { ("ScrollRectItemGroups", "PanelItemGroups", "BtnItemGroup", "OnItemGroupBtnPressed"), ("ScrollRectItems", "PanelItems", "BtnItem", "OnItemBtnPressed") })
        {
            GameObject rect = Build.UI(scroll, canvas, typeof(ScrollRect), typeof(MovingTest), typeof(ScrollToSelected));
            GameObject content = Build.UI(panel, rect.transform);
            rect.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            for (int i = 0; i < 2; i++)
            {
                Button b = Build.Button(button + i, content.transform);
                // Each template button passes its own GameObject to the handler and sits 110 below
                // the previous one, at y 0 and -110.
                b.onClick.AddPersistentListener(mode, method, b.gameObject);
                b.transform.localPosition = new Vector3(0, -110 * i);
                Build.UI("Icon", b.transform, typeof(Image));
                // Only item buttons get a Lock image, and it starts hidden.
                if (button == "BtnItem")
                {
                    Build.UI("Lock", b.transform, typeof(Image)).SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The colouring kit's cameras, shapes container, drawing sprite and side panels.
    /// </summary>
    static void DrawParts(ModeHelper helper, Transform canvas)
    {
        GameObject middle = Build.Obj("MiddleCamera", null, typeof(Camera));
        middle.transform.position = new Vector3(0, 0, -10);
        // Replaces the camera that Mode gave PinchZoom, so in Draw pinches zoom MiddleCamera
        // rather than the main camera.
        helper.GetComponent<PinchZoom>().mCamera = middle.GetComponent<Camera>();
        Build.Obj("GameManager", null, typeof(GameManager)).GetComponent<GameManager>().drawCamera = middle.GetComponent<Camera>();
        Build.Obj("Drawing", Build.Obj("DrawCanvas", null).transform, typeof(SpriteRenderer), typeof(SpriteFullSize));
        GameObject shapes = Build.Obj("ShapesCanvas", null);
        // A single Shape under Shapes under ShapesCanvas, and the helper holds ShapesCanvas as
        // drawShapes.
        Build.Obj("Shape", Build.Obj("Shapes", shapes.transform).transform);
        helper.drawShapes = shapes;
        Transform ui = Build.Obj("UICanvas", null, typeof(RectTransform)).transform;
        Build.Button("BtnClean", ui, helper, "CleanCurrentShapeScreen");
        helper.leftPanel = Build.UI("LeftPanel", ui).GetComponent<RectTransform>();
        helper.rightPanel = Build.UI("RightPanel", ui).GetComponent<RectTransform>();
    }

    static void Gallery()
    {
        Common();
        GameObject cameraObject = Build.Obj("Camera", null, typeof(Camera), typeof(TouchScreen), typeof(Gallery));
        cameraObject.tag = "MainCamera";
        var gallery = cameraObject.GetComponent<Gallery>();
        GameObject player = Build.Obj("MusicPlayer", null, typeof(PersistentMusicPlayer));
        // GalleryTheme is static, so every Gallery load gives its music player the same clip
        // object.
        player.GetComponent<AudioSource>().clip = GalleryTheme;

        Transform canvas = Build.Obj("Canvas", null, typeof(RectTransform)).transform;
        Build.Popup("PopupNotify", canvas, "");
        GameObject exit = Build.Popup("PopupExit", canvas, "Do you want to exit?");
        Build.Button("ButtonExit", exit.transform);
        Transform top = Build.UI("TopButtons", canvas).transform;
        Build.Button("BtnGiveRating", top);
        Build.Button("BtnMoreGames", top);
        Build.UI("BtnActions", top);
        Build.Button("BtnHome", top, gallery, "LoadScenes", "Menu");
        gallery.listContainer = Build.UI("List", canvas).transform;

        // A root prefab with RectTransform added explicitly. Clicking it calls OnItemClick, and
        // its Delete child calls Delete.
        GameObject item = Build.Obj("SaveItem", null, typeof(RectTransform), typeof(Image), typeof(Button), typeof(SaveItem), typeof(MenuScenesLoader));
        var saveItem = item.GetComponent<SaveItem>();
        saveItem.nameText = Build.Text("Name", item.transform, "");
        saveItem.image = Build.UI("Thumb", item.transform, typeof(Image)).GetComponent<Image>();
        item.GetComponent<Button>().onClick.AddPersistentListener(saveItem, "OnItemClick");
        Build.Button("Delete", item.transform, saveItem, "Delete");
        item.GetComponent<MenuScenesLoader>().loader = LoadingScreen();
        // The field holds the SaveItem component of the object EngineHost.Asset returns.
        gallery.listItemPrefab = EngineHost.Asset(item).GetComponent<SaveItem>();
    }

    /// <summary>
    /// The ad test panel over a Puzzle scene holding a doll and an item.
    /// </summary>
    static void AdTest()
    {
        // The full Puzzle scene is built first, so the panel is added over its camera, canvas and
        // popups.
        Mode(typeof(PuzzleMode));
        GameObject doll = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Dolls/doll_1"));
        // Items[1][0] is the first item of the Tops group, cloned as a child of the cloned doll_1.
        UnityEngine.Object.Instantiate(GameAssets.Items[1][0], doll.transform);
        GameObject panel = Build.Obj("AdWorking", null, typeof(RectTransform), typeof(AdWorkingController));
        var controller = panel.GetComponent<AdWorkingController>();
        controller.theTile = Build.Text("Title", panel.transform, "");
        GameObject control = Build.UI("Control", panel.transform);
        for (int i = 1; i <= 8; i++)
        {
            Button button = Build.Button("Btn" + i, control.transform);
            // Each of the eight buttons passes its own numbered label Text to Interstitial. The
            // Control panel that holds them starts hidden.
            button.onClick.AddPersistentListener(controller, "Interstitial", Build.Text("Text", button.transform, "" + i));
        }
        control.SetActive(false);
    }
}
