using UnityEngine.UI;
using UnityEngine;

public class AdPanelControl : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        // Checked only once in Start, so buying ad removal while this panel is showing does not
        // hide it.
        if ( Purchaser.isRemoveAds())
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
