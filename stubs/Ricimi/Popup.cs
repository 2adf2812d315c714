// Stand-in for the UI kit's popup component (not available here): shows and closes a popup object.
using UnityEngine;

namespace Ricimi
{
    /// <summary>
    /// A popup window: Open shows it, Close hides and destroys it.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
            EngineHost.Print("popup", "popup opened " + name);
        }

        public void Close()
        {
            EngineHost.Print("popup", "popup closed " + name);
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
