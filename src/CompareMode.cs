/*
 * Runs a match-the-outfit dress-up mode: a target doll (tempDoll) gets random items, and the
 * player dresses a second doll (doll) until IsCorrectAllCompareGame reports the two match. OnAwake
 * builds the UI references, sounds and item-group buttons. Start then either restores a save or
 * opens doll selection. Picking a doll goes through StartGameWithDoll into LetStartGameWithDoll,
 * which creates the player doll, equips defaults, resets mode data and builds the target with
 * EquipForTempDoll. MiniTempDoll and MaxiTempDoll swap which doll the player sees by shrinking or
 * enlarging the target, tracked by isDollMini and dollZoomCount. Item taps, locked items,
 * screenshots and saves all act on the shared doll, tempDoll, gameLevel and itemClickFlag fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Ricimi;
using IndieStudio.DrawingAndColoring.Logic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The Camera requirement backs GetComponent&lt;Camera&gt;() in GetFrontmostSpriteAtTapPos.
/// </summary>
[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(TouchScreen))]
public class CompareMode : Game
{
    //https://answers.unity.com/questions/1033323/mathfclamp-doesnt-work-with-vector3.html

    private const string STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

    // Settings/customizations
    public string screenshotsAlbumName = "Dress Up";

    [AutoLink]
    private TouchScreen touchScreen;

    // Dolls
    private GameObject canvas;
    private GameObject panelDollSelection;

    // Item groups
    private Doll doll;
    /// <summary>
    /// The index of a group in this array is the group index used everywhere else: in
    /// btnItemGroups, in the Resources icon folder name and in the unlock keys
    /// "Unlocked_&lt;group&gt;__&lt;item&gt;".
    /// </summary>
    public EquippableItemGroup[] itemGroups;
    private GameObject panelItemGroups;
    /// <summary>
    /// btnItemGroup0 and btnItemGroup1 are both templates and rulers: the difference of their local
    /// positions is the spacing step for every cloned group button and for the panel size.
    /// </summary>
    private GameObject btnItemGroup0; // hair group button
    private GameObject btnItemGroup1; // top group button
    private GameObject scrollRectItemGroups;
    /// <summary>
    /// Runs parallel to itemGroups, so btnItemGroups[i] is the button for itemGroups[i].
    /// </summary>
    private GameObject[] btnItemGroups;
    /// <summary>
    /// Stays -1 until the first SelectItemGroup call.
    /// </summary>
    private int selectedItemGroupIndex = -1;

    // Items
    private GameObject panelItems;
    /// <summary>
    /// Like the group templates, these two item buttons set the spacing for every cloned item
    /// button.
    /// </summary>
    private GameObject btnItem0;
    private GameObject btnItem1;
    private GameObject scrollRectItems;
    public Sprite btn_item;
    public Sprite btn_item_equipped;
    public Sprite btn_item_group;
    public Sprite btn_item_group_selected;
    /// <summary>
    /// Never null: it starts empty, and SelectItemGroup swaps a null items array for an empty one.
    /// </summary>
    private EquippableItem[] itemsInSelectedGroup = new EquippableItem[0];
    /// <summary>
    /// A pool of item buttons that only grows. Index i shows item i of the selected group, and
    /// buttons beyond the group's length are deactivated.
    /// </summary>
    private List<GameObject> btnItems = new List<GameObject>();

    /// <summary>
    /// Equipped on both dolls at the start of every level.
    /// </summary>
    [CanBeEmpty]
    public EquippableItem[] itemsEquippedByDefault;
    /// <summary>
    /// Items needing any of these slots can't be removed by a tap, and they sparkle in place
    /// instead of flying to the tap point.
    /// </summary>
    [CanBeEmpty]
    public Slot[] slotsThatCantBeEmpty;

    // Audio and resources
    AudioClip audioMakeScreenshot;
    AudioClip audioItemEquipped;
    AudioClip startDollSound;
    AudioClip audioFail;

    private EquippableItem displayedItemToUnequip;
    private Image imgItemToUnequip;

    private GameObject popupUpdate;
    private GameObject topButtons;
    private GameObject popupScreenshot;
    private GameObject popupExit;

    private GameObject starParticle;
    public bool humanSoundEffect = true;
    GameObject adsPanel;

    /// <summary>
    /// Static so the static ShowNotify can reach it. It is assigned in SetUpFirstLaunch, which must
    /// run before ShowNotify.
    /// </summary>
    private static GameObject popupNotify;
    /// <summary>
    /// Every AudioClip under Sound/CuteGirl, picked from at random by PlayRandomEffectSound.
    /// </summary>
    Object[] soundEffectList;

    // CompareMode

    Doll tempDoll;
    /// <summary>
    /// One random item per group from RandomAll. Only the first gameLevel + 2 of them are put on
    /// the target doll.
    /// </summary>
    EquippableItem[] itemsEquippedTempDoll;
    /// <summary>
    /// Feeds lengthSpec = gameLevel + 2 in EquipForTempDoll. At 50 the target may wear up to 52
    /// random items, so it gets one item from every group unless there are more than 52 groups.
    /// </summary>
    private int gameLevel = 50; // init first level!

    /// <summary>
    /// Holds StatusText, whose AutoText shows the mode hint. Hiding it is part of the Next-button
    /// flow.
    /// </summary>
    private GameObject statusPanel;

    /// <summary>
    /// Supplies the help button, the mode label, the level label and the isBFF flag. It is fetched
    /// first in SetUpFirstLaunch, because SetupDollButtons reads isBFF.
    /// </summary>
    private ModeHelper modeHelper;

    /// <summary>
    /// The doll prefab kept so that BtnGoToNextLevel and BtnRefeshGame can rebuild both dolls
    /// without going back to selection.
    /// </summary>
    private Object currentPrefabDoll;

    /// <summary>
    /// When true, new dolls are turned 180° about Y. It is set from the clicked doll button or from
    /// a loaded save.
    /// </summary>
    bool isRotation180 = false;
    /// <summary>
    /// Counts shrink/enlarge toggles in the current level. BeginGameData resets it, and
    /// MiniTempDoll reads it to hide the help button in Normal mode.
    /// </summary>
    int dollZoomCount = 0;
    /// <summary>
    /// True while the target doll is shrunk into the corner and the player doll is visible.
    /// </summary>
    bool isDollMini = false;
    /// <summary>
    /// Sprites loaded from the Resources folder named by the selected group index. When that folder
    /// is empty, each item's own GetIcon is used instead.
    /// </summary>
    Sprite[] itemsIcons;

    /// <summary>
    /// The locked button whose reward video was last requested. SetUnlockedButtonStatus uses it
    /// afterwards.
    /// </summary>
    GameObject btnItemToUnlock = null;

    /// <summary>
    /// Counts item taps that aren't on a locked item. The 30th tap shows an interstitial instead of
    /// toggling the item.
    /// </summary>
    int countForShowAds = 0;

    /// <summary>
    /// Blocks new item toggles while an unequip animation is still running.
    /// </summary>
    bool itemClickFlag = false;


    /// <summary>
    /// A pending save name means the session resumes from that save. Otherwise the doll selection
    /// popup opens.
    /// </summary>
    protected override void Start()
    {
        if (Game.GAME_SAVE_NAME_TO_LOAD != null)
        {

           LoadMyGame();
        }
        else
        {
            // With first set, ResetDressUp skips hiding the screenshot popup.
            ResetDressUp(true);
        }
    }

    /// <summary>
    /// Records the player doll, mode, level and camera at once. The target doll is recorded only
    /// after MaxiTempDoll's animation ends, at full size on the player doll's spot. After
    /// MiniTempDoll shrinks it again, the file is written with the thumbnail taken at the start.
    /// </summary>
    public void SaveMyGame()
    {
        GameSaveModel gameSaveModel = new GameSaveModel();

        // A scene object named ThumbCamera with a ScreenRecorder must exist.
        Texture2D captureImg = GameObject.Find("ThumbCamera").GetComponent<ScreenRecorder>().TakeTheThumb();

        gameSaveModel.dollSave = doll.GetDollForSave();
        gameSaveModel.gameMode = this.currentMode;
        gameSaveModel.gameLevel = this.gameLevel;

        gameSaveModel.cameraPosition = DollCameraZoom.instance.targetCamera.transform.position;
        gameSaveModel.cameraZoom = DollCameraZoom.instance.targetCamera.orthographicSize;
        // Compare mode
        MaxiTempDoll(()=>{
            gameSaveModel.tempDollSave = tempDoll.GetDollForSave();
            MiniTempDoll(() =>
            {
                // The save name is built by GetSaveName from "Lv" plus the level, for example
                // "Lv3".
                GameSaveController.SaveMyGame(GetSaveName("Lv" + this.gameLevel), gameSaveModel, captureImg);

                ShowNotify("Your doll has been saved to Gallery!");
                // The notice and the interstitial come only after the file is written, inside the
                // innermost callback.
                InterstitialAds.Show();
            });
        });

    }

    public void LoadMyGame()
    {
        if (Game.GAME_SAVE_NAME_TO_LOAD != null && GameSaveController.ExistsGame(Game.GAME_SAVE_NAME_TO_LOAD))
        {
            GameSaveModel gameSaveModel = GameSaveController.LoadMyGame(Game.GAME_SAVE_NAME_TO_LOAD);
            // A 180° turn about Y is the quaternion (0, 1, 0, 0), so any nonzero y is read as a
            // mirrored doll. This must be set before StartGameWithDollSave creates the doll.
            if (gameSaveModel.dollSave.rotation.y != 0)
            {
                isRotation180 = true;
            }

            // crazyVec marks a save that has no camera position, so the current camera is kept.
            if (gameSaveModel.cameraPosition != GameSaveController.crazyVec) {
                DollCameraZoom.instance.targetCamera.transform.position = gameSaveModel.cameraPosition;
            }

            // A zoom of 0 means no zoom was saved.
            if (gameSaveModel.cameraZoom != 0)
            {
                DollCameraZoom.instance.SetCurrentZoom(gameSaveModel.cameraZoom);
            }

            PopupSelectMode.currentMode = gameSaveModel.gameMode; // restore mode
            gameLevel = gameSaveModel.gameLevel;

            // Removes any current dolls first, because StartGameWithDollSave creates a new player
            // doll and a bare target doll.
            DestroyDoll();
            StartGameWithDollSave(gameSaveModel.dollSave.dollName);// create new doll;
                                                                   // Process Temp Doll
            tempDoll.gameObject.transform.rotation = gameSaveModel.tempDollSave.rotation;
            // Every known item is checked against the saved dictionary, which is keyed by item
            // name. Each saved name is equipped once and then moved to its saved position and
            // rotation.
            foreach (EquippableItemGroup itemGroup in itemGroups)
            {
                foreach (EquippableItem item in itemGroup.items)
                {
                    if (gameSaveModel.dollSave.dollItems.ContainsKey(item.name)) // avoid duplicate
                    {
                        EquippableItem cloneItem = doll.EquipItem(item);
                        Doll.DollItem mydollItem = gameSaveModel.dollSave.dollItems[item.name];
                        cloneItem.transform.position = mydollItem.position;
                        cloneItem.transform.rotation = mydollItem.rotation;
                    }
                }
            }

            foreach (EquippableItemGroup itemGroup in itemGroups)
            {
                foreach (EquippableItem item in itemGroup.items)
                {
                    if (gameSaveModel.tempDollSave.dollItems.ContainsKey(item.name)) // avoid duplicate
                    {
                        EquippableItem cloneItem = tempDoll.EquipItem(item);
                        // The target doll's items are drawn 30 sorting orders above normal so they
                        // layer over the player doll. The same +30 is applied wherever the target
                        // is dressed.
                        cloneItem.GetComponent<Renderer>().sortingOrder += 30;
                        Doll.DollItem mydollItem = gameSaveModel.tempDollSave.dollItems[item.name];
                        cloneItem.transform.position = mydollItem.position;
                        cloneItem.transform.rotation = mydollItem.rotation;
                    }
                }
            }
            tempDoll.GetComponent<Renderer>().sortingOrder += 30;
            // Restores the normal playing layout with the player doll visible, without adding to
            // dollZoomCount.
            MiniTempDoll();
            // Cleared so that a later ResetDressUp opens the doll selection popup again.
            GAME_SAVE_NAME_TO_LOAD = null;
        }
    }

    /// <summary>
    /// Builds the player doll like LetStartGameWithDoll but equips no defaults. It leaves the
    /// target doll undressed and unrotated so LoadMyGame can dress and turn it from the save.
    /// </summary>
    public void StartGameWithDollSave(String dollName)
    {
        currentPrefabDoll = Resources.Load<GameObject>("Dolls/" + dollName);
        panelDollSelection.SetActive(false);
        AudioUtils.PlaySound(GetComponent<AudioSource>(), startDollSound);
        PlayRandomEffectSound();

        // Intantiate doll
        GameObject gameObjDoll = Instantiate(currentPrefabDoll) as GameObject;
        // Loadshadow
        GameObject shadow = Resources.Load<GameObject>("Dolls/DollShadow");
        if (shadow)
        {
            GameObject instanceShadow = Instantiate(shadow);
            // Parented to the doll so it is destroyed with it.
            instanceShadow.transform.parent = gameObjDoll.transform;
            instanceShadow.layer = LayerMask.NameToLayer("MiddleCamera");
        }

        if (isRotation180)
        {
            gameObjDoll.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        // Load Common Base Doll Skin
        GameObject commonSkin = Resources.Load<GameObject>("Prefab/Global_CTRL");
        if (commonSkin)
        {
            var renderer = gameObjDoll.GetComponent<SpriteRenderer>();
            // worldPositionStays is false, so the skin keeps its prefab-local offset under the
            // doll.
            GameObject commonSkinInstance = Instantiate(commonSkin, gameObjDoll.transform, false);

            var skinInstance = commonSkinInstance.GetComponentInChildren<MyMesh>();
            skinInstance.SetSpriteRenderer(renderer, isRotation180);
            if (isRotation180)
            {
                // For a mirrored doll, the skin is set back to world rotation zero and flipped
                // with a Y scale of -1 instead of taking the parent's turn.
                commonSkinInstance.transform.rotation = Quaternion.Euler(Vector3.zero);
                skinInstance.gameObject.transform.localScale = new Vector3(1, -1, 1);
            }

            commonSkinInstance.layer = LayerMask.NameToLayer("MiddleCamera");
            skinInstance.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");

            // The skin mesh takes the doll's sorting order, and the doll's own sprite becomes
            // fully transparent, so only the skin shows.
            skinInstance.GetComponent<Renderer>().sortingOrder = renderer.sortingOrder;
            renderer.color = new Color(0, 0, 0, 0);
        }

        doll = gameObjDoll.GetComponent<Doll>();


        // Select first item group
        if (itemGroups.Length > 0)
        {
            // Fills the items panel for the first group. The player doll must already be assigned,
            // because the panel reads its equipped state.
            SelectItemGroup(0);
        }

        BeginGameData();
        // Created from the same prefab without the +30 sorting offset. LoadMyGame adds that offset
        // after dressing it.
        tempDoll = (Instantiate(currentPrefabDoll) as GameObject).GetComponent<Doll>();
    }

    /// <summary>
    /// Destroys both dolls and nulls the fields. The Destroy calls act at the end of the frame.
    /// </summary>
    public void DestroyDoll()
    {
        if (null != doll)
        {
            Destroy(doll.gameObject);
        }
        doll = null;

        // Compare mode
        if (null != tempDoll)
        {
            Destroy(tempDoll.gameObject);
        }
        tempDoll = null;

    }

    /// <summary>
    /// A button named "ButtonDoll3" loads the prefab "Dolls/doll_3".
    /// </summary>
    public void DollSelectClick(Button dollButton)
    {
        String dollName = dollButton.name.Replace("ButtonDoll", string.Empty);

        StartGameWithDollName("doll_" + dollName, dollButton);
    }

    /// <summary>
    /// If no prefab exists at Dolls/&lt;name&gt;, nothing happens and the selection panel stays
    /// open.
    /// </summary>
    public void StartGameWithDollName(String dollName, Button dollButton = null)
    {
        GameObject prefabDoll = Resources.Load<GameObject>("Dolls/" + dollName);
        if (prefabDoll)
        {
            StartGameWithDoll(prefabDoll, dollButton);

        }
    }

    //Doll Temp
    public void RandomAll()
    {
        Dictionary<string, EquippableItem> myItemDefault = new Dictionary<string, EquippableItem>();
        // Walkthrough itemGroups;
        foreach (EquippableItemGroup itemGroup in itemGroups)
        {
            // Get randow random groups
            if (itemGroup.items != null)
            {
                if (itemGroup.items.Length > 0)
                {
                    // The upper bound is exclusive for ints, so with 4 items the index is 0 to 3.
                    int number = UnityEngine.Random.Range(0, itemGroup.items.Length);
                    myItemDefault[itemGroup.name] = itemGroup.items[number];
                }
            }
        }

        myItemDefault = myItemDefault.Shuffle();

        itemsEquippedTempDoll = new EquippableItem[myItemDefault.Keys.Count];
        myItemDefault.Values.CopyTo(itemsEquippedTempDoll, 0);
    }

    /// <summary>
    /// Same defaults as the player doll gets, each raised by 30 sorting orders.
    /// </summary>
    private void EquipDefaultItemsForTempDoll()
    {

        foreach (EquippableItem item in itemsEquippedByDefault)
        {
            EquippableItem equippedItem = tempDoll.EquipItem(item);
            equippedItem.GetComponent<Renderer>().sortingOrder = equippedItem.GetComponent<Renderer>().sortingOrder + 30;
        }

        foreach (EquippableItem defaultDollSpecificItem in tempDoll.defaultDollSpecificItems)
        {
            EquippableItem equippedItem = tempDoll.EquipItem(defaultDollSpecificItem);
            equippedItem.GetComponent<Renderer>().sortingOrder = equippedItem.GetComponent<Renderer>().sortingOrder + 30;
        }

    }

    /// <summary>
    /// Order: roll the random outfit, create the target, mirror it if needed, raise its body by 30,
    /// then add defaults and the level's random items. For example, level 1 gives lengthSpec 3, so
    /// only the first three picks are equipped.
    /// </summary>
    public void EquipForTempDoll(Object prefabDoll)
    {
        RandomAll();
        tempDoll = (Instantiate(prefabDoll) as GameObject).GetComponent<Doll>();

        if (isRotation180)
        {
            tempDoll.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        tempDoll.GetComponent<Renderer>().sortingOrder = tempDoll.GetComponent<Renderer>().sortingOrder + 30;
        EquipDefaultItemsForTempDoll();

        int index = 0;
        int lengthSpec = this.gameLevel + 2;
        foreach (EquippableItem item in itemsEquippedTempDoll)
        {
            EquippableItem equippedItem = tempDoll.EquipItem(item);
            equippedItem.GetComponent<Renderer>().sortingOrder = equippedItem.GetComponent<Renderer>().sortingOrder + 30;
            index++;
            // Stops after lengthSpec items. If there are fewer picks than that, the loop simply
            // ends.
            if (index >= lengthSpec)
            {
                break;
            }
        }

        Shining(tempDoll.gameObject, 2.0f);
        AudioUtils.PlaySound(GetComponent<AudioSource>(), audioItemEquipped);
    }
    //end Doll temp


    // Shining magic
    public void Shining(GameObject equipItem, float duration = 2.0f)
    {
        GameObject go = Instantiate(starParticle, equipItem.transform.position, equipItem.transform.rotation);

        ParticleSystem particleSystem = go.GetComponent<ParticleSystem>();
        ParticleSystem.MainModule main = particleSystem.main;
        ParticleSystem.ShapeModule shape = particleSystem.shape;
        SpriteRenderer sr = equipItem.GetComponent<SpriteRenderer>();

        shape.mesh = SpriteToMesh(sr.sprite);

        main.maxParticles = (int)(Mathf.Clamp(sr.bounds.size.x, 1, 5)) * 4;
        Destroy(go, duration);
    }


    /// <summary>
    /// Copies the sprite's outline into a mesh for the particle shape. Vector2 vertices become
    /// Vector3 with z = 0, and ushort indices are widened to int.
    /// </summary>
    Mesh SpriteToMesh(Sprite sprite)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = Array.ConvertAll(sprite.vertices, i => (Vector3)i);
        mesh.uv = sprite.uv;
        mesh.triangles = Array.ConvertAll(sprite.triangles, i => (int)i);
        return mesh;
    }

    /// <summary>
    /// Must run before any sound or Shining call, since those use the fields it fills.
    /// </summary>
    private void LoadResources()
    {
        soundEffectList = Resources.LoadAll("Sound/CuteGirl", typeof(AudioClip));
        audioMakeScreenshot = Resources.Load("Sound/make_screenshot", typeof(AudioClip)) as AudioClip;
        audioItemEquipped = Resources.Load("Sound/magic_tick", typeof(AudioClip)) as AudioClip;
        startDollSound = Resources.Load("Sound/magic", typeof(AudioClip)) as AudioClip;
        audioFail = Resources.Load("Sound/fail", typeof(AudioClip)) as AudioClip;
        starParticle = Resources.Load("Prefab/starItem", typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Escape only opens the exit popup. Closing it is left to its buttons.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // Close exit popup when Press Escape!
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (popupExit.activeInHierarchy == false)
            {
                popupExit.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Reuses the one notify popup, so a new message replaces any text still showing.
    /// </summary>
    public static void ShowNotify(string text)
    {
        popupNotify.transform.Find("Text").GetComponent<Text>().text = text;
        popupNotify.SetActive(true);
    }


    /// <summary>
    /// For each ButtonDoll image, sets its portrait and places a button-less copy named
    /// "&lt;name&gt;(Clone)_copy" on top, then makes the original transparent. The original still
    /// takes the clicks. Outside BFF mode, copies for even doll numbers are turned 180°, which
    /// StartGameWithDoll later reads to mirror the doll. The child list is collected before the
    /// loop, so the new copies are not visited.
    /// </summary>
    private void SetupDollButtons()
    {
        // Get available dolls
        Image[] dollButtons = panelDollSelection.GetComponentsInChildren<Image>();
        foreach (Image dollButton in dollButtons)
        {
            if (dollButton.gameObject.name.StartsWith("ButtonDoll"))
            {
                // Get doll numbers
                int dollNumber = int.Parse(dollButton.name.Replace("ButtonDoll", string.Empty));
                // Names ending in "(Clone)" keep the sprite they already have.
                if (!dollButton.gameObject.name.EndsWith("(Clone)"))
                {
                    dollButton.sprite = Resources.Load<Sprite>("DollIcons/portrait_" + dollNumber);
                }

                GameObject go = Instantiate(dollButton.gameObject, dollButton.transform, false);
                go.transform.position = dollButton.transform.position;
                go.name = go.name + "_copy";
                dollButton.color = new Color(255, 255, 255, 0);
                Destroy(go.GetComponent<Button>());

                if (!modeHelper.isBFF && dollNumber % 2 == 0)
                {
                    go.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

                }
            }
        }
    }


    /// <summary>
    /// Order matters: modeHelper and sounds come first, and the two template buttons must be found
    /// before the group buttons are built and the pool is seeded.
    /// </summary>
    private void SetUpFirstLaunch()
    {
        modeHelper =  GetComponent<ModeHelper>();
        // Load resources
        LoadResources();

        // Find ui objects
        canvas = GameObject.Find("Canvas");

        adsPanel = GameObject.Find("AdsPanel");

        statusPanel = canvas.transform.Find("StatusPanel").gameObject;

        panelDollSelection = canvas.transform.Find("PanelDollSelection").gameObject;
        SetupDollButtons();

        panelItemGroups = GameObject.Find("PanelItemGroups");
        btnItemGroup0 = GameObject.Find("BtnItemGroup0");
        btnItemGroup1 = GameObject.Find("BtnItemGroup1");

        panelItems = GameObject.Find("PanelItems");
        btnItem0 = GameObject.Find("BtnItem0");
        btnItem1 = GameObject.Find("BtnItem1");

        scrollRectItems = GameObject.Find("ScrollRectItems");
        scrollRectItemGroups = GameObject.Find("ScrollRectItemGroups");

        popupNotify = canvas.transform.Find("PopupNotify").gameObject;

        popupExit = canvas.transform.Find("PopupExit").gameObject;

        // Closes the popup before the inherited OnClosePressed runs.
        popupExit.transform.Find("ButtonExit").GetComponent<Button>().onClick.AddListener(() =>
        {
            popupExit.SetActive(false);
            this.OnClosePressed();
        });

        popupUpdate = canvas.transform.Find("PopupUpdate").gameObject;
        topButtons = canvas.transform.Find("TopButtons").gameObject;
        topButtons.transform.Find("BtnMakeScreenshotToGallery").GetComponent<Button>().onClick.AddListener(MakeScreenshotToGallery);
        topButtons.transform.Find("BtnReset").GetComponent<Button>().onClick.AddListener(OnBtnResetPressed);
        topButtons.transform.Find("BtnGiveRating").GetComponent<Button>().onClick.AddListener(OnBtnGiveRatingPressed);
        topButtons.transform.Find("BtnMoreGames").GetComponent<Button>().onClick.AddListener(OnBtnMoreGamesPressed);

        popupScreenshot = canvas.transform.Find("PopupScreenshot").gameObject;
        popupScreenshot.transform.Find("Button").GetComponent<Button>().onClick.AddListener(CloseScreenshotStatusPopup);

        // Make UI responsive to no ad layout
        if (Purchaser.isRemoveAds())
        {

            RectTransform btnActionRect = topButtons.transform.Find("BtnActions").GetComponent<RectTransform>();
            btnActionRect.localPosition = new Vector3(btnActionRect.localPosition.x, btnActionRect.localPosition.y - 35.0f, btnActionRect.localPosition.z);

            RectTransform scrollRectItemGroupsMin = scrollRectItemGroups.GetComponent<RectTransform>();
            scrollRectItemGroupsMin.offsetMin = new Vector2(scrollRectItemGroupsMin.offsetMin.x, 90);

            RectTransform scrollRectItemsMin = scrollRectItems.GetComponent<RectTransform>();
            scrollRectItemsMin.offsetMin = new Vector2(scrollRectItemsMin.offsetMin.x, 90);
        }

        PopulateItemGroupsButtons();
        // Seeds the pool with the two template buttons as items 0 and 1.
        btnItems.Add(btnItem0);
        btnItems.Add(btnItem1);

        // The update check waits 15 seconds after launch.
        StartCoroutine(CheckUpdateGame());
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        this.SetUpFirstLaunch();

    }

    /// <summary>
    /// With no groups both templates are hidden, and with one group the second is hidden. Groups 2
    /// and up are clones of template 0 placed at template0 + step × i. For example, templates at x
    /// = 0 and x = 120 put group 3 at x = 360.
    /// </summary>
    private void PopulateItemGroupsButtons()
    {
        btnItemGroups = new GameObject[itemGroups.Length];

        Vector3 offsetPosition = btnItemGroup1.transform.localPosition - btnItemGroup0.transform.localPosition;

        if (itemGroups.Length <= 1)
        {
            btnItemGroup1.SetActive(false);
        }
        else
        {
            btnItemGroups[1] = btnItemGroup1;
        }
        if (itemGroups.Length == 0)
        {
            btnItemGroup0.SetActive(false);
        }
        else
        {
            btnItemGroups[0] = btnItemGroup0;
        }

        for (int i = 2; i < itemGroups.Length; i++)
        {
            Vector3 pos = btnItemGroup0.transform.localPosition + offsetPosition * i;
            GameObject btnItemGroup = Instantiate(btnItemGroup0, panelItemGroups.transform);
            btnItemGroup.name = "BtnItemGroup" + i;
            btnItemGroup.transform.localPosition = pos;
            btnItemGroups[i] = btnItemGroup;
        }
        AdjustItemGroupsPanelSize();

        PopulateItemsGroupsIcons();
    }

    /// <summary>
    /// The panel spans groupCount steps on each axis, for example 5 groups × 120 = 600 wide. The
    /// absolute value keeps the size positive when the step points left or down.
    /// </summary>
    private void AdjustItemGroupsPanelSize()
    {
        Vector3 offsetPosition = btnItemGroup1.transform.localPosition - btnItemGroup0.transform.localPosition;
        float newWidth = Mathf.Abs(offsetPosition.x * itemGroups.Length);
        float newHeight = Mathf.Abs(offsetPosition.y * itemGroups.Length);
        panelItemGroups.GetComponent<RectTransform>().sizeDelta = new Vector2(newWidth, newHeight);
    }

    /// <summary>
    /// The icon sits on child 0 of each group button.
    /// </summary>
    private void PopulateItemsGroupsIcons()
    {
        for (int i = 0; i < itemGroups.Length; i++)
        {
            Image img = btnItemGroups[i].transform.GetChild(0).GetComponent<Image>();
            img.sprite = itemGroups[i].icon;
        }
    }

    /// <summary>
    /// Stops the animator, rebinds it to its default pose and parks the object at anchored y = -500
    /// until startNow plays "Showing".
    /// </summary>
    public void RectReset(GameObject go)
    {
        Animator ani = go.GetComponent<Animator>();
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        float topButtonInitPos = -500f;
        ani.enabled = false;
        ani.Rebind();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, topButtonInitPos);
    }

    /// <summary>
    /// Hides status and top buttons and reopens doll selection. The selection popup animation plays
    /// only when no save is pending.
    /// </summary>
    private void ResetDressUp(bool first = false)
    {
        if (!first)
        {
            popupScreenshot.SetActive(false);
        }
        HideStatus();
        panelDollSelection.SetActive(true);
        RectReset(topButtons);
        scrollRectItems.GetComponent<MovingTest>().AnimationRebind(false);
        scrollRectItemGroups.GetComponent<MovingTest>().AnimationRebind(false);
        if (GAME_SAVE_NAME_TO_LOAD == null)
        {
            panelDollSelection.GetComponent<PopupOpener>().OpenPopup();

        }
    }

    void DisableAllChild(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    void EnableAllChild(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    public void PlayRandomEffectSound()
    {
        if (humanSoundEffect)
        {
            // Clip chosen with Random.Range(0, Length) over the loaded list.
            AudioClip myclip = soundEffectList[Random.Range(0, soundEffectList.Length)] as AudioClip;
            AudioUtils.PlaySound(GetComponent<AudioSource>(), myclip);
        }

    }

    /// <summary>
    /// Waits for the current state's length plus its normalized time, for example about 1 second
    /// for a 1-second clip that has just started. Then it removes the canvas clone and plays the
    /// top buttons' "Showing" state.
    /// </summary>
    public IEnumerator startNow(Animator anim, GameObject go)
    {
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + anim.GetCurrentAnimatorStateInfo(0).normalizedTime);

        Destroy(go);

        Animator topButtonsAnim = topButtons.GetComponent<Animator>();
        topButtonsAnim.enabled = true;
        topButtonsAnim.Play("Showing");
        yield return null;
    }

    /// <summary>
    /// A click on a doll button sets isRotation180 from that button's second child, the copy
    /// SetupDollButtons may have turned. The button is cloned into the canvas so its portrait stays
    /// visible and animates after the selection panel closes.
    /// </summary>
    public void StartGameWithDoll(Object prefabDoll, Button goCurrent = null)
    {
        currentPrefabDoll = prefabDoll;
        // Startgame with Rotate 180 effect!!
        if (goCurrent != null && goCurrent.name.StartsWith("ButtonDoll"))
        {
            if (goCurrent.transform.GetChild(1).rotation.y != 0)
            {
                isRotation180 = true;
            }
            else
            {
                isRotation180 = false;
            }
            // Clone inside canvas!
            GameObject instanceObject = Instantiate(goCurrent.gameObject, canvas.transform);
            instanceObject.transform.position = goCurrent.gameObject.transform.position;
            Destroy(instanceObject.GetComponent<Button>());

            // The panel is deactivated before the search, and GameObject.Find only returns active
            // objects, so the copy found is the one inside the new canvas clone.
            panelDollSelection.SetActive(false);
            // Clear sprite!
            instanceObject.GetComponent<Image>().sprite = null;
            instanceObject.GetComponent<Image>().color = new Color(255, 255, 255, 0);

            GameObject go = GameObject.Find(goCurrent.name + "(Clone)_copy").gameObject;
            if (go != null && go.activeInHierarchy)
            {
                Animator ani = go.GetComponent<Animator>();
                ani.enabled = true;
                ani.Rebind();
                // Centres the clone in the canvas and puts the animated copy on it before its
                // animation runs.
                instanceObject.transform.localPosition = Vector3.zero;
                go.transform.position = instanceObject.transform.position;
                StartCoroutine(startNow(ani, instanceObject));
            }

        }
        else
        {
            panelDollSelection.SetActive(false);
        }

        // Every path ends here, with or without the button animation.
        LetStartGameWithDoll(currentPrefabDoll);
    }


    /// <summary>
    /// Builds the player doll with shadow and skin, selects group 0, equips defaults and resets
    /// level data. It then builds the target with EquipForTempDoll and hides the player doll, so a
    /// level opens on the full-size target alone.
    /// </summary>
    private void LetStartGameWithDoll(Object prefabDoll)
    {
        AudioUtils.PlaySound(GetComponent<AudioSource>(), startDollSound);
        PlayRandomEffectSound();

        GameObject gameObjDoll = Instantiate(prefabDoll as GameObject);
        // Loadshadow
        GameObject shadow = Resources.Load<GameObject>("Dolls/DollShadow");
        if (shadow)
        {
            GameObject instanceShadow = Instantiate(shadow);
            instanceShadow.transform.parent = gameObjDoll.transform;
            instanceShadow.layer = LayerMask.NameToLayer("MiddleCamera");
        }

        if (isRotation180)
        {
            gameObjDoll.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        // Load Common Base Doll Skin
        GameObject commonSkin = Resources.Load<GameObject>("Prefab/Global_CTRL");
        if (commonSkin)
        {
            var renderer = gameObjDoll.GetComponent<SpriteRenderer>();
            GameObject commonSkinInstance = Instantiate(commonSkin, gameObjDoll.transform, false);

            var skinInstance = commonSkinInstance.GetComponentInChildren<MyMesh>();
            skinInstance.SetSpriteRenderer(renderer, isRotation180);
            if (isRotation180)
            {
                commonSkinInstance.transform.rotation = Quaternion.Euler(Vector3.zero);
                skinInstance.gameObject.transform.localScale = new Vector3(1, -1, 1);
            }

            commonSkinInstance.layer = LayerMask.NameToLayer("MiddleCamera");
            skinInstance.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");

            skinInstance.GetComponent<Renderer>().sortingOrder = renderer.sortingOrder;
            renderer.color = new Color(0, 0, 0, 0);
        }

        Shining(gameObjDoll, 2.0f);
        doll = gameObjDoll.GetComponent<Doll>();

        // Select first item group
        if (itemGroups.Length > 0)
        {
            SelectItemGroup(0);
        }
        EquipDefaultItems();

        // On Android TV, the first group button gets focus so a remote can navigate.
        if (DetectAndroidTV.IsAndroidTV())
        {
            btnItemGroup0.GetComponent<Button>().Select();
        }

        BeginGameData();
        EquipForTempDoll(prefabDoll);
        doll.gameObject.SetActive(false);

    }


    /// <summary>
    /// Makes the panel visible and lets AutoText write the message.
    /// </summary>
    private void ShowStatus(string status, float duration = 2.0f)
    {
        Text changeText = statusPanel.transform.Find("StatusText").GetComponent<Text>();
        statusPanel.SetActive(true);

        AutoText autoText = changeText.GetComponent<AutoText>();
        autoText.WriteText(status);
    }

    public override void HideStatus()
    {
        statusPanel.SetActive(false);
    }

    public int GetCurrentGameLevelNumber()
    {
        return this.gameLevel;
    }

    // Game Logic 
    public void BeginGameData()
    {
        this.dollZoomCount = 0;

        currentMode = PopupSelectMode.currentMode;
        modeHelper.helpButton.SetActive(true);
        currentGameName = "VS";
        string textMode = string.Empty;
        string modeTitle = string.Empty;

        if (this.currentMode == 0)
        {
            textMode = "Baby";
            this.currentModeName = "Baby";
            modeTitle = "Mode: Baby (No limit zoom). ";
        }
        else
        {
            textMode = "Normal";
            this.currentModeName = "Normal";
            modeTitle = "Mode: Normal (1 time zoom). ";
        }

        this.ShowStatus(modeTitle + "Dressup doll like that, easy uhu?");
        this.isDollMini = false;
        this.modeHelper.textMode.text = textMode;
        this.modeHelper.textLevel.text = this.gameLevel + string.Empty;
    }


    /// <summary>
    /// While the target is full size, the first press shrinks it. While it is small and the status
    /// panel shows, a press only hides the panel. Otherwise it compares the two dolls.
    /// </summary>
    public void ButtonNextClick()
    {
        // Check level!
        if (this.isDollMini == false)
        {
            ButtonMiniDollClick();
            return;
        }
        else
        {
            if (this.statusPanel.activeInHierarchy == true)
            {
                this.statusPanel.SetActive(false);
                return;
            }
        }
       
        CalculateLevelAndNext();

    }

    /// <summary>
    /// Success opens the popup attached to topButtons. A mismatch only plays the fail sound.
    /// </summary>
    public void CalculateLevelAndNext()
    {
        // So sanh 2 model!!
        if (this.tempDoll.IsCorrectAllCompareGame(this.doll))
        {
            ShowLevelUpPopup();
        }
        else
        {
            AudioUtils.PlaySound(GetComponent<AudioSource>(), audioFail);
        }
    }

    /// <summary>
    /// Rebuilds both dolls from the same prefab at the next level, so the target gets one more
    /// random item, for example 3 at level 1 and 4 at level 2.
    /// </summary>
    public void BtnGoToNextLevel()
    {
        //// clear data;
        if (this.doll != null)
        {
            Destroy(this.doll.gameObject);
        }

        if (this.tempDoll != null)
        {
            Destroy(this.tempDoll.gameObject);
        }

        this.gameLevel += 1;
        LetStartGameWithDoll(this.currentPrefabDoll);
    }

    /// <summary>
    /// Keeps the level but rolls a new target outfit, then shrinks it at once so the player doll is
    /// shown.
    /// </summary>
    public void BtnRefeshGame()
    {
        if (this.doll != null)
        {
            Destroy(this.doll.gameObject);
        }

        if (this.tempDoll != null)
        {
            Destroy(this.tempDoll.gameObject);
        }

        LetStartGameWithDoll(this.currentPrefabDoll);

        this.MiniTempDoll();
    }

    public void ShowLevelUpPopup()
    {
        this.topButtons.GetComponent<PopupOpener>().OpenPopup();
    }


    /// <summary>
    /// Each press adds to dollZoomCount. In Normal mode, with presses alternating from the start,
    /// MiniTempDoll sees counts 0, 2 and 4, so the help button disappears on the third shrink.
    /// </summary>
    public void ButtonMiniDollClick()
    {
        if (this.isDollMini)
        {
            this.MaxiTempDoll();
        }
        else
        {
            this.MiniTempDoll();

            this.scrollRectItems.GetComponent<MovingTest>().AnimationRebind(true);
            this.scrollRectItemGroups.GetComponent<MovingTest>().AnimationRebind(true);
        }
        this.dollZoomCount += 1;
    }

    /// <summary>
    /// t grows by deltaTime / seconds and is eased by SmoothStep, which clamps to 0–1, so the last
    /// frame lands exactly on endpos. Over 0.5 s at 60 fps that is about 30 frames. The scale runs
    /// between 1 and 0.35, in reverse when enlarging, and the callback fires 0.05 s after the move
    /// ends.
    /// </summary>
    public IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds, bool reverse = false, UnityAction completeCallback = null)
    {
        float t = 0;
        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            tempDoll.transform.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            Vector3 scale = Vector3.zero;

            Vector3 minScale = new Vector3(0.35f, 0.35f, 0.35f);
            float step = Mathf.SmoothStep(0f, 1f, t);
            if (reverse)
            {
                scale = Vector3.Lerp(minScale, Vector3.one, step);
            }
            else
            {
                scale = Vector3.Lerp(Vector3.one, minScale, step);
            }

            tempDoll.transform.localScale = scale;
            yield return null;
        }
        yield return new WaitForSeconds(0.05f);
        if (completeCallback != null)
        {
            completeCallback();
        }
    }

    /// <summary>
    /// Shows the player doll and moves the target to world (-1.8, -5.2, 0) at 0.35 scale. The
    /// callback runs after the move.
    /// </summary>
    public void MiniTempDoll(UnityAction completeCallback = null)
    {
        this.HideStatus();
        this.doll.gameObject.SetActive(true);
        tempDoll.HideBgItemEquipped();

        StartCoroutine(SmoothMove(
            tempDoll.transform.position,
            new Vector3(-1.8f, -5.2f),
            0.5f,
            false,
            completeCallback)
            );

        this.scrollRectItems.GetComponent<MovingTest>().AnimationRebind(true);
        this.scrollRectItemGroups.GetComponent<MovingTest>().AnimationRebind(true);

        this.isDollMini = true;
        // Baby mode (0) always keeps the help button.
        if (this.currentMode != 0 && this.dollZoomCount >= 3)
        {
            this.modeHelper.helpButton.SetActive(false);
        }
    }

    /// <summary>
    /// The player doll's position is read as an argument before the doll is deactivated, so the
    /// target grows onto that spot.
    /// </summary>
    public void MaxiTempDoll(UnityAction completeCallback = null)
    {
        tempDoll.ShowBgItemEquipped();
        StartCoroutine(SmoothMove(
            tempDoll.transform.position,
            this.doll.gameObject.transform.position,
            0.5f,//duration
            true,
            completeCallback)
            );

        this.doll.gameObject.SetActive(false);

        this.scrollRectItems.GetComponent<MovingTest>().AnimationRebind(false);
        this.scrollRectItemGroups.GetComponent<MovingTest>().AnimationRebind(false);

        this.isDollMini = false;
    }


    /// <summary>
    /// After 15 seconds, shows the update popup if WebLinks reports one and wires its button to
    /// start the update.
    /// </summary>
    private IEnumerator CheckUpdateGame()
    {
        yield return new WaitForSeconds(15);
        if (WebLinks.CheckUpdate())
        {
            popupUpdate.SetActive(true);
            Button btnUpdate = popupUpdate.GetComponentInChildren<Button>();
            btnUpdate.onClick.AddListener(() =>
            {
                WebLinks.StartUpdate();
            });
            btnUpdate.Select();
        }
    }

    /// <summary>
    /// A button that isn't one of the group buttons gives index -1 and is ignored.
    /// </summary>
    public void OnItemGroupBtnPressed(GameObject btnItemGroup)
    {
        int itemGroupIndex = Array.IndexOf(btnItemGroups, btnItemGroup);
        if (itemGroupIndex != -1)
        {
            SelectItemGroup(itemGroupIndex, true);
        }
    }

    /// <summary>
    /// Switches the items panel to a group: items, highlight, buttons, sizes and scroll all update.
    /// A user tap also restarts the items panel animation.
    /// </summary>
    private void SelectItemGroup(int groupIndex, bool runAnimation = false)
    {
        selectedItemGroupIndex = groupIndex;
        itemsInSelectedGroup = itemGroups[groupIndex].items;
        if (itemsInSelectedGroup == null)
        {
            itemsInSelectedGroup = new EquippableItem[0];
        }

        RefreshSelectedStateOfItemGroupsPanel();
        PopulateItemsButtons();

        if (runAnimation)
        {
            scrollRectItems.GetComponent<MovingTest>().AnimationRebind(true);
        }
    }

    private void RefreshSelectedStateOfItemGroupsPanel()
    {
        for (int i = 0; i < itemGroups.Length; i++)
        {
            btnItemGroups[i].GetComponent<Image>().sprite = (selectedItemGroupIndex == i ? btn_item_group_selected : btn_item_group);
        }
    }

    /// <summary>
    /// Icons load from the Resources folder named after the group index, for example "2". The last
    /// third of a group, rounded down, is locked unless unlocked by reward. With 10 items the lock
    /// starts at 10 - 3 = 7, so items 7 to 9 need "Unlocked_&lt;group&gt;__7" and so on. With 2
    /// items none are locked.
    /// </summary>
    private void PopulateItemsButtons()
    {
        // Get the Images of Items;
        itemsIcons = Resources.LoadAll<Sprite>(selectedItemGroupIndex.ToString());

        // The pool grows to fit the largest group seen and never shrinks.
        if (itemsInSelectedGroup.Length > btnItems.Count)
        {
            CreateNewItemsButtons();
        }

        int amountLockedItem = itemsInSelectedGroup.Length - itemsInSelectedGroup.Length / 3;

        for (int i = 0; i < btnItems.Count; i++)
        {
            if (i < itemsInSelectedGroup.Length)
            {
                btnItems[i].SetActive(true);
                bool isLock = i >= amountLockedItem && !RewardVideoAds.checkUnlockedItem("Unlocked_" + selectedItemGroupIndex + "__" + i);
                UpdateItemBtnImage(i, isLock);
                
            }
            else
            {
                btnItems[i].SetActive(false);
            }
        }

        RefreshEquipStateOfItemsPanel();
        AdjustItemsPanelSize();
        ResetItemsScrollRect();
    }

    private void CreateNewItemsButtons()
    {
        for (int i = btnItems.Count; i < itemsInSelectedGroup.Length; i++)
        {
            CreateNewItemButton(i);
        }
    }

    /// <summary>
    /// Places item button i at template0 + step × i, the same scheme as the group buttons.
    /// </summary>
    private void CreateNewItemButton(int itemIndex)
    {
        Vector3 offsetPosition = btnItem1.transform.localPosition - btnItem0.transform.localPosition;
        Vector3 pos = btnItem0.transform.localPosition + offsetPosition * itemIndex;
        GameObject btnItem = Instantiate(btnItem0, panelItems.transform);
        btnItem.name = "BtnItem" + itemIndex;
        btnItem.transform.localPosition = pos;
        btnItems.Add(btnItem);
    }

    /// <summary>
    /// Child 1 is the lock overlay and child 0 is the icon. Loaded folder icons are indexed by item
    /// position and tinted white. Otherwise the item's GetIcon sets both sprite and colour.
    /// </summary>
    private void UpdateItemBtnImage(int itemIndex, bool isLock)
    {
        var imgBtnItem = btnItems[itemIndex];
        if (isLock) imgBtnItem.transform.GetChild(1).gameObject.SetActive(true);
        else imgBtnItem.transform.GetChild(1).gameObject.SetActive(false);
        Image img = btnItems[itemIndex].transform.GetChild(0).GetComponent<Image>();
        Sprite spr = null;
        Color color = Color.white;
        if (itemsIcons.Length > 0)
        {
            img.sprite = itemsIcons[itemIndex];
        }
        else
        {
            itemsInSelectedGroup[itemIndex].GetIcon(ref spr, ref color);
            img.sprite = spr;
        }
        img.color = color;
    }

    /// <summary>
    /// Sizes the scrollable content to itemCount steps, in the same way as the group panel.
    /// </summary>
    public void AdjustItemsPanelSize()
    {
        Vector3 offsetPosition = btnItem1.transform.localPosition - btnItem0.transform.localPosition;
        float newWidth = Mathf.Abs(offsetPosition.x * itemsInSelectedGroup.Length);
        float newHeight = Mathf.Abs(offsetPosition.y * itemsInSelectedGroup.Length);
        panelItems.GetComponent<RectTransform>().sizeDelta = new Vector2(newWidth, newHeight);
    }

    /// <summary>
    /// Scrolls back to the left and the top for the new group.
    /// </summary>
    private void ResetItemsScrollRect()
    {
        scrollRectItems.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.0f;
        scrollRectItems.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// If the remembered button still shows its lock, removes the lock and toggles its item as if
    /// it had been tapped. The pool index equals the item index.
    /// </summary>
    public void SetUnlockedButtonStatus()
    {
        if(btnItemToUnlock != null)
        { 
            var imgItemLocked = btnItemToUnlock.transform.GetChild(1).gameObject;
            if (imgItemLocked.activeInHierarchy == true)
            {

                btnItemToUnlock.transform.GetChild(1).gameObject.SetActive(false);
                int itemIndex = btnItems.IndexOf(btnItemToUnlock);
                EquippableItem item = itemsInSelectedGroup[itemIndex];
                ToggleItemEquippedState(item, btnItemToUnlock);
            }

        }


    }

    /// <summary>
    /// A locked item starts a reward video keyed by group and index and does not toggle. Other taps
    /// add to the counter, and the 30th shows an interstitial, resets the count to 0 and drops that
    /// tap.
    /// </summary>
    public void OnItemBtnPressed(GameObject btnItem)
    {

        int itemIndex = btnItems.IndexOf(btnItem);
        if (itemIndex != -1)
        {
            if (btnItem.transform.GetChild(1).gameObject.activeInHierarchy)
            {
                btnItemToUnlock = btnItem;
                RewardVideoAds.Show("Unlocked_" + selectedItemGroupIndex + "__" + itemIndex);
                return;
            }
            countForShowAds++;
            if (countForShowAds >= 30)
            {
                countForShowAds = 0;
                InterstitialAds.Show();
                return;
            }
           EquippableItem item = itemsInSelectedGroup[itemIndex];
           ToggleItemEquippedState(item, btnItem);
           
        }
    }

    /// <summary>
    /// Resets the item's target, waits 0.1 s for the "Back" animation, then unequips and frees new
    /// toggles.
    /// </summary>
    public IEnumerator UnequipAfterReset(EquippableItem willRemoveItem, EquippableItem item)
    {
        willRemoveItem.resetTarget();
        yield return new WaitForSeconds(0.1f);
        doll.UnequipItem(item);
        itemClickFlag = false;
    }

    /// <summary>
    /// Sparkles the item once its current animator state has had time to finish.
    /// </summary>
    public IEnumerator animAndShin(Animator anim,GameObject go)
    {
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + anim.GetCurrentAnimatorStateInfo(0).normalizedTime);

        Shining(go, 2.0f);
    }

    public void ToggleItemEquippedState(EquippableItem item, GameObject btnItem)
    {
        // Taps are ignored until the previous toggle finishes. Every branch below clears the flag,
        // immediately or in UnequipAfterReset().
        if(itemClickFlag)
        {
            return;
        }
        else
        {
            itemClickFlag = true;
        }
        // An equipped item is removed only if none of its slots must stay filled. A displayed item
        // first plays its "Back" animation. Items in required slots stay on.
        if (doll.HasItemEquipped(item))
        {
            if (CanUnequipItemWithoutReplacement(item))
            {
                var willRemoveItem  = doll.GetDisplayedItemEquipped(item);
                if (willRemoveItem != null)
                {
                    Animator anim = willRemoveItem.GetComponent<Animator>();
                    anim.SetBool("Back", true);
                    StartCoroutine(UnequipAfterReset(willRemoveItem,item));
                }
                else
                {
                    doll.UnequipItem(item);
                    itemClickFlag = false;
                }
                
            }
            else
            {
                itemClickFlag = false;
            }
        }
        else
        {
            EquippableItem equippedItem = doll.EquipItem(item);
            AudioUtils.PlaySound(GetComponent<AudioSource>(), audioItemEquipped);

            // Range(0, 6) returns 0 to 5, so the extra voice line plays on about one equip in six.
            if (UnityEngine.Random.Range(0, 6) == 3)
            {
                PlayRandomEffectSound();
            }

            if(CanUnequipItemWithoutReplacement(item))
            {
                equippedItem.startTarget();

                // Removable items aim at the world point of the current tap and then run their
                // animation and sparkle. Items in required slots just sparkle in place, and hair
                // also has its animator enabled.
                equippedItem.target = Game.GetCurrentPlatformClickPosition(Camera.main);
                equippedItem.startTarget();

                Animator anim = equippedItem.GetComponent<Animator>();
                anim.SetBool("Back", false);
                StartCoroutine(animAndShin(anim, equippedItem.gameObject));
                itemClickFlag = false;
            }
            else
            {
                if(equippedItem.name.StartsWith("hair"))
                {
                    Animator anim = equippedItem.GetComponent<Animator>();
                    anim.enabled = true;
                }
                Shining(equippedItem.gameObject, 1.0f);
                itemClickFlag = false;
            }
        }
        RefreshEquipStateOfItemsPanel();
    }

    /// <summary>
    /// Loops only over the selected group's items. The pool always has at least that many buttons
    /// after PopulateItemsButtons.
    /// </summary>
    private void RefreshEquipStateOfItemsPanel()
    {
        for (int i = 0; i < itemsInSelectedGroup.Length; i++)
        {
            btnItems[i].GetComponent<Image>().sprite = doll.HasItemEquipped(itemsInSelectedGroup[i]) ? btn_item_equipped : btn_item;
        }
    }

    /// <summary>
    /// Equips the shared defaults, then the doll's own defaults, then updates the button
    /// highlights.
    /// </summary>
    private void EquipDefaultItems()
    {
        foreach (EquippableItem item in itemsEquippedByDefault)
        {
            doll.EquipItem(item);
        }
        doll.EquipDefaultDollSpecificItems();
        RefreshEquipStateOfItemsPanel();
    }



    public void MakeScreenshotToGallery()
    {

        CallMakeScreenshotToGallery();
    }

    /// <summary>
    /// On platforms other than Android the check always passes. On Android, a missing permission
    /// only triggers the request, and the player must press again after granting it.
    /// </summary>
    private void CallMakeScreenshotToGallery()
    {
        if (CheckPermissions())
        {
            AudioUtils.PlaySound(GetComponent<AudioSource>(), audioMakeScreenshot);
            StartCoroutine(MakeScreenshotToGalleryCoroutine());
        }
        else
        {
            OnGrantButtonPress();
        }
    }

    /// <summary>
    /// Old listeners are removed so repeated popups don't share the file more than once. A null
    /// path makes the share button do nothing.
    /// </summary>
    public void ShowScreenshotStatusPopup(string msg, string path)
    {
        popupScreenshot.SetActive(true);
        Text textStatus = popupScreenshot.GetComponentInChildren<Text>();
        textStatus.text = msg;
        Button btnShare = popupScreenshot.transform.Find("ShareButton").GetComponent<Button>();
        btnShare.onClick.RemoveAllListeners();
        btnShare.onClick.AddListener(() =>
        {
            if (path != null)
            {
                NativeShare.Share(path, "DressUp Photo", string.Empty, true, Application.identifier + ".UnitySSContentProvider");
            }
        });
        btnShare.Select();
    }

    /// <summary>
    /// Restores the panels that MakeScreenshotToGalleryCoroutine hid, and the ad panel unless ads
    /// are removed.
    /// </summary>
    public void CloseScreenshotStatusPopup()
    {
        InterstitialAds.Show();
        topButtons.SetActive(true);
        panelItemGroups.SetActive(true);
        panelItems.SetActive(true);
        if (!Purchaser.isRemoveAds())
        {
            adsPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the ads, panels and the whole canvas so the capture shows only the scene. The file
    /// name is the time to the second, for example "20240101120000.png". The 5-second timeout is
    /// started by name so OnScreenshotSaved can stop it by name.
    /// </summary>
    private IEnumerator MakeScreenshotToGalleryCoroutine()
    {
        AdSmartManager.Hide();
        panelItemGroups.SetActive(false);
        panelItems.SetActive(false);
        topButtons.SetActive(false);
        if (!Purchaser.isRemoveAds())
        {
            adsPanel.SetActive(false);
        }
        canvas.gameObject.SetActive(false);

        string sTimestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
        string sFileName = sTimestamp + ".png";

        ScreenshotManager.ScreenshotFinishedSaving += OnScreenshotSaved;
        StartCoroutine("ScreenshotSaveTimeoutCoroutine");
        StartCoroutine(ScreenshotManager.Save(sFileName, screenshotsAlbumName, true));
        yield return null;
    }

    /// <summary>
    /// Runs when the save finishes. It stops the timeout and unsubscribes first, so only one of the
    /// two endings runs, then restores the canvas. In builds that aren't release, the message also
    /// shows the full path.
    /// </summary>
    private void OnScreenshotSaved(string path)
    {
        StopCoroutine("ScreenshotSaveTimeoutCoroutine");
        ScreenshotManager.ScreenshotFinishedSaving -= OnScreenshotSaved;
        canvas.gameObject.SetActive(true);
        AdSmartManager.Show();

        string msg = "Screenshot was successfully saved in album '" + screenshotsAlbumName + "'. Share it now?";
        if (!GameVersion.RELEASE)
        {
            msg += "\n\nFull file path:\n" + path;
        }
        ShowScreenshotStatusPopup(msg, path);
    }

    /// <summary>
    /// If no save event arrives within 5 seconds, unsubscribes, restores the canvas and UI and
    /// reports that saving failed.
    /// </summary>
    private IEnumerator ScreenshotSaveTimeoutCoroutine()
    {
        yield return new WaitForSeconds(5);
        ScreenshotManager.ScreenshotFinishedSaving -= OnScreenshotSaved;
        canvas.gameObject.SetActive(true);
        AdSmartManager.Show();
        ShowNotify("Failed to save screenshot");
        CloseScreenshotStatusPopup();
    }

    /// <summary>
    /// Converts the screen point with this object's camera, then picks the hit sprite with the
    /// highest sorting order. It returns null when no hit collider has a SpriteRenderer.
    /// </summary>
    private SpriteRenderer GetFrontmostSpriteAtTapPos(Vector3 tapPos)
    {
        Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint(tapPos);
        Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(worldPos.x, worldPos.y));
        return GetFrontmostSpriteFromColliders(colliders);
    }

    private SpriteRenderer GetFrontmostSpriteFromColliders(Collider2D[] colliders)
    {
        SpriteRenderer frontmostSprite = null;
        foreach (Collider2D collider in colliders)
        {
            SpriteRenderer otherSprite = collider.GetComponent<SpriteRenderer>();
            if (null != otherSprite)
            {
                // A strict greater-than means the first sprite found wins ties.
                if (null == frontmostSprite || otherSprite.sortingOrder > frontmostSprite.sortingOrder)
                {
                    frontmostSprite = otherSprite;
                }
            }
        }
        return frontmostSprite;
    }

    public void OnBtnMoreGamesPressed()
    {
        WebLinks.OpenMoreGames();
    }

    public void OnBtnGiveRatingPressed()
    {
        WebLinks.RateGame();
    }

    /// <summary>
    /// Destroys both dolls, returns to doll selection and shows an interstitial. gameLevel and
    /// currentPrefabDoll are kept.
    /// </summary>
    public void OnBtnResetPressed()
    {

        if (null != doll)
        {
            Destroy(doll.gameObject);
        }

        if (null != tempDoll)
        {
            Destroy(tempDoll.gameObject);
        }

        tempDoll = null;
        doll = null;


        ResetDressUp(false);
        InterstitialAds.Show();
    }

    /// <summary>
    /// Returns false as soon as any needed slot is in slotsThatCantBeEmpty, and true when it has
    /// none.
    /// </summary>
    private bool CanUnequipItemWithoutReplacement(EquippableItem item)
    {
        foreach (Slot neededSlot in item.neededSlots)
        {
            if (Array.IndexOf(slotsThatCantBeEmpty, neededSlot) != -1)
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckPermissions()
    {
        if (Application.platform != RuntimePlatform.Android) return true;
        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }

    /// <summary>
    /// Either answer only shows a notice. The screenshot is not retried automatically.
    /// </summary>
    public void OnGrantButtonPress()
    {
        AndroidPermissionsManager.RequestPermission(new[] { STORAGE_PERMISSION },
            new AndroidPermissionCallback(
                (string grantedPermission) =>
                {
                    ShowNotify("Great! Permission Granted, please try again to save photos");
                },
                (string deniedPermission) =>
                {
                    ShowNotify("Missing permission to save photos, please grant the permission first");
                }
            ));
    }

    public void LoadScenes(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
