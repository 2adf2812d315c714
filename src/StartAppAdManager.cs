/*
 * Loads ads through StartAppWrapper and, after each show, queues the next load in a fixed cycle of
 * modes.
 */
using UnityEngine;
using StartApp;

public class StartAppAdManager : StartAppWrapper.AdEventListener
{
	static int index = 0;
	public static bool isAdLoaded = false;
	
	public void onReceiveAd()
	{
		// Set by this listener callback and cleared by showAd.
		isAdLoaded = true;
	}
	
	public void onFailedToReceiveAd()
	{
	}
	
	public static void loadAd()
	{
		StartAppWrapper.loadAd(StartAppWrapper.AdMode.OFFERWALL, new StartAppAdManager());
		index = 1;
	}
	
	public static void showAd()
	{
		StartAppWrapper.showAd();
		isAdLoaded = false;

		// Index values 1 to 4 step through AUTOMATIC, REWARDED_VIDEO, FULLPAGE and then OFFERWALL
		// before repeating; at 0, before loadAd has run, a show loads nothing new.
		if (index == 1)
		{
			index = 2;
			StartAppWrapper.loadAd(StartAppWrapper.AdMode.AUTOMATIC, new StartAppAdManager());
		}
		else if (index == 2)
		{
			index = 3;
			StartAppWrapper.loadAd(StartAppWrapper.AdMode.REWARDED_VIDEO, new StartAppAdManager());
		}
		else if (index == 3)
		{
			index = 4;
			StartAppWrapper.loadAd(StartAppWrapper.AdMode.FULLPAGE, new StartAppAdManager());
		}
		else if (index == 4)
		{
			index = 1;
			StartAppWrapper.loadAd(StartAppWrapper.AdMode.OFFERWALL, new StartAppAdManager());
		}
	}
}
