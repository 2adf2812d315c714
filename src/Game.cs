using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base for each game scene manager; the most recently awakened instance is reachable through the
/// static currentGame.
/// </summary>
public abstract class Game : CheckedMonoBehaviour {

    #region Public Variables
    /// <summary>
    /// The prefab of star particle.
    /// </summary>
    [HideInInspector]
    public GameObject starParticlePrefab = null;
    #endregion

    #region Protected Variables
    /// <summary>
    /// The name of the current GameMode.
    /// </summary>
    protected string currentGameName = "Classic";

    /// <summary>
    /// The name of the current Mode.
    /// </summary>
    protected string currentModeName = "Baby";

    /// <summary>
    /// Determines whether this instance is allow drag is allow.
    /// </summary>
    protected bool allowDrag = false;

    /// <summary>
    /// The current game mode.
    /// </summary>
    protected int currentMode = 0;

    /// <summary>
    /// Determines whether we should check the same position on drag and mark the piece as correct position.
    /// </summary>
    protected bool checkSamePositionOnDrag = false;

    /// <summary>
    /// Determines whether we hide the star particle at the end of drag.
    /// </summary>
    protected bool hideStarOnEndDrag = false;

    /// <summary>
    /// Determines whether we create the star particle on awake.
    /// </summary>
    protected bool createStarOnAwake = false;
    #endregion

    #region Static fields
    /// <summary>
    /// The name of the game save to load.
    /// </summary>
    [CanBeNull]
    public static string GAME_SAVE_NAME_TO_LOAD = null;
    /// <summary>
    /// Reference to the Game Magager of the current game.
    /// </summary>
    public static Game currentGame = null;
    /// <summary>
    /// The PREFIX_SAVE_NAME is const. for all game save
    /// </summary>
    public const string PREFIX_SAVE_NAME = "DUS";
    #endregion

    #region Getter and Setter
    /// <summary>
    /// Gets the name of the game.
    /// </summary>
    /// <returns>The game name.</returns>
    public string GetGameName() {
        return currentGameName;
    }

    /// <summary>
    /// Gets the name of the save.
    /// </summary>
    /// <returns>The save name.</returns>
    /// <param name="level">Level.</param>
    public string GetSaveName(string level = "") {
        // Resolution is one second, so two saves in the same second with the same scene, game,
        // mode and level get the same name.
        string time = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Fields are joined by "_", which SaveItem splits on. For scene "Room" and level "2" this
        // gives "DUS_Room_Classic_Baby_2_" plus the time. An empty level still keeps its slot as
        // "__".
        string currentSaveGameName = PREFIX_SAVE_NAME + "_" + sceneName + "_" + currentGameName + "_" + currentModeName + "_" + level + "_" + time;
        return currentSaveGameName;
    }

    /// <summary>
    /// Determines whether this instance is allow drag.
    /// </summary>
    /// <returns><c>true</c> if this instance is allow drag; otherwise, <c>false</c>.</returns>
    public bool IsAllowDrag() {
        return allowDrag;
    }

    /// <summary>
    /// Determines whether this instance is check same position on drag.
    /// </summary>
    /// <returns><c>true</c> if this instance is check same position on drag; otherwise, <c>false</c>.</returns>
    public bool IsCheckSamePositionOnDrag() {
        return checkSamePositionOnDrag;
    }

    /// <summary>
    /// Determines whether this instance is hide star on end drag.
    /// </summary>
    /// <returns><c>true</c> if this instance is hide star on end drag; otherwise, <c>false</c>.</returns>
    public bool IsHideStarOnEndDrag() {
        return hideStarOnEndDrag;
    }

    /// <summary>
    /// Determines whether this instance is create star on awake.
    /// </summary>
    /// <returns><c>true</c> if this instance is create star on awake; otherwise, <c>false</c>.</returns>
    public bool IsCreateStarOnAwake() {
        return createStarOnAwake;
    }

    /// <summary>
    /// Gets the game mode.
    /// </summary>
    /// <returns>The game mode.</returns>
    public int GetGameMode() {
        return currentMode;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Empty hooks; a subclass overrides only the ones it needs.
    /// </summary>
    public virtual void AddNewCorrectPosition() { }
    public virtual void HideStatus() { }
    public virtual void PlayEquipSound() { }

    #endregion

    protected override void OnAwake()
    {
        // Set before base.OnAwake runs, so currentGame already refers to this instance during it.
        // The last instance to awake replaces any earlier one.
        currentGame = this;
        WebLinks.Update(this);

        base.OnAwake();
        // Resources.Load returns null when nothing exists at this path, so starParticlePrefab can
        // be null afterwards.
        starParticlePrefab = Resources.Load("Prefab/starItem", typeof(GameObject)) as GameObject;

    }

    void OnDestroy()
    {
    }
    
    protected virtual void Start() { }

	protected virtual void Update() {}

    /// <summary>
    /// Starts the Android home screen with an ACTION_MAIN / CATEGORY_HOME intent. This sends the
    /// game to the background instead of ending it. It relies on Android Java classes.
    /// </summary>
    public void OnClosePressed()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", new System.Object[0]);
        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_MAIN"));
        intent.Call<AndroidJavaObject>("addCategory", intentClass.GetStatic<string>("CATEGORY_HOME"));
        intent.Call<AndroidJavaObject>("setFlags", intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK"));
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intent);

    }

    /// <summary>
    /// Converts the first touch on mobile, or the mouse elsewhere, to a world point on z = 0.
    /// </summary>
    public static Vector3 GetCurrentPlatformClickPosition(Camera camera) {
        Vector3 input = Vector3.zero;
        if (Application.isMobilePlatform){
            // With no touch, input stays at zero, so the result is the world point of the screen's
            // bottom-left corner, not a "no click" value.
            if (Input.touchCount > 0){
                input = Input.GetTouch(0).position;
            }
        }
        else{
            input = Input.mousePosition;
        }
        input = camera.ScreenToWorldPoint(input);
        input.z = 0;
        return input;
    }
}
