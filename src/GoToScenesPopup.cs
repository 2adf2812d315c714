/*
 * Shows the title set by the opener and, on confirm, hands the scene name to a MenuScenesLoader on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;


public class GoToScenesPopup : MonoBehaviour
{

    public Text heading;
    public Text title;
    public string scensesName;
    public string scensesTitle;

    public void GoToScenes()
    {
        GetComponent<MenuScenesLoader>().LoadScenes(scensesName);

    }


    // Use this for initialization
    void Start()
    {
        heading.text = "Go " + scensesTitle;
        title.text = "Do you want to go to \n" + scensesTitle + "?";
    }

    // Update is called once per frame
    void Update()
    {

    }
}
