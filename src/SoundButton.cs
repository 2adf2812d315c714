/*
 * Binds a Toggle named music or sound to a PlayerPrefs entry of the same name and to the static
 * flag that AudioUtils reads. Start restores the saved state, each change saves it, and Update
 * copies in flag changes made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton: MonoBehaviour {
	public Toggle button;
	private bool cacheSoundOn;
	private bool cacheMusicOn;
	public static bool soundOn;
	public static bool musicOn;
	
	void Start () {
		// With neither saved value present, the toggle keeps its current state.
		if (PlayerPrefs.GetString(button.name)=="isOn")
		{
			button.isOn = true;
		}
		else if (PlayerPrefs.GetString(button.name)=="isOff")
		{
			button.isOn = false;
		}
		
		if (button.name=="music")
		{
			button.onValueChanged.AddListener(GameObject.Find ("BgSoundCtrl").GetComponent<Music>().musicSwitch);
			cacheMusicOn = musicOn = button.isOn;
		}
		
		if (button.name=="sound")
		{
			cacheSoundOn = soundOn = button.isOn;
		}
		
		button.onValueChanged.AddListener (onButtonChange);
	}

	void Update () {
		// The caches hold the flag values this toggle last matched, so any difference means
		// another script changed a flag.
		if (musicOn != cacheMusicOn || soundOn != cacheSoundOn)
		{
			if (button.name=="music")
			{
				button.isOn = cacheMusicOn = musicOn;
			}
			
			if (button.name=="sound")
			{
				button.isOn = cacheSoundOn = soundOn;
			}
		}
	}
	
	void onButtonChange (bool check) {
		if (button.isOn)
		{
			PlayerPrefs.SetString (button.name, "isOn");
		}
		else
		{
			PlayerPrefs.SetString (button.name, "isOff");
		}
		
		if (button.name=="music")
		{
			musicOn = button.isOn;
		}
		
		if (button.name=="sound")
		{
			soundOn = button.isOn;
		}
	}
}
