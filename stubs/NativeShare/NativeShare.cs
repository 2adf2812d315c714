// Stand-in for the native share sheet package (not available here): prints what would be shared.
using UnityEngine;

/// <summary>
/// Opens the phone's share sheet for a file.
/// </summary>
public static class NativeShare
{
    public static void Share(string filePath, string subject, string message, bool isImage, string authority)
    {
        EngineHost.Print("share", "share " + (isImage ? "image " : "file ") + filePath + " subject \"" + subject
            + "\" message \"" + message + "\" via " + authority);
    }
}
