/*
 * Static helpers over Chartboost at the default location. They cache both an interstitial and a
 * rewarded video, report whether either is available, and show the interstitial in preference.
 * After showing, they cache again.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartboostAdManager {
	public static bool hasAd()
	{
		return Chartboost.hasInterstitial (CBLocation.Default) || Chartboost.hasRewardedVideo (CBLocation.Default);
	}
	public static void loadAd()
	{
		Chartboost.cacheInterstitial (CBLocation.Default);
		Chartboost.cacheRewardedVideo (CBLocation.Default);
	}
	public static void showAd()
	{
		if (Chartboost.hasInterstitial (CBLocation.Default)) {
	 		Chartboost.showInterstitial (CBLocation.Default);
		} else if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
			Chartboost.showRewardedVideo (CBLocation.Default);
		}
		 
		loadAd ();
	}
}
