using UnityEngine;

/// <summary>
/// Marks the camera that takes the player's touches in a mode scene; each mode requires it on its
/// camera and links it with [AutoLink].
/// </summary>
public class TouchScreen : MonoBehaviour
{
}
