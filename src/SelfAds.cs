/*
 * Runs the in-house ad button. It downloads a platform-specific JSON list of promoted apps, then
 * every 30 seconds shows a random app's icon from an asset bundle and opens that app's store link
 * when tapped. One instance is kept across scenes, and its static accessors let other code pick
 * random entries or ask whether the list and its interstitial flag are ready. Nothing is available
 * until LoadAsync finishes, and a failed download leaves every accessor reporting not ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelfAds : MonoBehaviour
{
	public const string CONFIG_WEBSITE = "https://configs.adhost.example/ads/";

	private SelfAdsList listAds;
	private static SelfAds instance = null;
	private bool isAdsLoaded;

	private Image icon;

	private GameObject star;

	private SelfAdsList.SelfAdsItem currentAd;

	/// <summary>
	/// The static accessors answer from the live instance: null or false while there is none or
	/// its config has not loaded.
	/// </summary>
	public static SelfAdsList.SelfAdsItem GetRandomAds()
	{
		return instance != null ? instance.GetRandomItemAds() : null;
	}

	public static SelfAdsList.SelfAdsItem GetRandomFeature()
	{
		return instance != null ? instance.GetRandomItemFeature() : null;
	}

	public static bool IsAdsReady()
	{
		return instance != null && instance.isAdsLoaded;
	}

	public static bool IsInterstitialAdsReady()
	{
		// Also requires the config's enableInterstitial flag. RewardVideoAds uses this check to
		// gate its self-ads slot.
		return IsAdsReady() && instance.listAds.enableInterstitial;
	}

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		icon = GetComponentInChildren<Image> ();
		star = icon.transform.Find ("starAds").gameObject;

		StartCoroutine (LoadAsync ());

		GetComponent<Button> ().onClick.AddListener(delegate {
			// Before the config has loaded there is no app to open.
			if (currentAd != null) {
				Application.OpenURL (currentAd.GetAppLinkUrl());
			}
		});
    }
    
	private SelfAdsList.SelfAdsItem GetRandomItemAds()
	{
		if (isAdsLoaded) {
			// Random.Range with int arguments excludes the upper bound, so every item has an equal
			// chance.
			return listAds.items [Random.Range (0, listAds.items.Length)];
		}
		return null;
	}

	private SelfAdsList.SelfAdsItem GetRandomItemFeature()
	{
		if (isAdsLoaded) {
			// A missing or empty feature list falls back to the regular items.
			if (listAds.features != null && listAds.features.Length > 0) {
				return listAds.features [Random.Range (0, listAds.features.Length)];
			} else {
				return listAds.items [Random.Range (0, listAds.items.Length)];
			}
		}
		return null;
	}

    IEnumerator RotatorAds() {
		while (true) {
			Hide ();
			yield return new WaitForSeconds (0.5F);
			Show ();
			// Each cycle shows one random app for 30 seconds, after a half-second pause.
			yield return new WaitForSeconds (30);
		}
    }

	private void Show()
	{
		currentAd = GetRandomItemAds ();
		StartCoroutine (SelfAdsList.LoadIconImage (icon, currentAd));
	}

	private void Hide()
    {
    }

	IEnumerator LoadAsync()
	{
		string configFileURL = CONFIG_WEBSITE;
		if (Application.platform == RuntimePlatform.Android) {
			configFileURL += "SelfAdsAndroid.json";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			configFileURL += "SelfAdsIOS.json";
		} else {
			configFileURL += "SelfAdsAndroid.json";
		}
		WWW www = new WWW (configFileURL);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			// The first three bytes are dropped before UTF-8 decoding, so the JSON must begin at
			// the fourth byte of the served file.
			string json = System.Text.Encoding.UTF8.GetString (www.bytes, 3, www.bytes.Length-3);
			listAds = JsonUtility.FromJson<SelfAdsList> (json);
			isAdsLoaded = true;

			// Set before RotatorAds starts, so the first icon load caches the asset bundle under
			// this config's version.
			SelfAdsList.AssetVersion = listAds.version;
            
			gameObject.SetActive (true);

			StartCoroutine (RotatorAds ());

			setupOptionAds ();
		}
	}
    
    private void setupOptionAds()
    {
        if (listAds != null && listAds.optionAds)
        {
        }
    }
}
