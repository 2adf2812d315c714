// Stand-in for the drawing-and-colouring kit's colourable part (not available here): its target
// colour is applied to the SpriteRenderer on the same object.
using UnityEngine;

namespace IndieStudio.DrawingAndColoring.Logic
{
    /// <summary>
    /// A colourable part of a shape.
    /// </summary>
    public class ShapePart : MonoBehaviour
    {
        [SerializeField]
        private Color m_TargetColor = Color.white;

        /// <summary>
        /// The part's colour; setting it also colours the SpriteRenderer.
        /// </summary>
        public Color targetColor
        {
            get { return m_TargetColor; }
            set
            {
                m_TargetColor = value;
                GetComponent<SpriteRenderer>().color = value;
            }
        }
    }
}
