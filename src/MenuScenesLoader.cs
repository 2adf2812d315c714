using UnityEngine;

public class MenuScenesLoader : MonoBehaviour
{

    public GameObject loader;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void LoadScenes(string scene)
    {
      
        // scene is assigned before SetActive, so SceneLoader.Start finds it set. Passing false to
        // SetParent keeps the prefab's local layout rather than its world position.
        GameObject loadPrefab = GameObject.Instantiate(loader);
        loadPrefab.GetComponent<SceneLoader>().scene = scene;
        loadPrefab.transform.SetParent(GameObject.Find("Canvas").transform, false);
        loadPrefab.SetActive(true);
    }
}
