using UnityEngine;
using UnityEngine.UI;

public class PopupWinCompare : MonoBehaviour {

	// Use this for initialization


    public Text textLevel;

    private CompareMode compareMode;

    void Awake(){
        // If no object is named "Camera", this throws. If the object has no CompareMode, the level
        // text and continue button do nothing.
        compareMode = GameObject.Find("Camera").GetComponent<CompareMode>();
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

        if (compareMode != null)
        {
            // The level number is shown as the mode counts it: level 1 displays "1".
            textLevel.text = compareMode.GetCurrentGameLevelNumber() + "";
        }
	}

	// Update is called once per frame
	void Update () {
	}
    public void OnContinueClick()
    {
        if (compareMode != null)
        {
            compareMode.BtnGoToNextLevel();
        }
    }
}
