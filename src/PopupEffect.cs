/*
 * Shows FBCanvas while this popup is active, and hides it when the child named Button deactivates
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
			{
				this.gameObject.SetActive(false);
			}
	        );
	}
	
	void OnEnable() {
		
		FBCanvas.Show();
	}
	
	void OnDisable() {
		FBCanvas.Hide();
	}
}
