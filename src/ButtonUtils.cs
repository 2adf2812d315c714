/*
 * Hooks one handler onto this object's Button, or onto its Toggle if no Button exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonUtils : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Button button = this.GetComponent<Button>();
		if (null != button)
		{
			button.onClick.AddListener(OnClickListener);
		} else {
			Toggle toggle = this.GetComponent<Toggle>();
			if (toggle != null)
			{
				toggle.onValueChanged.AddListener(OnClickListener);
			}
		}
	}

	void OnClickListener () {
	}

    /// <summary>
    /// Adapter so a Toggle's bool event can reach the parameterless handler.
    /// </summary>
    void OnClickListener(bool check) {
        OnClickListener();
    }
}
