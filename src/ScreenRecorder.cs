/*
 * Keeps one recorder across scenes and copies the camera's render texture into a new texture. The
 * copy is returned as a thumbnail, stored as a time-stamped PNG, or, when K is pressed, written to
 * a fixed photo file before the Gallery scene loads.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

public class ScreenRecorder : MonoBehaviour {

    public static ScreenRecorder instance;

    bool captureScreenshot = false;

    public Camera cam;

    void Awake()
    {
        if (null == instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public Texture2D TakeTheThumb()
    {
        return toTexture2D(cam.targetTexture);
    }

    public Texture2D toTexture2D(RenderTexture rTex)
    {
        Texture2D tex = new Texture2D(300, 300);
        // ReadPixels reads from the active render texture, so the camera's target must be made
        // active first.
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();

        return tex;
    }

    public void takePicture()
    {
        Texture2D tex = toTexture2D(cam.targetTexture);

        // The yyyyMMddHHmmss stamp makes names sort by time; two shots taken in the same second
        // share one file name.
        string time = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        string pictureName = time + ".png";
        string folderPath = Application.persistentDataPath + "/" + "Screenshots/";
        string path = folderPath + pictureName;
        if (!File.Exists(folderPath))
        {
            FileInfo fileInfo = new FileInfo(folderPath);
            fileInfo.Directory.Create();
        }
        File.WriteAllBytes(path, tex.EncodeToPNG());
        // Each call creates a new texture, so the copy is destroyed once it has been encoded.
        Destroy(tex);
    }

    void Update()
    {
        // A key press sets the flag and it is cleared before use, so each press saves once.
        captureScreenshot |= Input.GetKeyDown("k");
        if (captureScreenshot)
        {
            captureScreenshot = false;
            Texture2D tex = toTexture2D(cam.targetTexture);

            string folderPath = Application.persistentDataPath + "/" + "Screenshots/";
            string path = folderPath + "photo" + ".png";
            if (!File.Exists(folderPath))
            {
                FileInfo fileInfo = new FileInfo(folderPath);
                fileInfo.Directory.Create();
            }
            File.WriteAllBytes(path, tex.EncodeToPNG());

            SceneManager.LoadScene("Gallery");
        }
    }
}
