/*
 * Opens store, more-games, gift-box, update and arcade pages, choosing the link by runtime
 * platform from static URL strings. Update asks ConfigLoader for each key, passing the current
 * value as the default, and overwrites the field in a callback. Until a callback arrives, any link
 * that is opened uses the built-in value. CheckUpdate and StartUpdate decide on and perform a
 * forced update from three config strings, and StartArcade reports whether a link was configured.
 */
using UnityEngine;

public static class WebLinks
{
	public static string IOS_LISTING = "https://itunes.apple.com/app/example-app/id0000000000";
	/// <summary>
	/// Because this is const, Update cannot override it; the listing link is this prefix plus
	/// Application.identifier.
	/// </summary>
	public const string ANDROID_LISTING = "market://details?id=";
	public const string ANDROID_LISTING_WEB = "https://play.google.com/store/apps/details?id=";
	
	public static string ANDROID_MORE_GAMES = "market://search?q=pub:Example Games";
	public static string IOS_MORE_GAMES = "itms://itunes.apple.com/artist/example-developer/id0000000000";
	public static string ANDROID_MORE_GAMES_WEB = "https://play.google.com/store/apps/developer?id=Example+Games";
	public static string ANDROID_GIFT_BOX = "market://search?q=pub:Example Games";
	public static string IOS_GIFT_BOX = "itms://itunes.apple.com/artist/example-developer/id0000000000";
	public static string ANDROID_GIFT_BOX_WEB = "https://play.google.com/store/apps/developer?id=Example+Games";
	
	public static void RateGame()
	{
		string weblink = string.Empty;
		// Android opens the store app and iPhone the fixed listing; every other platform, the
		// editor included, gets the web listing.
		if (Application.platform == RuntimePlatform.Android)
		{
			weblink = ANDROID_LISTING + Application.identifier;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			weblink = IOS_LISTING;
		}
		else
		{
			weblink = ANDROID_LISTING_WEB + Application.identifier;
		}
		Application.OpenURL(weblink);
	}
	
	/// <summary>
	/// Uses the same platform choice as RateGame, but every link here comes from fields that config
	/// can override.
	/// </summary>
	public static void OpenMoreGames()
	{
		string weblink = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			weblink = ANDROID_MORE_GAMES;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			weblink = IOS_MORE_GAMES;
		}
		else
		{
			weblink = ANDROID_MORE_GAMES_WEB;
		}
		Application.OpenURL(weblink);
	}
	
	public static void OpenGiftBox()
	{
		string weblink = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			weblink = ANDROID_GIFT_BOX;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			weblink = IOS_GIFT_BOX;
		}
		else
		{
			weblink = ANDROID_GIFT_BOX_WEB;
		}
		Application.OpenURL(weblink);
	}
	
	
	//FORCE UPDATE
	public static string ANDROID_UPDATE_URL = string.Empty;
	public static string ANDROID_UPDATE_VERSION = "1.0";
	/// <summary>
	/// Held as text; CheckUpdate compares it to the literal "true".
	/// </summary>
	public static string ANDROID_UPDATE_FORCE = "false";
	public static bool CheckUpdate()
	{
		// Only an exact "true" forces an update, and any version text that differs from
		// Application.version, older or newer, triggers it. Example: version "1.0" from config
		// against an app at "1.1", with force "true", returns true.
		if (ANDROID_UPDATE_FORCE == "true" && ANDROID_UPDATE_VERSION != Application.version)
		{
			return true;
		}
		return false;
	}
	public static void StartUpdate()
	{
		string weblink = string.Empty;
		// An empty config URL falls back to the store listing, and the fallback is written into
		// the field, so later calls reuse it.
		if (ANDROID_UPDATE_URL == string.Empty)
		{
			ANDROID_UPDATE_URL = ANDROID_LISTING + Application.identifier;
		}
		
		if (Application.platform == RuntimePlatform.Android)
		{
			weblink = ANDROID_UPDATE_URL;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			weblink = ANDROID_UPDATE_URL;
		}
		else
		{
			weblink = ANDROID_LISTING_WEB + Application.identifier;
		}
		Application.OpenURL(weblink);
	}
	
	
	//Arcade
	public static string ANDROID_ARCADE_URL = string.Empty;
	/// <summary>
	/// Both arcade links start empty, so StartArcade returns false until config fills them;
	/// non-iPhone platforms use the Android link.
	/// </summary>
	public static string IOS_ARCADE_URL = string.Empty;
	public static bool StartArcade()
	{
		string weblink = string.Empty;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			weblink = ANDROID_ARCADE_URL;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			weblink = IOS_ARCADE_URL;
		}
		else
		{
			weblink = ANDROID_ARCADE_URL;
		}
		
		// An empty link means no arcade is configured, so the method returns false without opening
		// anything.
		if (weblink != string.Empty)
		{
			Application.OpenURL(weblink);
			return true;
		}
		return false;
	}


	//Ads
	public static string ENABLE_HEYZAP_BANNER = "false";
	
	/// <summary>
	/// Calling this again re-requests every key, using the values from the previous round as
	/// defaults. monoBehavior is handed to ConfigLoader with each request.
	/// </summary>
	public static void Update(MonoBehaviour monoBehavior)
	{
		
		//RateGame
		ConfigLoader.GetValueForKeyAsync("IOS_LISTING", IOS_LISTING, (value) =>
		                                 {
			IOS_LISTING = value;
		}, monoBehavior);
		
		
		//GetMoreFree
		ConfigLoader.GetValueForKeyAsync("ANDROID_MORE_GAMES", ANDROID_MORE_GAMES, (value) =>
		                                 {
			ANDROID_MORE_GAMES = value;
		}, monoBehavior);
		
		ConfigLoader.GetValueForKeyAsync("IOS_MORE_GAMES", IOS_MORE_GAMES, (value) =>
		                                 {
			IOS_MORE_GAMES = value;
		}, monoBehavior);
		
		ConfigLoader.GetValueForKeyAsync("ANDROID_MORE_GAMES_WEB", ANDROID_MORE_GAMES_WEB, (value) =>
		                                 {
			ANDROID_MORE_GAMES_WEB = value;
		}, monoBehavior);
		
		
		ConfigLoader.GetValueForKeyAsync("ANDROID_GIFT_BOX", ANDROID_GIFT_BOX, (value) =>
		                                 {
			ANDROID_GIFT_BOX = value;
		}, monoBehavior);
		
		ConfigLoader.GetValueForKeyAsync("IOS_GIFT_BOX", IOS_GIFT_BOX, (value) =>
		                                 {
			IOS_GIFT_BOX = value;
		}, monoBehavior);
		
		ConfigLoader.GetValueForKeyAsync("ANDROID_GIFT_BOX_WEB", ANDROID_GIFT_BOX_WEB, (value) =>
		                                 {
			ANDROID_GIFT_BOX_WEB = value;
		}, monoBehavior);
		
		
		//FORCE UPDATE
		ConfigLoader.GetValueForKeyAsync("ANDROID_UPDATE_URL", ANDROID_UPDATE_URL, (value) =>
		                                 {
			ANDROID_UPDATE_URL = value;
		}, monoBehavior);
		
		ConfigLoader.GetValueForKeyAsync("ANDROID_UPDATE_VERSION", ANDROID_UPDATE_VERSION, (value) =>
		                                 {
			ANDROID_UPDATE_VERSION = value;
		}, monoBehavior);
		
		// Until this callback sets the value to "true", CheckUpdate returns false whatever the
		// version.
		ConfigLoader.GetValueForKeyAsync("ANDROID_UPDATE_FORCE", ANDROID_UPDATE_FORCE, (value) =>
		                                 {
			ANDROID_UPDATE_FORCE = value;
		}, monoBehavior);


		//Arcade
		ConfigLoader.GetValueForKeyAsync("ANDROID_ARCADE_URL", ANDROID_ARCADE_URL, (value) =>
		                                 {
			ANDROID_ARCADE_URL = value;
		}, monoBehavior);
		ConfigLoader.GetValueForKeyAsync("IOS_ARCADE_URL", IOS_ARCADE_URL, (value) =>
		                                 {
			IOS_ARCADE_URL = value;
		}, monoBehavior);


		//Ads
		ConfigLoader.GetValueForKeyAsync("ENABLE_HEYZAP_BANNER", ENABLE_HEYZAP_BANNER, (value) =>
		                                 {
			ENABLE_HEYZAP_BANNER = value;
		}, monoBehavior);
	}
}
