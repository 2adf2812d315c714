/*
 * Runs a doll drawing and dress-up scene in Unity. On wake it finds the UI objects, wires the
 * buttons, loads sounds and starts a delayed update check; on Start it either restores a saved
 * game or shows the doll picker. Starting a doll instantiates its prefab into a shapes container
 * and equips default items plus one random item per group; each non-background item becomes a
 * colourable ShapePart with an outlined clone as its child. Saving stores a middle-camera capture,
 * a thumbnail, the camera zoom and position, and the doll's data, which loading rebuilds.
 * tempDoll, currentPrefabDoll and isRotation180 are set when a doll starts and reused by save,
 * refresh and next level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ricimi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IndieStudio.DrawingAndColoring.Logic;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(TouchScreen))]
public class DrawMode : Game
{

    /// <summary>
    /// Checked only on Android by CheckPermissions, and requested by OnGrantButtonPress when
    /// missing.
    /// </summary>
    private const string STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

    [AutoLink]
    TouchScreen touchScreen;
    GameObject canvas;
    GameObject panelDollSelection;

    /// <summary>
    /// Compared against tempDoll by CalculateLevelAndNext, and destroyed with it on reset, refresh
    /// and next level.
    /// </summary>
    Doll doll;

    /// <summary>
    /// RandomAll picks one item from each non-empty group. When a save is rebuilt, only items whose
    /// names are keys in the saved item dictionary are equipped.
    /// </summary>
    public EquippableItemGroup[] itemGroups;

    public Sprite btn_item;
    public Sprite btn_item_equipped;
    public Sprite btn_item_group;
    public Sprite btn_item_group_selected;

    /// <summary>
    /// Equipped on every new temp doll before the random items, without the outline treatment those
    /// items get.
    /// </summary>
    [CanBeEmpty]
    public EquippableItem[] itemsEquippedByDefault;
    /// <summary>
    /// Read by CanUnequipItemWithoutReplacement.
    /// </summary>
    [CanBeEmpty]
    public Slot[] slotsThatCantBeEmpty;
    public bool humanSoundEffect = true;
    AudioClip audioMakeScreenshot;
    AudioClip audioItemEquipped;
    AudioClip startDollSound;
    AudioClip audioFail;

    EquippableItem displayedItemToUnequip;

    public string screenshotsAlbumName = "Dress Up";

    GameObject popupUpdate;
    GameObject topButtons;
    GameObject popupScreenshot;
    GameObject popupExit;
    GameObject starParticle;
    GameObject adsPanel;

    /// <summary>
    /// Static so that the static ShowNotify can reach it; it holds whatever the most recent
    /// instance found in SetUpFirstLaunch.
    /// </summary>
    static GameObject popupNotify;

    private Object[] soundEffectList;

    /// <summary>
    /// The doll actually built on screen; SaveMyGame serialises it, and DestroyDoll clears it.
    /// </summary>
    Doll tempDoll;
    /// <summary>
    /// Filled by RandomAll with one item per non-empty group, in the order produced by Shuffle.
    /// </summary>
    EquippableItem[] itemsEquippedTempDoll;

    /// <summary>
    /// Starts at 1 and only BtnGoToNextLevel increases it.
    /// </summary>
    int gameLevel = 1;

    GameObject statusPanel;

    ModeHelper modeHelper;

    GameObject drawCanvas;

    string saveGameName;

    /// <summary>
    /// Renders the "MiddleCamera" layer that dolls and items are moved to; it is the source for the
    /// saved drawing and the saved zoom and position.
    /// </summary>
    Camera midCamera;

    /// <summary>
    /// Kept so refresh and next level can rebuild the same doll without the picker.
    /// </summary>
    Object currentPrefabDoll;

    /// <summary>
    /// Set from a doll button's child rotation or from a saved doll rotation. When true, new dolls
    /// are turned 180° on Y and outline children are mirrored.
    /// </summary>
    bool isRotation180;

    /// <summary>
    /// Waits the current layer-0 state's length plus its normalizedTime (for example 1 s + 0.2 =
    /// 1.2 s). It then destroys the button clone and re-enables the top buttons' animator, which
    /// RectReset disabled, to play "Showing".
    /// </summary>
    public IEnumerator startNow(Animator anim, GameObject go)
    {
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length +
                                        anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
        UnityEngine.Object.Destroy(go);
        Animator topButtonsAnim = topButtons.GetComponent<Animator>();
        topButtonsAnim.enabled = true;
        topButtonsAnim.Play("Showing");
        yield return null;
    }


    /// <summary>
    /// midCamera and drawCanvas are looked up here, after OnAwake has built the rest of the UI. A
    /// pending save name restores that game; otherwise a first-time reset shows the doll picker.
    /// </summary>
    protected override void Start()
    {
        midCamera = GameObject.Find("MiddleCamera").GetComponent<Camera>();
        drawCanvas = GameObject.Find("DrawCanvas");
        if (GAME_SAVE_NAME_TO_LOAD != null )
        {
            drawCanvas.SetActive(true);
            LoadMyGame();
        }
        else
        {
            ResetDressUp(true);
        }
    }

    private int dollZoomCount;

    GameObject uiCanvasGameObject;
    /// <summary>
    /// Hides the three canvases and waits for the end of the frame so the hidden state has been
    /// rendered, then captures midCamera. Because SaveMyGame starts it as a coroutine, it finishes
    /// after SaveMyGame returns, and it reads saveGameName at that later point.
    /// </summary>
    IEnumerator capture()
    {
        GameObject shapesCanvas = GameObject.Find("ShapesCanvas");
        GameObject uiCanvas = GameObject.Find("UICanvas");
        GameObject mainCanvas = GameObject.Find("Canvas");

        shapesCanvas.SetActive(false);
        uiCanvas.SetActive(false);
        mainCanvas.SetActive(false);


        yield return new WaitForEndOfFrame();
        Texture2D texture = zzTransparencyCapture.captureScreenshot(midCamera);
        GameSaveController.SaveMyDraw(saveGameName, texture);
        shapesCanvas.SetActive(true);
        uiCanvas.SetActive(true);
        mainCanvas.SetActive(true);
    }


    public void SaveMyGame()
    {
        // The name is stored in a field before the capture starts, because capture reads it on a
        // later frame.
        saveGameName = GetSaveName(string.Empty);
        StartCoroutine(capture());

        GameSaveModel gameSave = new GameSaveModel();
        gameSave.dollSave = tempDoll.GetDollForSave();
        gameSave.cameraZoom = midCamera.orthographicSize;
        gameSave.cameraPosition = midCamera.transform.position;
        // The thumbnail comes from a separate "ThumbCamera" through its ScreenRecorder, not from
        // the capture coroutine.
        Texture2D thumb = GameObject.Find("ThumbCamera").GetComponent<ScreenRecorder>().TakeTheThumb();
        GameSaveController.SaveMyGame(saveGameName, gameSave, thumb);
        ShowNotify("Your doll has been saved to Gallery!");
        IndieStudio.DrawingAndColoring.Logic.InterstitialAds.Show();
    }

    public void LoadMyGame()
    {
        // Does nothing unless a name is pending and a save exists under it.
        if (Game.GAME_SAVE_NAME_TO_LOAD != null && GameSaveController.ExistsGame(Game.GAME_SAVE_NAME_TO_LOAD))
        {
            GameSaveModel gameSave = GameSaveController.LoadMyGame(Game.GAME_SAVE_NAME_TO_LOAD);
            var shape = FindObjectOfType<SpriteFullSize>();
            shape.gameObject.SetActive(true);
            // The camera is restored before the doll is built, so the doll appears in the saved
            // view.
            midCamera.orthographicSize = gameSave.cameraZoom;
            midCamera.transform.position = gameSave.cameraPosition;
            StartGameWithDollSave(gameSave.dollSave.dollName, gameSave);
            Texture2D drawTexture = GameSaveController.LoadMyDraw(Game.GAME_SAVE_NAME_TO_LOAD);
            // Uses the whole texture with a centred pivot, so the drawing lines up on the
            // full-size sprite.
            Sprite sprite = Sprite.Create(drawTexture, new Rect(0, 0, drawTexture.width, drawTexture.height),
                new Vector2(0.5f, 0.5f));
            shape.SetRenderer(sprite);
            // The two-argument Vector3 sets z to 0; only x and y follow the saved camera position.
            GameObject.Find("DrawCanvas").transform.position = new Vector3(gameSave.cameraPosition.x, gameSave.cameraPosition.y);
            // Cleared so that a later Start doesn't restore the same save again.
            Game.GAME_SAVE_NAME_TO_LOAD = null;
        }
    }


    /// <summary>
    /// Resets scale to 1, then scales to fractions of the camera's view. The view height is
    /// orthographicSize × 2; the width follows the screen aspect. For example, size 5 gives 10
    /// units high; on 1920×1080 that is about 17.78 units wide. A 4-unit-wide sprite with
    /// fitToScreenWidth 1 gets x scale 4.44, or 2.22 with 2. A zero argument leaves that axis at 1.
    /// </summary>
    private void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth,
        int fitToScreenHeight)
    {
        var sr = theSprite.GetComponent<SpriteRenderer>();
        theSprite.transform.localScale = new Vector3(1, 1, 1);
        float width = sr.sprite.bounds.size.x;
        float height = sr.sprite.bounds.size.y;

        float worldScreenHeight = (float) (theCamera.orthographicSize * 2.0);
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;


        if (fitToScreenWidth != 0)
        {
            Vector2 sc = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
            theSprite.transform.localScale = sc;
        }

        if (fitToScreenHeight != 0)
        {
            Vector2 sc = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
            theSprite.transform.localScale = sc;
        }
    }


    /// <summary>
    /// Rebuilds a saved doll from the prefab "Dolls/" + dollName. A quaternion's y component is
    /// non-zero for any Y turn other than 0 (180° gives y = 1), which marks a mirrored doll.
    /// </summary>
    public void StartGameWithDollSave(string dollName, GameSaveModel gameSave)
    {
        if (gameSave.dollSave.rotation.y != 0)
        {
            isRotation180 = true;
        }
        currentPrefabDoll = Resources.Load<GameObject>("Dolls/" + dollName);
        panelDollSelection.SetActive(false);
        AudioUtils.PlaySound(GetComponent<AudioSource>(), startDollSound);
        BeginGameData();
        tempDoll = ((GameObject) UnityEngine.Object.Instantiate(currentPrefabDoll)).GetComponent<Doll>();
        // Putting the doll on the MiddleCamera layer makes midCamera render it. The +30 on the
        // "Outline" sorting layer keeps the doll above lower-ordered sprites there.
        tempDoll.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");
        SpriteRenderer sr = tempDoll.gameObject.GetComponent<SpriteRenderer>();
        sr.sortingLayerName = "Outline";
        sr.sortingOrder = sr.sortingOrder + 30;
        // The shapes container is the first child of the first child of drawShapes. Everything
        // built is parented here, which is how DestroyDoll and the refresh methods find it to
        // clear it.
        Transform shapes = modeHelper.drawShapes.transform.GetChild(0).GetChild(0);
        tempDoll.gameObject.transform.SetParent(shapes);
        tempDoll.gameObject.transform.rotation = gameSave.dollSave.rotation;
       
        foreach (var group in itemGroups)
        {
            foreach (var item in group.items)
            {
                // ContainsKey is checked first, so the later dictionary lookups for this item
                // always succeed.
                if (gameSave.dollSave.dollItems.ContainsKey(item.name))
                {
                    EquippableItem itemEquip = tempDoll.EquipItem(item);
                    SpriteRenderer srItemEquip = itemEquip.gameObject.GetComponent<SpriteRenderer>();
                    srItemEquip.sortingOrder = srItemEquip.sortingOrder + 30;
                    srItemEquip.sortingLayerName = "Outline";
                    // Names starting with "bg_" are backgrounds and stay flat. Every other item
                    // becomes a ShapePart with an outline child.
                    if (!item.name.StartsWith("bg_"))
                    {
                        itemEquip.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");
                        // The clone is made before ShapePart is added, so the outline child has no
                        // ShapePart. It is drawn with the FilledOutline material while the parent
                        // uses Normal.
                        EquippableItem childItem =
                            UnityEngine.Object.Instantiate(itemEquip.gameObject).GetComponent<EquippableItem>();
                        itemEquip.transform.SetParent(shapes);
                        itemEquip.gameObject.AddComponent<ShapePart>();
                        srItemEquip.material = Resources.Load<Material>("Mat/Normal");
                        SpriteRenderer newSR = childItem.gameObject.GetComponent<SpriteRenderer>();
                        newSR.sortingLayerName = "Outline";
                        newSR.material = Resources.Load<Material>("Mat/FilledOutline");
                        Destroy(newSR.GetComponent<PolygonCollider2D>());
                        newSR.transform.SetParent(itemEquip.transform);
                        childItem.gameObject.AddComponent<SpriteOutliner>();
                        newSR.transform.position = itemEquip.transform.position;
                        var itemSave = gameSave.dollSave.dollItems[item.name];
                        // Black is treated as "no saved colour", so the ShapePart keeps its
                        // default target colour.
                        if (itemSave.color != Color.black)
                        {
                            itemEquip.GetComponent<ShapePart>().targetColor = itemSave.color;
                        }

                        if (isRotation180)
                        {
                            // The -180 on y mirrors the outline to match a turned doll.
                            childItem.transform.rotation = Quaternion.Euler(new Vector3(0f, -180f, 0f));
                        }
                    }
                    else
                    {
                        // Replaces the "Outline" layer set above; the background becomes
                        // GameManager's current background.
                        srItemEquip.sortingLayerName = "Background";
                        itemEquip.transform.SetParent(shapes);
                        GameManager gameManager = FindObjectOfType<GameManager>();
                        gameManager.currentBg = itemEquip.gameObject;
                        var itemSave = gameSave.dollSave.dollItems[item.name];
                        if (itemSave.color != Color.black)
                        {
                            // Switches to the colour background only when a colour was saved; the
                            // random path always switches.
                            gameManager.SwichToColorBg();
                            itemEquip.GetComponent<ShapePart>().targetColor = itemSave.color;
                        }
                    }
                }
            }
        }

        // In BFF mode, saved keys with the "right_girl_" prefix are loaded directly from "Dolls/"
        // rather than from the item groups. They get the layer and sorting changes but no outline
        // clone.
        if (modeHelper.isBFF)
        {
            foreach (var keyValuePair in gameSave.dollSave.dollItems)
            {
                if (keyValuePair.Key.StartsWith("right_girl_"))
                {
                    EquippableItem item = Resources.Load<EquippableItem>("Dolls/" + keyValuePair.Key);
                    EquippableItem itemEquip = tempDoll.EquipItem(item);
                    itemEquip.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");
                    SpriteRenderer srItemEquip = itemEquip.gameObject.GetComponent<SpriteRenderer>();
                    srItemEquip.sortingOrder = srItemEquip.sortingOrder + 30;
                    srItemEquip.sortingLayerName = "Outline";
                }
            }
        }
    }
    /// <summary>
    /// Clears the helper's shape screen, both dolls and every child of the shapes container.
    /// Object.Destroy takes effect at the end of the frame, so destroying children while iterating
    /// them doesn't disturb the loop.
    /// </summary>
    public void DestroyDoll()
    {
        modeHelper.CleanCurrentShapeScreen();
        if (null != doll)
        {
            UnityEngine.Object.Destroy(doll.gameObject);
        }
        if (null != tempDoll)
        {
            UnityEngine.Object.Destroy(tempDoll.gameObject);
        }
        tempDoll = null;
        doll = null;
        Transform shapes = modeHelper.drawShapes.transform.GetChild(0).GetChild(0);
        foreach (Transform child in shapes)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    public void DollSelectClick(Button dollButton)
    {
        // A button named "ButtonDoll3" starts the prefab "doll_3".
        var dollName = dollButton.name.Replace("ButtonDoll", String.Empty);
        StartGameWithDollName("doll_"+ dollName, dollButton);
    }

    public void StartGameWithDollName(string dollName, Button dollButton = null)
    {
        var prefabDoll = Resources.Load<GameObject>("Dolls/" + dollName);
        // A missing prefab leaves the picker showing and does nothing else.
        if (prefabDoll)
        {
            StartGameWithDoll(prefabDoll, dollButton);
        }
    }

    public void RandomAll()
    {
        // Keyed by group name, so groups that share a name keep only the last pick.
        Dictionary<string, EquippableItem> itemsGroupsRandomed = new Dictionary<string, EquippableItem>();
        foreach (var group in itemGroups)
        {
            if (group.items == null || group.items.Length <= 0) continue;
            // Unity's int Random.Range excludes its upper bound, so any item of a group can be
            // picked; a group with one item always yields index 0.
            int randomItem = UnityEngine.Random.Range(0, group.items.Length);
            itemsGroupsRandomed[group.name] = group.items[randomItem];
        }
        itemsGroupsRandomed = itemsGroupsRandomed.Shuffle();
        // Sized to the key count so that CopyTo fills the array exactly.
        itemsEquippedTempDoll = new EquippableItem[itemsGroupsRandomed.Keys.Count];
        itemsGroupsRandomed.Values.CopyTo(itemsEquippedTempDoll, 0);
    }

    /// <summary>
    /// Defaults are equipped first, then the doll's own specific items. In BFF mode those are
    /// equipped here so that "right_girl_" items can be moved to the MiddleCamera layer and the
    /// Outline layer.
    /// </summary>
    void EquipDefaultItemsForTempDoll()
    {
        foreach (EquippableItem item in itemsEquippedByDefault)
        {
            tempDoll.EquipItem(item);
        }

        if (modeHelper.isBFF)
        {
            foreach (var defaultDollSpecificItem in tempDoll.defaultDollSpecificItems)
            {
                var itemEquip = tempDoll.EquipItem(defaultDollSpecificItem);
                if (defaultDollSpecificItem.name.StartsWith("right_girl_"))
                {
                    itemEquip.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");
                    SpriteRenderer srItemEquip = itemEquip.gameObject.GetComponent<SpriteRenderer>();
                    srItemEquip.sortingOrder = srItemEquip.sortingOrder + 30;
                    srItemEquip.sortingLayerName = "Outline";
                }
            }
        }
        else
        {
            tempDoll.EquipDefaultDollSpecificItems();
        }
    }

    /// <summary>
    /// The order matters. Items are picked before the doll exists; the doll is turned before
    /// anything is equipped; defaults go on before the random items. The random items then get the
    /// same outline or background treatment as in StartGameWithDollSave.
    /// </summary>
    public void EquipForTempDoll(Object prefabDoll)
    {
        RandomAll();
        tempDoll = ((GameObject) UnityEngine.Object.Instantiate(prefabDoll)).GetComponent<Doll>();
        if (isRotation180)
        {
            // The two-argument Vector3 leaves z at 0, giving a pure 180° turn on Y.
            tempDoll.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f));
        }
        EquipDefaultItemsForTempDoll();
        tempDoll.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");
        SpriteRenderer srDoll = tempDoll.gameObject.GetComponent<SpriteRenderer>();
        srDoll.sortingLayerName = "Outline";
        srDoll.sortingOrder = srDoll.sortingOrder + 30;
        Transform shapes = modeHelper.drawShapes.transform.GetChild(0).GetChild(0);
        tempDoll.gameObject.transform.SetParent(shapes);

        foreach (EquippableItem item in itemsEquippedTempDoll)
        {
            EquippableItem itemEquip = tempDoll.EquipItem(item);
            SpriteRenderer srItemEquip = itemEquip.gameObject.GetComponent<SpriteRenderer>();
            srItemEquip.sortingOrder = srItemEquip.sortingOrder + 30;
            srItemEquip.sortingLayerName = "Outline";
            if (!item.name.StartsWith("bg_"))
            {
                itemEquip.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");
                EquippableItem childItem =
                    UnityEngine.Object.Instantiate(itemEquip.gameObject).GetComponent<EquippableItem>();
                itemEquip.transform.SetParent(shapes);
                itemEquip.gameObject.AddComponent<ShapePart>();
                srItemEquip.material = Resources.Load<Material>("Mat/Normal");
                SpriteRenderer newSR = childItem.gameObject.GetComponent<SpriteRenderer>();
                newSR.sortingLayerName = "Outline";
                newSR.material = Resources.Load<Material>("Mat/FilledOutline");
                Destroy(newSR.GetComponent<PolygonCollider2D>());
                newSR.transform.SetParent(itemEquip.transform);
                childItem.gameObject.AddComponent<SpriteOutliner>();
                newSR.transform.position = itemEquip.transform.position;

                if (isRotation180)
                {
                    childItem.transform.rotation = Quaternion.Euler(new Vector3(0f, -180f, 0f));
                }
            }
            else
            {
                srItemEquip.sortingLayerName = "Background";
                itemEquip.transform.SetParent(shapes);
                GameManager gameManager = FindObjectOfType<GameManager>();
                gameManager.currentBg = itemEquip.gameObject;
                gameManager.SwichToColorBg();
            }
        }
        
        Shining(tempDoll.gameObject, 2f);

        AudioUtils.PlaySound(GetComponent<AudioSource>(), audioItemEquipped);
    }

    /// <summary>
    /// Spawns the star particle prefab at the object and emits from a mesh built from its sprite.
    /// maxParticles is the sprite width clamped to 1–5, truncated, times 4: width 0.5 gives 4,
    /// width 3.7 gives 12, width 9 gives 20. The effect is destroyed after duration seconds.
    /// </summary>
    public void Shining(GameObject equipItem, float duration = 2f)
    {
        GameObject passingStar =
            UnityEngine.Object.Instantiate(starParticle, equipItem.transform.position, equipItem.transform.rotation);
        ParticleSystem particles = passingStar.GetComponent<ParticleSystem>();
        var main = particles.main;
        var shape = particles.shape;
        SpriteRenderer sr = equipItem.GetComponent<SpriteRenderer>();
        shape.mesh = SpriteToMesh(sr.sprite);
        main.maxParticles = ((int) Mathf.Clamp(sr.bounds.size.x, 1, 5)) * 4;
        UnityEngine.Object.Destroy(passingStar, duration);
    }

    /// <summary>
    /// Sprite vertices are Vector2 and become Vector3 with z = 0; ushort triangle indices are
    /// widened to int.
    /// </summary>
    Mesh SpriteToMesh(Sprite sprite)
    {
        return new Mesh
        {
            vertices = Array.ConvertAll(sprite.vertices, i => (Vector3)i),
            uv = sprite.uv,
            triangles = Array.ConvertAll(sprite.triangles, i => (int)i)
        };
    }

    void LoadResources()
    {
        // Every clip under "Sound/CuteGirl" is a candidate for PlayRandomEffectSound.
        soundEffectList = Resources.LoadAll("Sound/CuteGirl", typeof(AudioClip));
        audioMakeScreenshot = Resources.Load("Sound/make_screenshot", typeof(AudioClip)) as AudioClip;
        audioItemEquipped = Resources.Load("Sound/magic_tick", typeof(AudioClip)) as AudioClip;
        startDollSound = Resources.Load("Sound/magic", typeof(AudioClip)) as AudioClip;
        audioFail = Resources.Load("Sound/fail", typeof(AudioClip)) as AudioClip;
        starParticle = Resources.Load("Prefab/starItem", typeof(GameObject)) as GameObject;
    }

    protected override void Update()
    {
        base.Update();
        // Escape (the Android back key) opens the exit popup; a second press while it is open does
        // nothing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!popupExit.activeInHierarchy)
            {
                popupExit.SetActive(true);
            }
        }
    }

    public static void ShowNotify(string text)
    {
        // Expects a child named "Text" holding a UI Text.
        popupNotify.transform.Find("Text").GetComponent<Text>().text = text;
        popupNotify.SetActive(true);
    }


    /// <summary>
    /// The animator is disabled and rebound first, so it can't overwrite the anchored y of -500 set
    /// afterwards. startNow later re-enables it.
    /// </summary>
    public void RectReset(GameObject go)
    {
        Animator anim = go.GetComponent<Animator>();
        RectTransform rect = go.GetComponent<RectTransform>();
        float topButtonInitPos = -500;

        anim.enabled = false;
        anim.Rebind();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, topButtonInitPos);
    }

    /// <summary>
    /// For each "ButtonDoll&lt;number&gt;" image, a copy is placed under the button with its Button
    /// removed; the original is made fully transparent but keeps taking clicks. Outside BFF,
    /// even-numbered copies are turned 180° on Y, and StartGameWithDoll later reads this turn to
    /// set isRotation180.
    /// </summary>
    private void SetupDollButtons()
    {
        Image[] buttons = panelDollSelection.GetComponentsInChildren<Image>();
        foreach (var button in buttons)
        {
            if (button.gameObject.name.StartsWith("ButtonDoll"))
            {
                // int.Parse throws if the text after "ButtonDoll" isn't an integer.
                var buttonNumber = int.Parse(button.name.Replace("ButtonDoll", string.Empty));
                if (!button.gameObject.name.EndsWith("(Clone)")) 
                {
                    button.sprite = Resources.Load<Sprite>("DollIcons/portrait_" + buttonNumber);
                }

                // Created without keeping the world position, then moved onto the button.
                // Instantiate adds "(Clone)" to its name, so the name becomes
                // "ButtonDoll<n>(Clone)_copy".
                GameObject buttonDollAnim = Instantiate(button.gameObject, button.transform, false);
                buttonDollAnim.transform.position = button.transform.position;
                buttonDollAnim.name = buttonDollAnim.name + "_copy";
                button.color = new Color(255, 255, 255, 0);
                Destroy(buttonDollAnim.GetComponent<Button>());
                if (!modeHelper.isBFF && buttonNumber % 2 == 0)
                {
                    buttonDollAnim.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f));
                }
            }
        }
    }

    /// <summary>
    /// Runs from OnAwake, so every object Start and ResetDressUp rely on is found before they run.
    /// </summary>
    private void SetUpFirstLaunch()
    {
        modeHelper = GetComponent<ModeHelper>();
        LoadResources();
        canvas = GameObject.Find("Canvas");
        adsPanel = GameObject.Find("AdsPanel");
        statusPanel = canvas.transform.Find("StatusPanel").gameObject;
        panelDollSelection = canvas.transform.Find("PanelDollSelection").gameObject;
        SetupDollButtons();
        popupNotify = canvas.transform.Find("PopupNotify").gameObject;
        popupExit = canvas.transform.Find("PopupExit").gameObject;
        popupExit.transform.Find("ButtonExit").GetComponent<Button>().onClick.AddListener(()=>
        {
            popupExit.SetActive(false);
            OnClosePressed();
        });
        popupUpdate = canvas.transform.Find("PopupUpdate").gameObject;
        topButtons = canvas.transform.Find("TopButtons").gameObject;
        topButtons.transform.Find("BtnActions").Find("BtnMakeScreenshotToGallery").GetComponent<Button>().onClick
            .AddListener(MakeScreenshotToGallery);
        topButtons.transform.Find("BtnActions").Find("BtnReset").GetComponent<Button>().onClick
            .AddListener(OnBtnResetPressed);
        topButtons.transform.Find("BtnGiveRating").GetComponent<Button>().onClick
            .AddListener(OnBtnGiveRatingPressed);
        topButtons.transform.Find("BtnMoreGames").GetComponent<Button>().onClick
            .AddListener(OnBtnMoreGamesPressed);
        popupScreenshot = canvas.transform.Find("PopupScreenshot").gameObject;
        popupScreenshot.transform.Find("Button").GetComponent<Button>().onClick
            .AddListener(CloseScreenshotStatusPopup);
        // With ads removed, the actions group moves down 35 units and both side panels' bottom
        // offsets become 130.
        if (Purchaser.isRemoveAds())
        {
            RectTransform rectTransform = topButtons.transform.Find("BtnActions").GetComponent<RectTransform>();
            rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y - 35, rectTransform.localPosition.z);
            modeHelper.leftPanel.offsetMin = new Vector2(modeHelper.leftPanel.offsetMin.x, 130);
            modeHelper.rightPanel.offsetMin = new Vector2(modeHelper.rightPanel.offsetMin.x, 130);
        }

        StartCoroutine(CheckUpdateGame());
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        SetUpFirstLaunch();
    }

    /// <summary>
    /// On the first call the screenshot popup is left alone. Later calls hide it, along with the
    /// status, the top buttons and the drawing canvas, and show the picker.
    /// </summary>
    void ResetDressUp(bool first = false)
    {
        drawCanvas.SetActive(false);
        if (!first)
        {
            popupScreenshot.SetActive(false);
        }
        HideStatus();
        RectReset(topButtons);
        panelDollSelection.SetActive(true);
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
            // The int overload excludes the maximum, so any clip in the list can play; an empty
            // list makes the range (0, 0), which returns 0 and then indexes out of range.
            AudioClip clip = soundEffectList[UnityEngine.Random.Range(0, soundEffectList.Length)] as AudioClip;
            AudioUtils.PlaySound(GetComponent<AudioSource>(), clip);
        }
    }

    /// <summary>
    /// With a doll button, isRotation180 is read from the button's second child. A transparent
    /// clone of the button is placed in the main canvas. If the button's animated copy is found and
    /// active, it is moved onto the clone and replayed, and startNow destroys the clone once the
    /// animation ends.
    /// </summary>
    public void StartGameWithDoll(Object prefabDoll, Button goCurrent = null)
    {
        drawCanvas.SetActive(true);
        currentPrefabDoll = prefabDoll;
        if (goCurrent != null && goCurrent.name.StartsWith("ButtonDoll"))
        {
           
            // Any non-zero quaternion y means the copy was turned, for example the 180° turn
            // SetupDollButtons gives even-numbered dolls.
            if (goCurrent.transform.GetChild(1).rotation.y != 0)
            {
                isRotation180 = true;
            }
            else
            {
                isRotation180 = false;
            }

            GameObject goClone = Instantiate(goCurrent.gameObject, canvas.transform);
            goClone.transform.position = goCurrent.gameObject.transform.position;

            Destroy(goClone.GetComponent<Button>());
            // Saved here and restored after the clone and copy are repositioned.
            Quaternion rotation = goClone.transform.rotation;
            
            panelDollSelection.SetActive(false);
            goClone.GetComponent<Image>().sprite = null;
            goClone.GetComponent<Image>().color = new Color(255, 255, 255, 0);
            // This name matches the copy that SetupDollButtons made under this button.
            GameObject goCopy = GameObject.Find(goCurrent.name + "(Clone)_copy");
            if (goCopy != null)
            {
                if (goCopy.activeInHierarchy)
                {
                    Animator anim = goCopy.GetComponent<Animator>();
                    anim.enabled = true;
                    anim.Rebind();
                    // A zero local position centres the clone in the canvas, and the copy is moved
                    // there.
                    goClone.transform.localPosition = Vector3.zero;
                    goCopy.transform.position = goClone.transform.position;
                    StartCoroutine(startNow(anim, goClone));
                }
            }

            goClone.transform.rotation = rotation;
        }
        else
        {
            panelDollSelection.SetActive(false);
        }

        LetStartGameWithDoll(currentPrefabDoll);
    }

    /// <summary>
    /// The start sequence shared by a new doll, refresh and next level: sounds, reset game data,
    /// then build and dress tempDoll.
    /// </summary>
    void LetStartGameWithDoll(Object prefabDoll)
    {
        AudioUtils.PlaySound(GetComponent<AudioSource>(), startDollSound);
        PlayRandomEffectSound();
        BeginGameData();
        EquipForTempDoll(prefabDoll);
    }

    public int GetCurrentGameLevelNumber()
    {
        return gameLevel;
    }

    public void BeginGameData()
    {
        // Also sets the base class's game and mode names that a save is associated with.
        dollZoomCount = 0;
        currentGameName = "Draw";
        currentModeName = "Baby";
    }

    public void CalculateLevelAndNext()
    {
        
        // Success opens the level-up popup through the top buttons' PopupOpener; a mismatch only
        // plays the fail sound.
        if (tempDoll.IsCorrectAllCompareGame(doll))
        {
           
            ShowLevelUpPopup();
        }
        else
        {
            AudioUtils.PlaySound(GetComponent<AudioSource>(), audioFail);
        }
    }

    public void BtnGoToNextLevel()
    {
        if(doll != null)
            Destroy(doll.gameObject);
        if(tempDoll != null)
            Destroy(tempDoll.gameObject);
        // The worn items were moved out of the doll into the shapes container, so they go too.
        foreach (Transform child in modeHelper.drawShapes.transform.GetChild(0).GetChild(0))
            Destroy(child.gameObject);
        // The level rises before the rebuild; the same prefab returns with a fresh random outfit.
        gameLevel++;
        LetStartGameWithDoll(currentPrefabDoll);
    }

    /// <summary>
    /// Same teardown and rebuild as the next-level path, without changing the level.
    /// </summary>
    public void BtnRefeshGame()
    {
        if (doll != null)
            Destroy(doll.gameObject);
        if (tempDoll != null)
            Destroy(tempDoll.gameObject);
        foreach (Transform child in modeHelper.drawShapes.transform.GetChild(0).GetChild(0))
            Destroy(child.gameObject);
        LetStartGameWithDoll(currentPrefabDoll);
    }

    public void ShowLevelUpPopup()
    {
        topButtons.GetComponent<PopupOpener>().OpenPopup();
    }

    IEnumerator CheckUpdateGame()
    {
        // Waits 15 seconds before checking for an update. The update button gets a listener each
        // time this coroutine runs.
        yield return new WaitForSeconds(15);
        if (WebLinks.CheckUpdate())
        {
            popupUpdate.SetActive(true);
            var buttonUpdate = popupUpdate.GetComponentInChildren<Button>();    
            buttonUpdate.onClick.AddListener(()=>{
                WebLinks.StartUpdate();
            });
            buttonUpdate.Select();
        }
    }

    public void MakeScreenshotToGallery()
    {
        CallMakeScreenshotToGallery();
    }

    /// <summary>
    /// Without permission it only requests it; the notices ask the user to press again, and there
    /// is no automatic retry.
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

    public void ShowScreenshotStatusPopup(string msg,string path)
    {
        popupScreenshot.SetActive(true);
        Text text = popupScreenshot.GetComponentInChildren<Text>();
        text.text = msg;
        var shareButton = popupScreenshot.transform.Find("ShareButton").GetComponent<Button>();
        // Old listeners are removed so that repeated popups don't stack share handlers. A null
        // path makes the button do nothing.
        shareButton.onClick.RemoveAllListeners();
        shareButton.onClick.AddListener(() =>
        {
            if (path != null)
            {
                // Shares through a content provider whose authority is the app identifier plus
                // ".UnitySSContentProvider".
                NativeShare.Share(path, "DressUp Photo" , String.Empty, true,
                    Application.identifier + ".UnitySSContentProvider");
            }
        });
        shareButton.Select();
    }

    /// <summary>
    /// Restores what the screenshot coroutine hid. The ads panel returns only when ads aren't
    /// removed, matching how it was hidden.
    /// </summary>
    public void CloseScreenshotStatusPopup()
    {
        IndieStudio.DrawingAndColoring.Logic.InterstitialAds.Show();
        topButtons.SetActive(true);
        if (uiCanvasGameObject != null)
        {
            uiCanvasGameObject.SetActive(true);
        }

        if (!Purchaser.isRemoveAds())
        {
            adsPanel.SetActive(true);
        }
    }


    /// <summary>
    /// Hides the ads, UICanvas, the top buttons and the main canvas so the capture shows only the
    /// scene. The file name is the local time as 14 digits in "yyyyMMddHHmmss" form plus ".png".
    /// </summary>
    IEnumerator MakeScreenshotToGalleryCoroutine()
    {

        AdSmartManager.Hide();
        uiCanvasGameObject = GameObject.Find("UICanvas");
        uiCanvasGameObject.SetActive(false);
        topButtons.SetActive(false);
        if (!Purchaser.isRemoveAds())
        {
            adsPanel.SetActive(false);
        }
        canvas.gameObject.SetActive(false);

        string sTimestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
        string sFileName = sTimestamp + ".png";

        // Subscribing before the save starts ensures a quick completion isn't missed.
        ScreenshotManager.ScreenshotFinishedSaving += OnScreenshotSaved;

        // Screenshot save may fail and 'OnScreenshotSaved' won't ever be called
        StartCoroutine("ScreenshotSaveTimeoutCoroutine");

        StartCoroutine(ScreenshotManager.Save(sFileName, screenshotsAlbumName, true));  // save to specific album
        yield return null;
    }

    /// <summary>
    /// Stops the timeout and unsubscribes, so the next screenshot doesn't call this twice. Only the
    /// main canvas comes back here; the top buttons and UICanvas return when the popup is closed
    /// through CloseScreenshotStatusPopup.
    /// </summary>
    void OnScreenshotSaved(string path)
    {
        // Stopping by name works because the timeout was started by name; Unity can stop a
        // coroutine by string only when it was started that way.
        StopCoroutine("ScreenshotSaveTimeoutCoroutine");
        ScreenshotManager.ScreenshotFinishedSaving -= OnScreenshotSaved;

        canvas.gameObject.SetActive(true);

        AdSmartManager.Show();

        string msg = "Screenshot was successfully saved in album '" + screenshotsAlbumName + "'. Share it now?";

        // Non-release builds also show the full saved path.
        if (!GameVersion.RELEASE)
            msg += "\n\nFull file path:\n" + path;
        ShowScreenshotStatusPopup(msg,path);

    }

    /// <summary>
    /// Fires if no save event arrives within 5 seconds. It unsubscribes, restores the UI and calls
    /// CloseScreenshotStatusPopup, which also shows an interstitial.
    /// </summary>
    private IEnumerator ScreenshotSaveTimeoutCoroutine()
    {
        yield return new WaitForSeconds(5.0f);

        ScreenshotManager.ScreenshotFinishedSaving -= OnScreenshotSaved;

        canvas.gameObject.SetActive(true);

        AdSmartManager.Show();

        ShowNotify("Failed to save screenshot");
        CloseScreenshotStatusPopup();

    }

    private SpriteRenderer GetFrontmostSpriteAtTapPos(Vector3 tapPos)
    {
        // Uses this object's own Camera, guaranteed by RequireComponent, to convert the screen
        // point to world space.
        Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint(tapPos);
        Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(worldPos.x, worldPos.y));
        return GetFrontmostSpriteFromColliders(colliders);
    }

    /// <summary>
    /// Keeps the collider whose SpriteRenderer has the highest sortingOrder. Ties keep the first
    /// one found, sorting layers are ignored, and no colliders or no renderers give null.
    /// </summary>
    private SpriteRenderer GetFrontmostSpriteFromColliders(Collider2D[] colliders)
    {
        SpriteRenderer retSprite = null;
        foreach (var collider2D in colliders)
        {
            SpriteRenderer sprite = collider2D.GetComponent<SpriteRenderer>();
            if (null != sprite)
            {
                if (null == retSprite || sprite.sortingOrder > retSprite.sortingOrder)
                {
                    retSprite = sprite;
                }
            }
        }
        return retSprite;
    }

    public void OnBtnMoreGamesPressed()
    {
        WebLinks.OpenMoreGames();
    }

    public void OnBtnGiveRatingPressed()
    {
        WebLinks.RateGame();
    }

    public void OnBtnResetPressed()
    {
        DestroyDoll();
        ResetDressUp();
        IndieStudio.DrawingAndColoring.Logic.InterstitialAds.Show();
    }
    

    /// <summary>
    /// Returns false if any slot the item needs is in slotsThatCantBeEmpty; an item with no needed
    /// slots always returns true.
    /// </summary>
    bool CanUnequipItemWithoutReplacement(EquippableItem item)
    {
        foreach (Slot neededSlot in item.neededSlots)
        {
            if (Array.IndexOf(slotsThatCantBeEmpty, neededSlot) != -1)
            {
                // This item is needed in at least one slot that can't be empty 
                return false;
            }
        }

        return true;
    }

    bool CheckPermissions()
    {
        // Other platforms need no runtime permission here, so they always pass.
        if (Application.platform != RuntimePlatform.Android)
            return true;
        
        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }



    public void OnGrantButtonPress()
    {
        // Both callbacks only show a notice; neither starts the screenshot.
        AndroidPermissionsManager.RequestPermission(new[] {STORAGE_PERMISSION}, new AndroidPermissionCallback(
        grantedPermission =>
        {
            string message = "Great! Permission Granted, please try again to save photos";
            ShowNotify(message);
        },deniedPermission =>
        {
            string message = "Missing permission to save photos, please grant the permission first";
            ShowNotify(message);
        }));
    }

    public void LoadScenes(string scene)
    {
        // Loads the named scene with the default single mode, replacing the current one.
        SceneManager.LoadScene(scene);
    }
}
