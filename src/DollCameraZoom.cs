using UnityEngine;

/// <summary>
/// Holds the camera that looks at the doll, reachable through the static instance set in Awake.
/// </summary>
public class DollCameraZoom : MonoBehaviour
{
    public static DollCameraZoom instance;

    public Camera targetCamera;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Sets the orthographic size of the target camera, e.g. the zoom restored from a save.
    /// </summary>
    public void SetCurrentZoom(float zoom)
    {
        targetCamera.orthographicSize = zoom;
    }
}
