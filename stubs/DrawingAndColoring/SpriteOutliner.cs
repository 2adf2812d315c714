// Stand-in for the drawing-and-colouring kit's sprite outline component (not available here): a
// marker.
using UnityEngine;

namespace IndieStudio.DrawingAndColoring.Logic
{
    /// <summary>
    /// Marks a sprite drawn as the outline of a shape part.
    /// </summary>
    public class SpriteOutliner : MonoBehaviour
    {
    }
}
