/*
 * Full-screen panel for a promoted app. Show opens the Content child and fills it with a random
 * SelfAds entry and its images; the play button opens that app's link, or the gift box page when
 * there is no entry. The static Show goes through the first awakened instance, whose Start must
 * already have found Content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelfAdsInterstitial : MonoBehaviour {

    public static SelfAdsInterstitial instance;

	private GameObject content;
	public Image icon;
	public Image topBanner;
	public Button buttonPlay;

	public Text title;
	public Text description;

	private SelfAdsList.SelfAdsItem currentAd;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

	// Use this for initialization
	void Start () {
		content = transform.Find ("Content").gameObject;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShowAds()
	{
		content.SetActive (true);

		currentAd = SelfAds.GetRandomAds ();

		// With no entry, for example before the self-ads config has loaded, the panel still opens
		// with whatever text and images it held before.
		if (currentAd != null) {
			StartCoroutine (SelfAdsList.LoadIconImage (icon, currentAd));
			StartCoroutine (SelfAdsList.LoadBannerImage (topBanner, currentAd));

			title.text = currentAd.title;
			description.text = currentAd.description;
		}
	}

	public void PlayClick()
	{
		if (currentAd != null) {
			Application.OpenURL (currentAd.GetAppLinkUrl ());
		} else {
			WebLinks.OpenGiftBox ();
		}
	}

    public static void Show()
    {
		instance.ShowAds ();
    }
}
