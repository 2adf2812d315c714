/*
 * Shows saved games in a list. Start reads the save files through SaveGamePro, sorts them newest
 * first and adds one SaveItem per file named with the game's save prefix. Awake finds the canvas
 * popups and top buttons by child name, so those names must exist in the scene. Escape opens the
 * exit popup, whose button sends the app to the Android home screen. It can also request storage
 * permission and reports the result through the shared notify popup.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BayatGames.SaveGamePro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class Gallery : MonoBehaviour
{
    public Transform listContainer;
    public SaveItem listItemPrefab;
    private GameObject canvas;
    [AutoLink]
    private TouchScreen touchScreen;
    /// <summary>
    /// This is static so ShowNotify works without an instance. It holds whatever popup the most
    /// recent Gallery found in Awake.
    /// </summary>
    private static GameObject popupNotify;
    private GameObject topButtons;
    private GameObject popupExit;

    private const string STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
                if (!popupExit.activeInHierarchy)
                {
                    popupExit.SetActive(true);
                }
         }
    }

    public static void ShowNotify(string text) {
        popupNotify.transform.Find ("Text").GetComponent<Text> ().text = text;
        popupNotify.transform.Find("Button").GetComponent<Button>().Select();
        popupNotify.SetActive(true);
    }

    /// <summary>
    /// Starts the Android home intent in a new task, which puts the app in the background instead
    /// of ending it. These JNI calls exist only on Android.
    /// </summary>
    public void OnClosePressed()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_MAIN"));
        intent.Call<AndroidJavaObject> ("addCategory", intentClass.GetStatic<string> ("CATEGORY_HOME"));
        intent.Call<AndroidJavaObject> ("setFlags", intentClass.GetStatic<int> ("FLAG_ACTIVITY_NEW_TASK"));
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        currentActivity.Call ("startActivity", intent);
    }

    void SetUpFirstLaunch()
    {
        canvas = GameObject.Find("Canvas");
        popupNotify = canvas.transform.Find("PopupNotify").gameObject;
        popupExit = canvas.transform.Find("PopupExit").gameObject;
        popupExit.transform.Find("ButtonExit").GetComponent<Button>().onClick.AddListener(delegate {
            popupExit.SetActive(false);
            OnClosePressed();
        });

        topButtons = canvas.transform.Find("TopButtons").gameObject;
        topButtons.transform.Find("BtnGiveRating").GetComponent<Button>().onClick.AddListener(OnBtnGiveRatingPressed);
        topButtons.transform.Find("BtnMoreGames").GetComponent<Button>().onClick.AddListener(OnBtnMoreGamesPressed);
		// When ads are removed, the actions button is moved down 35 units.
		if (Purchaser.isRemoveAds()) {
			RectTransform btnActions = topButtons.transform.Find ("BtnActions").GetComponent<RectTransform> ();
			btnActions.localPosition = new Vector3 (
				btnActions.localPosition.x,
				btnActions.localPosition.y - 35,
				btnActions.localPosition.z);
		}
    }

    void Awake()
    {
        SetUpFirstLaunch();
    }

    void Start()
    {
        var files = SaveGame.GetFiles(string.Empty, GameSaveController.GetGameSettings());
        // Comparing b against a sorts by last write time, newest first.
        Array.Sort(files, delegate (FileInfo a, FileInfo b){return DateTime.Compare(b.LastWriteTime, a.LastWriteTime);});
        for (var i = 0; i < files.Length; i++)
        {
            var file = files[i];
            if (!file.Name.StartsWith(Game.PREFIX_SAVE_NAME)) {
                continue;
            }

            SaveItem saveItem = Instantiate(listItemPrefab, listContainer);
            saveItem.file = file;
        }
    }

    void DisableAllChild(GameObject parent)
    {
        foreach (Transform child in parent.transform) {
            child.gameObject.SetActive(false);
        }
    }

    void EnableAllChild(GameObject parent)
    {
        foreach (Transform child in parent.transform) {
            child.gameObject.SetActive(true);
        }
    }

    public void OnBtnMoreGamesPressed()
    {
        WebLinks.OpenMoreGames();
    }

    public void OnBtnGiveRatingPressed()
    {
        WebLinks.RateGame();
    }

    bool CheckPermissions()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return true;
        }

        // Permission is only checked on Android; every other platform reports it as granted.
        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }

    /// <summary>
    /// Both callbacks only show a message, so the user must repeat the save after granting.
    /// </summary>
    public void OnGrantButtonPress()
    {
        AndroidPermissionsManager.RequestPermission(new string[] { STORAGE_PERMISSION }, new AndroidPermissionCallback(
            (grantedPermission) => {
                // Permission Granted
                ShowNotify("Great! Permission Granted, please try again to save photos");
            },
            (deniedPermission) => {
                // Permission Denied
                ShowNotify("Missing permission to save photos, please grant the permission first");
            }));
    }

    public void LoadScenes(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
