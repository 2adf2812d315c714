/*
 * Creates the popup prefab under the object named Canvas, passes it this component's scene name
 * and title, then opens it.
 */
using UnityEngine;


public class GoToScenesController : MonoBehaviour {

    public GameObject prefabPopup;
    public string name;
    public string title;

    public void OpenPopupScenes()
    {
        GameObject popup = GameObject.Instantiate(prefabPopup, GameObject.Find("Canvas").transform);
        popup.GetComponent<GoToScenesPopup>().scensesName = name;
        popup.GetComponent<GoToScenesPopup>().scensesTitle = title;
        popup.GetComponent<Ricimi.Popup>().Open();

    }
}
