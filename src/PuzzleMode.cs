/*
 * Runs a dress-up puzzle mode. The player picks a doll, some items are equipped on it and moved
 * off to scattered positions with an outline, and the player drags them back. When the doll
 * reports every item correct, Next opens a level-up popup, and each later level raises the number
 * of displayed items the doll must reach. OnAwake finds the UI objects and loads resources once;
 * Start then either restores a named save or opens doll selection. The methods share the current
 * doll, its prefab, the mirror flag and the level, and the file also handles saving, screenshots
 * with a timeout, and storage permission.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using IndieStudio.DrawingAndColoring.Logic;
using Object = UnityEngine.Object;

/// <summary>
/// The required Camera is used by GetFrontmostSpriteAtTapPos to turn screen taps into world points.
/// </summary>
[RequireComponent (typeof (Camera))]
[RequireComponent (typeof (TouchScreen))]
public class PuzzleMode : Game {
	[AutoLink]
	private TouchScreen touchScreen;

	private GameObject canvas;
	private GameObject panelDollSelection;
	private Doll doll;
	/// <summary>
	/// RandomAll picks one candidate item from each group, and LoadMyGame walks every group to
	/// re-equip saved items by name.
	/// </summary>
	public EquippableItemGroup[] itemGroups;

	[CanBeEmpty]
	public EquippableItem[] itemsEquippedByDefault;
	[CanBeEmpty]
	public Slot[] slotsThatCantBeEmpty ;

	public string screenshotsAlbumName = "Dress Up";

	private AudioClip audioMakeScreenshot;
	private AudioClip audioItemEquipped;
	private AudioClip startDollSound;
	private AudioClip audioFail;
	private Image imgItemToUnequip;

	private GameObject popupUpdate;
	private GameObject topButtons;
	private GameObject popupScreenshot;
	private GameObject popupExit;
	private GameObject starParticle;
	private GameObject adsPanel;
	/// <summary>
	/// This field is static so that the static ShowNotify can reach it. SetUpFirstLaunch assigns
	/// it, so ShowNotify can only work after that has run.
	/// </summary>
	private static GameObject popupNotify;
	/// <summary>
	/// The level starts at 1. It sets the scatter target (level + 2), appears in the save name, and
	/// is shown in the level label.
	/// </summary>
	private int gameLevel = 1;

	private Object[] soundEffectList;
	public bool humanSoundEffect = true;

	/* ANDROID STUFF */
	private const string STORAGE_PERMISSION  = "android.permission.WRITE_EXTERNAL_STORAGE";

	private Doll tempDoll;
	/// <summary>
	/// RandomAll fills this array with one shuffled item per group, and RandomItemForDoll equips
	/// from it.
	/// </summary>
	private EquippableItem[] itemsEquippedTempDoll;

	private GameObject statusPanel;
	private ModeHelper modeHelper;

	/// <summary>
	/// The prefab is kept so that Next and Refresh can build the same doll again.
	/// </summary>
	private Object currentPrefabDoll = null;
	/// <summary>
	/// When true, the doll is turned 180° about Y and the mask mesh is flipped. The flag comes
	/// either from the chosen button's child rotation or from the saved doll rotation.
	/// </summary>
	private bool isRotation180 = false;
	/// <summary>
	/// This counter is reset in BeginGameData and raised once per correct drop. Whether the puzzle
	/// is finished is still asked of the doll itself.
	/// </summary>
	private int currentCorrectPosition = 0;


	/// <summary>
	/// OnAwake has already done setup by the time this runs. A pending save name restores that
	/// game; otherwise the doll selection popup is shown.
	/// </summary>
	protected override void Start() {
		if (GAME_SAVE_NAME_TO_LOAD != null) {
			LoadMyGame();
		} else {
			ResetDressUp(true);
		}
	}

	/// <summary>
	/// Collects the doll state, mode, level and camera position and zoom, and takes a thumbnail
	/// from the object named ThumbCamera. It then stores them under a name built from "Lv" plus the
	/// level.
	/// </summary>
	public void SaveMyGame() {
		GameSaveModel gameSave = new GameSaveModel();
		gameSave.dollSave = doll.GetDollForSave();
		gameSave.gameMode = currentMode;
		gameSave.gameLevel = gameLevel;
		gameSave.cameraPosition = DollCameraZoom.instance.targetCamera.transform.position;
		gameSave.cameraZoom = DollCameraZoom.instance.targetCamera.orthographicSize;
		Texture2D img = GameObject.Find("ThumbCamera").GetComponent<ScreenRecorder>().TakeTheThumb();

		GameSaveController.SaveMyGame(GetSaveName("Lv"+gameLevel), gameSave, img);
		ShowNotify("Your doll has been saved to Gallery!");
		InterstitialAds.Show();
	}

	/// <summary>
	/// Restores the camera, mode and level and rebuilds the doll. It then equips each item whose
	/// name is a key in the saved dictionary, using the saved transform.
	/// </summary>
	public void LoadMyGame() {
		if (GAME_SAVE_NAME_TO_LOAD != null) {
			if (GameSaveController.ExistsGame(GAME_SAVE_NAME_TO_LOAD)) {
				GameSaveModel gameSave = GameSaveController.LoadMyGame(GAME_SAVE_NAME_TO_LOAD);

				// A nonzero y component in the saved rotation quaternion marks the doll as
				// mirrored, which StartGameWithDollSave then applies.
				if (gameSave.dollSave.rotation.y != 0) {
					Debug.Log("ARE U OK");
					isRotation180 = true;
				}
				// When the saved position equals the marker GameSaveController.crazyVec, the
				// camera keeps its current position.
				if (gameSave.cameraPosition != GameSaveController.crazyVec) {
					DollCameraZoom.instance.targetCamera.transform.position = gameSave.cameraPosition;
				}

				// A zoom of zero leaves the current zoom untouched.
				if (gameSave.cameraZoom != 0) {
					DollCameraZoom.instance.SetCurrentZoom (gameSave.cameraZoom);
				}

				PopupSelectMode.currentMode = gameSave.gameMode;
				gameLevel = gameSave.gameLevel;
				// The old doll is removed first so that only one doll is ever driven by the doll
				// field.
				DestroyDoll();
				StartGameWithDollSave(gameSave.dollSave.dollName);

				// Equip items
				foreach (EquippableItemGroup group in itemGroups) {
					foreach (EquippableItem item in group.items) {
						if (gameSave.dollSave.dollItems.ContainsKey(item.name)) {
							EquippableItem equippedItem = doll.EquipItem (item);
							Doll.DollItem dollItem = gameSave.dollSave.dollItems [item.name];

							equippedItem.transform.position = dollItem.position;
							equippedItem.transform.rotation = dollItem.rotation;
							// Unity's Vector3 equality allows a tiny tolerance. Any item not back
							// at its correct position gets its outline again, just like a freshly
							// scattered item.
							if (equippedItem.transform.position != equippedItem.correctPosition) {
								equippedItem.CreateOutLine();
							}
						}
					}
				}
				// Clearing the name makes a later ResetDressUp open the selection popup instead of
				// waiting on a save.
				Game.GAME_SAVE_NAME_TO_LOAD = null;
			}
		}
	}

	/// <summary>
	/// Waits the current layer-0 state's length plus its normalized time, counted as seconds. It
	/// then destroys the placeholder clone and enables the top buttons' animator to play Showing.
	/// </summary>
	public IEnumerator startNow(Animator anim, GameObject go) {
		yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
		Destroy(go);
		Animator topButtonsAnim = topButtons.GetComponent<Animator>();
		topButtonsAnim.enabled = true;
		topButtonsAnim.Play("Showing");
		yield return null;
	}

	/// <summary>
	/// Builds the doll for a loaded save. Unlike LetStartGameWithDoll it adds no sparkle and does
	/// not equip defaults or scatter items; LoadMyGame equips the items itself.
	/// </summary>
	public void StartGameWithDollSave(string dollName) {
		currentPrefabDoll = Resources.Load<GameObject>("Dolls/" + dollName);
		panelDollSelection.SetActive (false);
		BeginGameData();
		AudioUtils.PlaySound(GetComponent<AudioSource>(), startDollSound);
		PlayRandomEffectSound();
		GameObject dollObj = Instantiate (currentPrefabDoll) as GameObject;

		//Instantiate ShadowObject
        GameObject dollShadow = Resources.Load<GameObject>("Dolls/DollShadow");
        // The shadow is optional. Parenting it to the doll means it is destroyed together with the
        // doll.
        if(dollShadow!= null){
            GameObject dollShadowCopy = Instantiate(dollShadow);
            dollShadowCopy.transform.parent = dollObj.transform;
            dollShadowCopy.layer = LayerMask.NameToLayer("MiddleCamera");
        }

		if(isRotation180) {
			dollObj.transform.rotation = Quaternion.Euler (new Vector3(0, 180, 0));
		}


		GameObject spriteMask = Resources.Load<GameObject>("Prefab/Global_CTRL");
		// The mask's MyMesh is given the doll's SpriteRenderer and takes the same sorting order.
		// The doll sprite is then made fully transparent, so only the mesh is drawn.
		if(spriteMask!=null){
			SpriteRenderer dollObjSpRenderer = dollObj.GetComponent<SpriteRenderer>();
			GameObject spriteMaskCopy = Instantiate(spriteMask, dollObj.transform, false);
			MyMesh mesh = spriteMaskCopy.GetComponentInChildren<MyMesh>();
			mesh.SetSpriteRenderer (dollObjSpRenderer, isRotation180);
			// For a mirrored doll, the mask copy's rotation is reset to identity so it does not
			// inherit the doll's 180° turn, and its mesh is scaled -1 on Y.
			if (isRotation180) {
				spriteMaskCopy.transform.rotation = Quaternion.Euler (Vector3.zero);
				mesh.gameObject.transform.localScale = new Vector3(1, -1, 1);
			}

			spriteMaskCopy.layer = LayerMask.NameToLayer("MiddleCamera");
			mesh.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");

			mesh.GetComponent<Renderer>().sortingOrder = dollObjSpRenderer.sortingOrder;

			dollObjSpRenderer.color = new Color (0, 0, 0, 0);
		}

		doll = dollObj.GetComponent<Doll> ();
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, but the reference is cleared at once so
	/// callers see no doll.
	/// </summary>
	public void DestroyDoll() {
		if (null != doll) {
			Destroy (doll.gameObject);
		}
		doll = null;
	}

	public void DollSelectClick(Button dollButton) {
		// For example, a button named "ButtonDoll3" loads the prefab "Dolls/doll_3".
		string dollNumber = dollButton.name.Replace("ButtonDoll", string.Empty);
		StartGameWithDollName("doll_" + dollNumber, dollButton); 
	}

	public void StartGameWithDollName(string dollName, Button dollButton = null) {
		GameObject prefabDoll = Resources.Load<GameObject> ("Dolls/"+dollName);
		// An unknown doll name is ignored without any message.
		if (prefabDoll != null) {
			StartGameWithDoll (prefabDoll, dollButton);
		}
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Length-1.
	/// Empty groups are skipped, and groups sharing a name overwrite each other's entry. The values
	/// are copied out in the order of the shuffled dictionary.
	/// </summary>
	public void RandomAll() {
		Dictionary<string, EquippableItem> listItem = new Dictionary<string, EquippableItem> ();
		foreach (EquippableItemGroup itemGroup in itemGroups) {
			if (itemGroup.items == null || itemGroup.items.Length <= 0) {
				continue;
			}
			int ran = UnityEngine.Random.Range (0, itemGroup.items.Length);
			listItem [itemGroup.name] = itemGroup.items [ran];
		}

		listItem = listItem.Shuffle ();
		itemsEquippedTempDoll = new EquippableItem[listItem.Keys.Count];
		listItem.Values.CopyTo (itemsEquippedTempDoll, 0);
	}

	/// <summary>
	/// Equips the shuffled items one by one. Each non-background, removable item is moved to the
	/// next listRandomPosition entry counting from 0 and outlined. The loop stops once the doll
	/// reports at least level + 2 displayed items, for example 3 at level 1 and 4 at level 2.
	/// </summary>
	public void RandomItemForDoll() {
		RandomAll ();
		int listIndex = 0;
		int numberRandomItem = gameLevel + 2;
		foreach (EquippableItem item in itemsEquippedTempDoll) {
			EquippableItem equippedItem = doll.EquipItem (item);
			// Background items are equipped but never scattered; they still count toward the target.
			if (!equippedItem.name.StartsWith ("bg_") && CanUnequipItemWithoutReplacement (item)) {
				equippedItem.transform.position = modeHelper.listRandomPosition [listIndex].position; 
				equippedItem.CreateOutLine ();
				listIndex++;
			}
			if (doll.GetNumberCurrentDisplayedItems () >= numberRandomItem) {
				break;
			}
		}
		AudioUtils.PlaySound(GetComponent<AudioSource>(), audioItemEquipped);
	}

	/// <summary>
	/// Emits stars shaped like the object's sprite and destroys the effect after the given
	/// duration. The width is clamped and truncated before it is multiplied: width 3.7 gives 3, so
	/// 12 particles; 0.4 gives 1, so 4; 8 gives 5, so 20.
	/// </summary>
	public void Shining(GameObject equipItem, float duration = 2f) {
		GameObject particleObj = Instantiate(starParticle, equipItem.transform.position, equipItem.transform.rotation);
		ParticleSystem particle = particleObj.GetComponent<ParticleSystem>();
		ParticleSystem.MainModule main = particle.main;
		ParticleSystem.ShapeModule shape = particle.shape;

		SpriteRenderer sRenderer = equipItem.GetComponent<SpriteRenderer>();
		shape.mesh = SpriteToMesh(sRenderer.sprite);
		main.maxParticles = (int) Mathf.Clamp(sRenderer.bounds.size.x, 1, 5) * 4;
		Destroy(particleObj, duration);
	}

	/// <summary>
	/// Sprite vertices are Vector2, so each becomes a Vector3 with z = 0. The ushort triangle
	/// indices are widened to int.
	/// </summary>
	private Mesh SpriteToMesh(Sprite sprite)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = Array.ConvertAll(sprite.vertices, i => (Vector3)i);
		mesh.uv = sprite.uv;
		mesh.triangles = Array.ConvertAll(sprite.triangles, i => (int)i);

		return mesh;
	}

	private void LoadResources() {
		// Every AudioClip in the folder goes into the random voice list that PlayRandomEffectSound
		// draws from.
		soundEffectList = Resources.LoadAll("Sound/CuteGirl", typeof(AudioClip));
		audioMakeScreenshot = Resources.Load("Sound/make_screenshot", typeof(AudioClip)) as AudioClip;
		audioItemEquipped = Resources.Load("Sound/magic_tick", typeof(AudioClip)) as AudioClip;
		startDollSound = Resources.Load("Sound/magic", typeof(AudioClip)) as AudioClip;
		audioFail = Resources.Load("Sound/fail", typeof(AudioClip)) as AudioClip;
		starParticle	 = Resources.Load("Prefab/starItem", typeof(GameObject)) as GameObject;
	}

	protected override void Update () {
		base.Update();
		// The Escape key opens the exit popup only when it is not already showing.
		if (Input.GetKeyDown (KeyCode.Escape) && !popupExit.activeInHierarchy) {
			popupExit.SetActive (true);
		}
	}

	public static void ShowNotify(string text) {
		// The text is written before the popup is activated, so the message is in place when it
		// appears.
		popupNotify.transform.Find ("Text").GetComponent <Text>().text = text;
		popupNotify.SetActive (true);
	}

	/// <summary>
	/// For each ButtonDoll image this parses the numeric id, which must be digits, and assigns the
	/// portrait sprite. It then adds a child copy named "&lt;name&gt;(Clone)_copy", which
	/// StartGameWithDoll later finds by name. The original image is made transparent, and the copy
	/// loses its Button so only the original takes clicks.
	/// </summary>
	private void SetupDollButtons() {
		// The list is gathered before any copies are made, so the copies added in this loop are
		// not visited again.
		Image[] buttonDolls = panelDollSelection.GetComponentsInChildren<Image>();
		foreach (Image button in buttonDolls) {
			if (button.gameObject.name.StartsWith("ButtonDoll")) {
				int id = int.Parse(button.name.Replace("ButtonDoll", string.Empty));
				if (!button.gameObject.name.EndsWith("(Clone)")){ 
					button.sprite = Resources.Load<Sprite> ("DollIcons/portrait_" + id);
				}
				GameObject buttonDollAnim = Instantiate (button.gameObject, button.transform, false);
				buttonDollAnim.transform.position = button.transform.position;
				buttonDollAnim.name = buttonDollAnim.name + "_copy";
				button.color = new Color (255, 255, 255, 0);
				Destroy (buttonDollAnim.GetComponent <Button> ());
				// Outside BFF mode, dolls with even ids show mirrored. StartGameWithDoll reads
				// that rotation back to set isRotation180.
				if (!modeHelper.isBFF && id % 2 == 0) {
					buttonDollAnim.transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
				}

			}
		}
	}

	/// <summary>
	/// The helper and resources are set up first, and the canvas, status panel and selection panel
	/// are found before SetupDollButtons, which needs them. The rest wires popups and top buttons
	/// by child name, so any missing name fails here.
	/// </summary>
	private void SetUpFirstLaunch() {
		modeHelper = GetComponent <ModeHelper>();
		LoadResources();
		canvas = GameObject.Find ("Canvas");
		adsPanel = GameObject.Find ("AdsPanel");
		statusPanel = canvas.transform.Find("StatusPanel").gameObject;
		panelDollSelection = canvas.transform.Find ("PanelDollSelection").gameObject;
		//Setup doll buttons
		SetupDollButtons();

		popupNotify = canvas.transform.Find("PopupNotify").gameObject;

		popupExit = canvas.transform.Find ("PopupExit").gameObject;
		Button buttonExit = popupExit.transform.Find ("ButtonExit").GetComponent<Button> ();
		// The exit button hides its popup and then hands over to the inherited OnClosePressed.
		buttonExit.onClick.AddListener (()=> {
			popupExit.SetActive (false);
			OnClosePressed();
		});

		popupUpdate = canvas.transform.Find ("PopupUpdate").gameObject;



		topButtons = canvas.transform.Find ("TopButtons").gameObject;
		Button btnScreenshot = topButtons.transform.Find ("BtnMakeScreenshotToGallery").GetComponent<Button> ();
		btnScreenshot.onClick.AddListener (MakeScreenshotToGallery);

		Button btnReset = topButtons.transform.Find ("BtnReset").GetComponent<Button> ();
		btnReset.onClick.AddListener (OnBtnResetPressed);

		Button btnGiveRating = topButtons.transform.Find ("BtnGiveRating").GetComponent<Button> ();
		btnGiveRating.onClick.AddListener (OnBtnGiveRatingPressed);

		Button btnMoregames = topButtons.transform.Find ("BtnMoreGames").GetComponent<Button> ();
		btnMoregames.onClick.AddListener (OnBtnMoreGamesPressed);

		//POPUP screenshot
		popupScreenshot = canvas.transform.Find("PopupScreenshot").gameObject;	 
		Button buttonCloseScreenshotPopup = popupScreenshot.transform.Find("Button").GetComponent<Button>();
		buttonCloseScreenshotPopup.onClick.AddListener(CloseScreenshotStatusPopup);

		// When ads are removed, the action buttons move 35 units down.
		if (Purchaser.isRemoveAds()) {
			RectTransform btnActions = topButtons.transform.Find("BtnActions").GetComponent<RectTransform>();
			btnActions.localPosition = new Vector3(btnActions.localPosition.x,
				btnActions.localPosition.y - 35, btnActions.localPosition.z);
		}

		// The update check begins after a 15-second delay (see CheckUpdateGame).
		StartCoroutine(CheckUpdateGame());
	}

	/// <summary>
	/// All lookups happen here, so they exist before Start and Update use them.
	/// </summary>
	protected override void OnAwake() {
		base.OnAwake();
		SetUpFirstLaunch();
	}

	/// <summary>
	/// Disables the animator and rebinds it to its default pose, then parks the rect at anchored y
	/// -500 while keeping x. startNow later turns the animator back on.
	/// </summary>
	public void RectReset(GameObject go) {
		Animator animator = go.GetComponent<Animator>();
		RectTransform rect = go.GetComponent<RectTransform>();
		float topButtonInitPos =  -500;
		animator.enabled = false;
		animator.Rebind();
		rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, topButtonInitPos);
	}

	/// <summary>
	/// On the first call, made from Start, the screenshot popup is left alone. Later resets hide
	/// it.
	/// </summary>
	private void ResetDressUp(bool first = false) {
		if (!first)
		{
			popupScreenshot.SetActive(false);
		}
		HideStatus();
		panelDollSelection.SetActive (true);
		RectReset(topButtons);

		if (GAME_SAVE_NAME_TO_LOAD == null) {
			panelDollSelection.GetComponent<Ricimi.PopupOpener> ().OpenPopup ();
		}
	}

	/// <summary>
	/// Only direct children are affected, not deeper descendants.
	/// </summary>
	private void DisableAllChild(GameObject parent) {
		foreach (Transform trans in parent.transform) {
			trans.gameObject.SetActive(false);
		}
	}

	private void EnableAllChild(GameObject parent) {
		foreach (Transform trans in parent.transform) {
			trans.gameObject.SetActive(true);
		}
	}
	public void PlayRandomEffectSound() {
		if (humanSoundEffect) {
			// The int Range excludes its upper bound, so any clip in the list can be picked.
			AudioClip sound = soundEffectList [UnityEngine.Random.Range (0, soundEffectList.Length)] as AudioClip;
			AudioUtils.PlaySound (GetComponent<AudioSource> (), sound);
		}
	}
	/// <summary>
	/// The button's second child's rotation decides mirroring. A clone of the button is placed on
	/// the canvas as a placeholder, and the animated copy plays from it. When no doll button is
	/// given, only the panel is hidden and isRotation180 keeps its previous value.
	/// </summary>
	public void StartGameWithDoll(Object prefabDoll, Button goCurrent = null) {
		currentPrefabDoll = prefabDoll;
		if (goCurrent != null && goCurrent.name.StartsWith ("ButtonDoll")) {
			if (goCurrent.transform.GetChild (1).rotation.y != 0) {
				
				isRotation180 = true;
			} else {
				isRotation180 = false;
			}

			GameObject goClone = Instantiate (goCurrent.gameObject, canvas.transform);
			goClone.transform.position = goCurrent.gameObject.transform.position;
			Destroy (goClone.GetComponent <Button> ());
			// The clone's rotation is captured before it is moved and restored afterwards.
			Quaternion rotation = goClone.transform.rotation;
			panelDollSelection.SetActive (false);
			goClone.GetComponent<Image> ().sprite = null;
			goClone.GetComponent<Image> ().color = new Color (255, 255, 255, 0);
			// This name matches the copy created in SetupDollButtons.
			GameObject goCopy = GameObject.Find (goCurrent.name + "(Clone)_copy").gameObject;
			if (goCopy != null && goCopy.activeInHierarchy) {
				Animator animator = goCopy.GetComponent<Animator> ();
				animator.enabled = true;
				animator.Rebind ();

				// The clone is centred on the canvas and the animated copy follows it there.
				// startNow then removes the clone after the animation.
				goClone.transform.localPosition = Vector3.zero;
				goCopy.transform.position = goClone.transform.position;
				StartCoroutine (startNow (animator, goClone));
			}
			goClone.transform.rotation = rotation;
			ShowStatus ("Dress Up doll by moving to correct place! Touch Next button to start...", 3);
		} else {
			panelDollSelection.SetActive (false);
		}

		LetStartGameWithDoll (currentPrefabDoll);
	}

	/// <summary>
	/// Runs a full puzzle start: it resets the flags, plays sounds, builds the doll with shadow,
	/// mirror, sparkle and mask, then equips defaults and scatters items. The doll field must be
	/// assigned before EquipDefaultItems and RandomItemForDoll use it.
	/// </summary>
	private void LetStartGameWithDoll(Object prefabDoll) {

		BeginGameData();
		AudioUtils.PlaySound(GetComponent<AudioSource>(), startDollSound);
		PlayRandomEffectSound();
		GameObject dollObj = Instantiate (prefabDoll as GameObject);

		//Instantiate ShadowObject
		GameObject dollShadow = Resources.Load<GameObject>("Dolls/DollShadow");
		if(dollShadow!= null){
			GameObject dollShadowCopy = Instantiate(dollShadow);
			dollShadowCopy.transform.parent = dollObj.transform;
			dollShadowCopy.layer = LayerMask.NameToLayer("MiddleCamera");
		}


		if (isRotation180) {
			dollObj.transform.rotation = Quaternion.Euler (new Vector3(0, 180, 0));
		}

		Shining (dollObj, 2);

		//Create MaskSprite
		GameObject spriteMask = Resources.Load<GameObject>("Prefab/Global_CTRL");
		if(spriteMask!=null){
			SpriteRenderer dollObjSpRenderer = dollObj.GetComponent<SpriteRenderer>();
			GameObject spriteMaskCopy = Instantiate(spriteMask, dollObj.transform, false);
			MyMesh mesh = spriteMaskCopy.GetComponentInChildren<MyMesh>();
			mesh.SetSpriteRenderer (dollObjSpRenderer, isRotation180);
			if (isRotation180) {
				spriteMaskCopy.transform.rotation = Quaternion.Euler (Vector3.zero);
				mesh.gameObject.transform.localScale = new Vector3(1, -1, 1);
			}

			spriteMaskCopy.layer = LayerMask.NameToLayer("MiddleCamera");
			mesh.gameObject.layer = LayerMask.NameToLayer("MiddleCamera");

			mesh.GetComponent<Renderer>().sortingOrder = dollObjSpRenderer.sortingOrder;

			dollObjSpRenderer.color = new Color (0, 0, 0, 0);
		}


		doll = dollObj.GetComponent<Doll> ();

		EquipDefaultItems ();
		RandomItemForDoll ();
	}

	/// <summary>
	/// The status text is typed out through AutoText rather than set directly.
	/// </summary>
	public void ShowStatus(string status, float duration = 2f) {
		Text title = statusPanel.transform.Find ("StatusText").GetComponent <Text>();
		statusPanel.SetActive (true);

		AutoText autoText = title.GetComponent<AutoText> ();
		autoText.WriteText(status);
	}



	public override void HideStatus() {
		if (statusPanel.activeInHierarchy) {
			statusPanel.SetActive (false);
		}
	}



	/// <summary>
	/// Rebuilds the same prefab at the next level. BeginGameData updates the label, and
	/// RandomItemForDoll raises its target by one.
	/// </summary>
	public void BtnGoToNextLevel() {
		//Destroy current doll
		if (doll != null) {
			Destroy (doll.gameObject);
		}

		gameLevel++;
		LetStartGameWithDoll (currentPrefabDoll);
	}

	/// <summary>
	/// Same as the next-level button, but the level stays the same.
	/// </summary>
	public void BtnRefeshGame() {
		//Destroy current doll

		if (doll != null) {
			Destroy (doll.gameObject);
		}

		LetStartGameWithDoll (currentPrefabDoll);
	}

	public int GetCurrentGameLevelNumber() {
		return gameLevel;
	}


	/// <summary>
	/// Called once per correct drop. When the doll reports every item correct, the Next button's
	/// animator is turned on.
	/// </summary>
	public override void AddNewCorrectPosition() {
		currentCorrectPosition++;
		if (doll.IsCorrectAllPuzzleGame()) {
			Animator anim = topButtons.transform.Find("BtnActions").transform
				.Find("Next").GetComponent<Animator>();
			anim.enabled = true;
		}
	}

	/// <summary>
	/// Mode 0 is Baby: stars stay after a drag and positions are checked while dragging. Any other
	/// mode is Normal, which does the reverse.
	/// </summary>
	public void BeginGameData() {
		allowDrag = true;
		createStarOnAwake = true;

		currentMode = PopupSelectMode.currentMode;
		currentCorrectPosition = 0;
		currentGameName = "Puzzle";
		if (currentMode == 0) {
			hideStarOnEndDrag = false;
			checkSamePositionOnDrag = true;
			modeHelper.textMode.text = "Baby";
			currentModeName = "Baby";
		} else {
			hideStarOnEndDrag = true;
			checkSamePositionOnDrag = false;
			modeHelper.textMode.text = "Normal";
			currentModeName = "Normal";
		}

		modeHelper.textLevel.text = "" + gameLevel;

		Animator animNext = topButtons.transform.Find("BtnActions").transform
			.Find("Next").GetComponent<Animator>();
		// The Next animator is stopped and rebound so that it rests until AddNewCorrectPosition
		// turns it on again.
		animNext.enabled = false;
		animNext.Rebind ();
	}

	public void ButtonNextClick() {
		// While the status panel is visible, a tap only dismisses it, and the level check waits
		// for the next tap.
		if (statusPanel.activeInHierarchy) {
			statusPanel.SetActive (false);
		} else {
			CalculateLevelAndNext ();
		}
	}

	public void CalculateLevelAndNext() {
		if (doll.IsCorrectAllPuzzleGame()) {
			ShowLevelUpPopup();
		} else {
			// An unfinished puzzle only plays the fail sound.
			AudioUtils.PlaySound(GetComponent<AudioSource>(), audioFail);
		}
	}

	public void ShowLevelUpPopup() {
		topButtons.GetComponent<Ricimi.PopupOpener>().OpenPopup();
	}

	private IEnumerator CheckUpdateGame(){
		yield return new WaitForSeconds(15);
		if(WebLinks.CheckUpdate()){
			popupUpdate.SetActive(true);
			Button buttonUpdate = popupUpdate.GetComponentInChildren <Button>();
			buttonUpdate.onClick.AddListener(()=>
				{
					WebLinks.StartUpdate();
				});
			buttonUpdate.Select ();
		}
	}

	public override void PlayEquipSound() {
		AudioUtils.PlaySound(GetComponent<AudioSource>(), audioItemEquipped);
		// Range(0, 6) yields 0 to 5, so the extra voice plays on about one call in six.
		if (UnityEngine.Random.Range (0, 6) == 3) {
			PlayRandomEffectSound ();
		}
	}

	/// <summary>
	/// Removable defaults take positions from the end of the array backwards. For example, with 8
	/// positions, the first goes to index 7 and the next to 6. Doll-specific defaults continue the
	/// same countdown.
	/// </summary>
	private void EquipDefaultItems() {
		int listIndex = modeHelper.listRandomPosition.Length - 1;
		foreach (EquippableItem item in itemsEquippedByDefault) {
			EquippableItem equippedItem = doll.EquipItem (item);
			if (!equippedItem.name.StartsWith ("bg_")) {
				if (CanUnequipItemWithoutReplacement (item)) {

				equippedItem.transform.position = modeHelper.listRandomPosition [listIndex].position; 
					equippedItem.CreateOutLine ();
					listIndex--;
				}
			}
		}

		foreach (EquippableItem item in doll.defaultDollSpecificItems) {
			EquippableItem equippedItem = doll.EquipItem (item);
			if (!equippedItem.name.StartsWith ("bg_")) {
				if (CanUnequipItemWithoutReplacement (item)) {
					equippedItem.transform.position = modeHelper.listRandomPosition [listIndex].position; 
					equippedItem.CreateOutLine ();
					listIndex--;
				}

			}
		}
	}

	public void MakeScreenshotToGallery() {
		CallMakeScreenshotToGallery();
	}

	private void CallMakeScreenshotToGallery() {
		// Without permission the save is not attempted; a request is shown instead, and the user
		// must tap again.
		if (CheckPermissions()) {
			AudioUtils.PlaySound(GetComponent<AudioSource>(), audioMakeScreenshot);
			StartCoroutine(MakeScreenshotToGalleryCoroutine());
		} else {
			OnGrantButtonPress ();
		}
	}

	public void ShowScreenshotStatusPopup(string msg, string path) {
		popupScreenshot.SetActive (true);
		Text title = popupScreenshot.GetComponentInChildren <Text>();
		title.text = msg;
		Button shareButton = popupScreenshot.transform.Find("ShareButton").GetComponent <Button>();
		// Old listeners are removed so that repeated popups do not stack share actions. A null
		// path shares nothing.
		shareButton.onClick.RemoveAllListeners();
		shareButton.onClick.AddListener(() => {
			if (path != null) {
				NativeShare.Share(path, "DressUp Photo", string.Empty, true, Application.identifier + ".UnitySSContentProvider");
			}
		});
		shareButton.Select();
	}

	/// <summary>
	/// Brings back the top buttons, and the ad panel when ads are active, which the capture
	/// coroutine had hidden.
	/// </summary>
	public void CloseScreenshotStatusPopup() {
		InterstitialAds.Show();
		topButtons.SetActive (true);
		if (!Purchaser.isRemoveAds()) {
			adsPanel.SetActive (true);
		}

	}

	/// <summary>
	/// Hides the banner, buttons and canvas so they stay out of the image. The saved handler is
	/// subscribed before the save starts. The timeout is started by name so that StopCoroutine with
	/// that name can cancel it.
	/// </summary>
	private IEnumerator MakeScreenshotToGalleryCoroutine() {
		AdSmartManager.Hide();
		topButtons.SetActive (false);
		if (!Purchaser.isRemoveAds()) {
			adsPanel.SetActive (false);
		}

		canvas.gameObject.SetActive(false);

		string sTimestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
		String sFileName = sTimestamp + ".png";

		ScreenshotManager.ScreenshotFinishedSaving += OnScreenshotSaved;
		StartCoroutine("ScreenshotSaveTimeoutCoroutine");
		StartCoroutine(ScreenshotManager.Save(sFileName, screenshotsAlbumName, true));
		yield return null;
	}

	/// <summary>
	/// Cancels the timeout, unsubscribes so the handler runs once per save, and restores the UI.
	/// Non-release builds add the file path to the message.
	/// </summary>
	private void OnScreenshotSaved(string path) {
		StopCoroutine("ScreenshotSaveTimeoutCoroutine");
		ScreenshotManager.ScreenshotFinishedSaving -= OnScreenshotSaved;
		canvas.gameObject.SetActive(true);
		AdSmartManager.Show();
		string message = "Screenshot was successfully saved in album '" + screenshotsAlbumName + "'. Share it now?";
		if (!GameVersion.RELEASE) {
			message += "\n\nFull file path:\n" + path;
		}
		ShowScreenshotStatusPopup(message, path);
	}

	/// <summary>
	/// After 5 seconds without a save callback, the UI is restored. The canvas is reactivated
	/// before ShowNotify because the notify popup sits inside it.
	/// </summary>
	private IEnumerator ScreenshotSaveTimeoutCoroutine() {
		yield return new WaitForSeconds(5f);

		// Screenshot saving timed out, restore the UI
		ScreenshotManager.ScreenshotFinishedSaving -= OnScreenshotSaved;
		canvas.gameObject.SetActive(true);
		AdSmartManager.Show();
		ShowNotify("Failed to save screenshot");
		CloseScreenshotStatusPopup();
	}
	private SpriteRenderer GetFrontmostSpriteAtTapPos(Vector3 tapPos) {  
		// Screen coordinates are mapped through this object's camera, and every 2D collider at
		// that point is collected.
		Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint(tapPos);
		Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(worldPos.x, worldPos.y));  
		return GetFrontmostSpriteFromColliders(colliders);
	}

	/// <summary>
	/// The highest sortingOrder wins, and on a tie the first renderer found is kept. Colliders
	/// without a SpriteRenderer are ignored, and an empty array returns null.
	/// </summary>
	private SpriteRenderer GetFrontmostSpriteFromColliders(Collider2D[] colliders) {  
		SpriteRenderer frontMostSprite = null;  

		foreach (Collider2D collider in colliders) {  
			SpriteRenderer spriteRenderer = collider.GetComponent<SpriteRenderer>();
			if (null != spriteRenderer) {
				if (null == frontMostSprite || spriteRenderer.sortingOrder > frontMostSprite.sortingOrder) {
					frontMostSprite = spriteRenderer;  
				}
			}
		}  

		return frontMostSprite;  
	}  

	public void OnBtnMoreGamesPressed() {
		WebLinks.OpenMoreGames();
	}

	public void OnBtnGiveRatingPressed() {
		WebLinks.RateGame();
	}

	/// <summary>
	/// Destroys both dolls, clears their references, and returns to doll selection.
	/// </summary>
	public void OnBtnResetPressed() {
		if (null != doll) {
			Destroy (doll.gameObject);
		}

		if (null != tempDoll)
		{
			Destroy(tempDoll.gameObject);
		}

		tempDoll = null;
		doll = null;
		ResetDressUp ();
		InterstitialAds.Show();
	}


	private bool CanUnequipItemWithoutReplacement(EquippableItem item) {
		// Returns false as soon as any needed slot appears in slotsThatCantBeEmpty, matched with
		// Equals through Array.IndexOf. An item with no needed slots can always be scattered.
		foreach (Slot slot in item.neededSlots){
			if (Array.IndexOf(slotsThatCantBeEmpty, slot) != -1) {
				return false;
			}
		}

		return true;
	}
	// Android

	private bool CheckPermissions()	{
		// Platforms other than Android need no runtime storage permission, so they always pass.
		if (Application.platform != RuntimePlatform.Android) {
			return true;
		}
		return AndroidPermissionsManager.IsPermissionGranted( STORAGE_PERMISSION);
	}

	public void OnGrantButtonPress()
	{
		// Both outcomes only show a notice. The save is not retried, so the user taps the
		// screenshot button again.
		AndroidPermissionsManager.RequestPermission(new string[] { STORAGE_PERMISSION }, new AndroidPermissionCallback(
			(grantedPermission) => {
				 ShowNotify ("Great! Permission Granted, please try again to save photos");
			}, (deniedPermission) => {
				ShowNotify ("Missing permission to save photos, please grant the permission first");
			}
		));
	}

	public void LoadScenes(string scene) {
		// Loads the scene by the name passed in, replacing the current scene.
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
	}
}
