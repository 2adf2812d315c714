// Stand-in for the transparent camera capture helper (not available here): nothing is rendered
// here, so the capture is a blank texture of the screen size.
using UnityEngine;

/// <summary>
/// Captures what a camera sees into a texture.
/// </summary>
public static class zzTransparencyCapture
{
    public static Texture2D captureScreenshot(Camera camera)
    {
        return new Texture2D(Screen.width, Screen.height);
    }
}
