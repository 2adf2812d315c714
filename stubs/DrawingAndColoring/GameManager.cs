// Stand-in for the drawing-and-colouring kit's game manager (not available here): holds the
// drawing camera and current background and resets or enables colouring of shape parts.
using UnityEngine;

namespace IndieStudio.DrawingAndColoring.Logic
{
    /// <summary>
    /// Colouring scene manager.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public Camera drawCamera;
        public GameObject currentBg;

        /// <summary>
        /// Sets every live shape part back to white.
        /// </summary>
        public void CleanCurrentShapeScreen()
        {
            foreach (ShapePart part in FindObjectsOfType<ShapePart>())
            {
                part.targetColor = Color.white;
            }
        }

        /// <summary>
        /// Makes the current background colourable by giving it a ShapePart if it has none.
        /// </summary>
        public void SwichToColorBg()
        {
            if (currentBg.GetComponent<ShapePart>() == null)
            {
                currentBg.AddComponent<ShapePart>();
            }
        }
    }
}
