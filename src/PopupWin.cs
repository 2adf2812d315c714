using UnityEngine;
using UnityEngine.UI;

public class PopupWin : MonoBehaviour {

	// Use this for initialization


    public Text textLevel;

    private PuzzleMode puzzleMode;

    void Awake(){
        // If no object is named "Camera", this throws. If the object has no PuzzleMode, the level
        // text and continue button do nothing.
        puzzleMode = GameObject.Find("Camera").GetComponent<PuzzleMode>();
        // check sound state and set volume
        if (PlayerPrefs.GetString("sound") == "isOff")
        {

            var audios = this.GetComponentsInChildren<AudioSource>();
            foreach (var a in audios)
            {
                a.volume = 0;
            }
        }
        else
        {

            var audios = this.GetComponentsInChildren<AudioSource>();
            foreach (var a in audios)
            {
                a.volume = 1;
            }
        }
    }

	void Start () {

        if (puzzleMode != null)
        {
            // The level number is shown as the mode counts it: level 1 displays "1".
            textLevel.text = puzzleMode.GetCurrentGameLevelNumber() + "";
        }
	}

	// Update is called once per frame
	void Update () {
	}
    public void OnContinueClick()
    {
        if (puzzleMode != null)
        {
            puzzleMode.BtnGoToNextLevel();
        }
    }
}
