using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupSelectMode : MonoBehaviour {

    /// <summary>
    /// Static, so the chosen mode outlives the popup and a scene load. It is 0 until a mode is
    /// clicked.
    /// </summary>
    public static int currentMode = 0;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

    public void OnModeClick(int mode = 0)
    {
        currentMode = mode;
    }
}
