/*
 * Persistent singleton holding a native-ad popup. The static Show activates the popup and asks it
 * to load an ad, and Hide deactivates it. Both need an instance to have woken first.
 */
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;

public class FBCanvas : MonoBehaviour
{
    private static FBCanvas instance;

    public FBNativeAds popAds;

    void Awake()
    {
        if (null == instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public static void Show()
    {
        instance.popAds.gameObject.SetActive(true);
        instance.popAds.LoadAd();
    }


    public static void Hide()
    {
        instance.popAds.gameObject.SetActive(false);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

}
