using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Loading screen. The scene field must be set before Start runs, because Start begins loading it
/// at once.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    bool loadScene = false;

    [SerializeField]
    public string scene;

    [SerializeField]
    public Text loadingText;

    void Start()
    {
        loadScene = true;

        StartCoroutine(LoadNewScene());
    }

    void Update()
    {
        if (loadScene)
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 1));
    }

    // The coroutine runs on its own at the same time as Update() and loads the scene set in the scene field.
    IEnumerator LoadNewScene()
    {
        // Start an asynchronous operation to load the scene.
        AsyncOperation async = SceneManager.LoadSceneAsync(scene);

        // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
