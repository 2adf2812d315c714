/*
 * Serializable shape of the self-ads JSON read by JsonUtility, plus one shared asset bundle
 * holding each app's sprites. Icons are looked up by appId, and banners by banner_ followed by
 * appId. LoadIconImage downloads the bundle once per run and keeps it in a static field, while
 * LoadBannerImage only uses it if it is already there. AssetVersion, copied from the config by
 * SelfAds, decides when a cached bundle is replaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SelfAdsList 
{
	[System.Serializable]
	public class SelfAdsItem 
	{
		public string appId;
		public string appLinkUrl;

		public string title;
		public string description;

		/// <summary>
		/// On Android the link is rebuilt from ANDROID_LISTING and appId and stored back into
		/// appLinkUrl. Other platforms return appLinkUrl from the JSON unchanged.
		/// </summary>
		public string GetAppLinkUrl()
		{
			if (Application.platform == RuntimePlatform.Android) {
				appLinkUrl = WebLinks.ANDROID_LISTING + appId;
			}
			return appLinkUrl;
		}
	}

	private static AssetBundle MyAssetBundle;
	public bool enableInterstitial;

	public int version;

	public bool optionAds;
	public static int AssetVersion;

	public SelfAdsItem[] items = new SelfAdsItem[0];
	public SelfAdsItem[] features = new SelfAdsItem[0];

	public static IEnumerator LoadIconImage(Image icon, SelfAdsItem adItem)
	{
		if (MyAssetBundle == null) {
			string url = SelfAds.CONFIG_WEBSITE + "selfadsandroid.unity3d";
			// iOS has its own bundle, named like its config.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				url = SelfAds.CONFIG_WEBSITE + "selfadsios.unity3d";
			}
			// The bundle is cached under the config's version. A newer bundle is downloaded only when
			// that number changes.
			var www = WWW.LoadFromCacheOrDownload (url, AssetVersion);
			yield return www;

			// On error the message is logged and the coroutine continues after one frame.
			// MyAssetBundle may then stay null, leaving the icon's sprite unchanged.
			if (!string.IsNullOrEmpty (www.error)) {
				MyLogger.Log (www.error);
				yield return null;
			}

			MyAssetBundle = www.assetBundle;
		}

		if (MyAssetBundle != null) {
			icon.sprite = MyAssetBundle.LoadAsset<Sprite> (adItem.appId);
		}

	}

	public static IEnumerator LoadBannerImage(Image icon, SelfAdsItem adItem)
	{
		// Never downloads anything: until an icon load has fetched the bundle, the banner keeps
		// its current sprite.
		if (MyAssetBundle != null) {
			if (MyAssetBundle.Contains ("banner_"+adItem.appId)) {
				icon.sprite = MyAssetBundle.LoadAsset<Sprite> ("banner_"+adItem.appId);
			} else {
				icon.sprite = MyAssetBundle.LoadAsset<Sprite> (adItem.appId);
			}
		}
		yield return null;
	}
}
