// Stand-in for the UI kit's popup opener (not available here): puts a popup prefab on the canvas.
using UnityEngine;

namespace Ricimi
{
    /// <summary>
    /// Instantiates popupPrefab under the object named "Canvas" and opens it.
    /// </summary>
    public class PopupOpener : MonoBehaviour
    {
        public GameObject popupPrefab;

        public void OpenPopup()
        {
            GameObject popup = Instantiate(popupPrefab, GameObject.Find("Canvas").transform, false);
            popup.GetComponent<Popup>().Open();
        }
    }
}
