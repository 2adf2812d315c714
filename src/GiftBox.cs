/*
 * Plays this box's own audio clip as soon as it appears, then wires two buttons that both destroy
 * the box's parent. The main button also opens a random self-ad's link when one was found, and
 * otherwise the default gift-box link.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GiftBox : MonoBehaviour {

    void Awake() {
        //play sound when giftBox out
        AudioSource audio = GetComponent<AudioSource>();
        AudioUtils.PlaySound(audio, audio.clip);
    }

	// Use this for initialization
	void Start () {
        // The ad is picked once here, so every click opens the ad the closure captured.
        SelfAdsList.SelfAdsItem currentAd = SelfAds.GetRandomFeature();
        if (currentAd != null)
        {
            StartCoroutine(SelfAdsList.LoadIconImage(transform.Find("Image").GetComponent<Image>(), currentAd));
        }
        
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject.transform.parent.gameObject);
            if (currentAd != null)
            {
                Application.OpenURL(currentAd.GetAppLinkUrl());
            }
            else
            {
                WebLinks.OpenGiftBox();
            }
        });
        transform.Find("CloseGift").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject.transform.parent.gameObject);
        });
    }
}
