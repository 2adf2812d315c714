/*
 * Chooses which ad network to show when the player asks for a reward, rotating through ten
 * numbered slots, and records the item as unlocked in PlayerPrefs. Most slots unlock as soon as
 * their ad is asked to show; the Heyzap incentivized video (slot 2) unlocks only when the listener
 * reports it was watched to the end. The static adIndex remembers the slot used last, and Show
 * tries the slots after it in wrap-around order, so successive calls spread over the networks.
 * currentToUnlockItemKey carries the item key from Show to unlockItem, including to the listener
 * callback that fires later. unlockItem then refreshes the unlock buttons of the GameDressUp or
 * CompareMode on the Camera object, and checkUnlockedItem reports whether a key was unlocked or
 * everything was bought.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using IndieStudio.DrawingAndColoring.Logic;

public class RewardVideoAds : MonoBehaviour
{
	/// <summary>
	/// Holds the first RewardVideoAds to awake. Apart from Awake's own check, nothing in this class
	/// reads it, since every other member is static.
	/// </summary>
	public static RewardVideoAds instance;
    /// <summary>
    /// Slot of the network used by the last successful Show, 0 to 9: 0 Heyzap video, 1
    /// StartAppAdManager, 2 Heyzap incentivized, 3, 5 and 9 AppmediationAdManager, 4
    /// ChartboostAdManager, 6 InterstitialAds, 7 RevmobAdManager, 8 SelfAdsInterstitial. After a
    /// failed Show it is one past the slot it started from, so the next call begins further on.
    /// </summary>
    private static int adIndex;
    private static Heyzap.HZIncentivizedAd.AdDisplayListener nl;

    /// <summary>
    /// Display callback that Start registers with Heyzap incentivized ads. Slot 2 is the only path
    /// whose branches never call unlockItem, so this callback is the only place that grants its
    /// reward. The key is read from currentToUnlockItemKey when the callback fires, not when the
    /// video was started, so a Show or ShowAds call made in between changes which item, if any,
    /// gets unlocked.
    /// </summary>
    private Heyzap.HZIncentivizedAd.AdDisplayListener listener = new Heyzap.HZIncentivizedAd.AdDisplayListener((string adState, string adTag) => {
        // Only the complete state grants the item; every other state, including the incomplete one
        // below, leaves it locked.
        if (adState.Equals("incentivized_result_complete")) {
            unlockItem(currentToUnlockItemKey);
        }

        if (adState.Equals("incentivized_result_incomplete"))
        {
            // The user did not view the complete video. No reward.
        }
    });

    /// <summary>
    /// Keeps one instance alive across scenes and picks a random starting slot.
    /// </summary>
    void Awake()
	{
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        {
            // Destroy takes effect at the end of the frame, so a duplicate still runs the rest of
            // Awake and re-rolls adIndex below.
            Destroy(gameObject);
        }

        // Random.Range with int arguments excludes the upper bound, so the starting slot is 0 to
        // 6. Slots 7 to 9 are reached only through rotation or ShowAds. Starting at slot k means
        // the first network Show tries is slot k+1; for example, 3 makes Chartboost the first
        // choice.
        adIndex = UnityEngine.Random.Range(0, 7);
    }

    void Start()
    {
        // Without this registration, slot 2 still shows its video but the item is never unlocked,
        // because that slot's unlock happens only inside listener.
        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
    }

    /// <summary>
    /// Restarts the rotation after slot index, then shows an ad with no reward attached, because
    /// the empty key turns every unlockItem call into a no-op. It also overwrites
    /// currentToUnlockItemKey, so a Heyzap incentivized video still pending from an earlier Show
    /// unlocks nothing when it completes. Show only handles values 0 to 9; any other index matches
    /// no case, so nothing is shown and no notice appears.
    /// </summary>
    public static void ShowAds(int index)
    {
        RewardVideoAds.adIndex = index;
        RewardVideoAds.Show(string.Empty);
    }

    /// <summary>
    /// Item key of the latest Show call. It is shared by the immediate unlocks in Show and the
    /// delayed one in listener. An empty value means no reward is attached.
    /// </summary>
    private static string currentToUnlockItemKey = string.Empty;

    /// <summary>
    /// Each case k tries the ten slots in the order k+1, k+2, and so on, wrapping from 9 to 0 and
    /// ending with k itself. It stops at the first network that reports ready, stores that slot in
    /// adIndex, shows the ad and, except for slot 2, unlocks the item at once. If no network is
    /// ready, it shows a notice and moves adIndex one step forward. Example: adIndex 4,
    /// Appmediation not ready, InterstitialAds loaded: adIndex becomes 6, the interstitial shows
    /// and the key is written to PlayerPrefs.
    /// </summary>
    public static void Show(string toUnlockItemKey)
    {
        // The empty catch swallows any exception from a readiness check, a show call or
        // unlockItem, and the rest of the chain is skipped. adIndex is assigned before the show
        // call, so if showing throws, the slot still counts as used and the item stays locked.
        try
        {
            // Stored before any branch runs, so both the immediate unlocks and the later Heyzap
            // callback see this call's key.
            currentToUnlockItemKey = toUnlockItemKey;

            // Awake and every branch keep adIndex within 0 to 9; only ShowAds can set a value
            // outside that range.
            switch (adIndex) 
            {
                // Chain for case 0: slots 1 through 9, then slot 0 last.
                case 0:
                    {
                            if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                // The show call and the unlock run back to back, so the item is
                                // granted as soon as the ad is asked to show, whether or not the
                                // player watches it.
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                // No unlockItem here: the reward for slot 2 arrives only through
                                // listener.
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                // Slots 3, 5 and 9 all ask the same
                                // AppmediationAdManager.IsInterstitialReady. Within one call, the
                                // earliest of them in the chain takes the ad, and the later two
                                // are reached only after that same check has already failed.
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                // Slot 8 is gated by SelfAds.IsInterstitialAdsReady, which needs
                                // the self-ads config loaded with enableInterstitial set. The
                                // panel itself is opened through SelfAdsInterstitial.
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                // Heyzap.HZVideoAd is the plain video, not the incentivized one of
                                // slot 2. Like the interstitial slots, it unlocks immediately.
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }                                              
                            else {
                                // Nothing was ready, so the item stays locked. The next Show
                                // starts at case 1 and tries slot 2 first.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 1: slots 2 through 9, then 0 and 1.
                case 1:
                    {
                            if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                // adIndex is 2 now; a later Show therefore starts at case 2 even
                                // if this video is never completed.
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                // Example: if only StartAppAdManager is loaded, every earlier
                                // check fails and this branch runs, leaving adIndex at 1. The next
                                // call then begins at case 1 again.
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // The next call starts at case 2.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 2: slots 3 through 9, then 0 and 1, with slot 2 last. The
                // incentivized video is retried only after every other network has failed.
                case 2:
                    {
                            if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                // Landing here keeps adIndex at 2. The unlock again depends on
                                // listener receiving the complete state.
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else {
                                // The next call starts at case 3.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 3: slots 4 through 9, 0 to 2, then 3. Example: if only
                // Appmediation is ready, slot 5 takes it before slot 3 is reached, so adIndex
                // becomes 5, not 3.
                case 3:
                    {
                            if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                // Reached only after the slot 5 and slot 9 checks of this same
                                // call have failed, so this is a final retry of the Appmediation
                                // check.
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // The next call starts at case 4.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 4: slots 5 through 9, 0 to 3, then 4.
                case 4:
                    {
                            if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                // Chartboost, the slot this case started after, is tried last, so
                                // it is chosen again only when every other network is unavailable.
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // The next call starts at case 5.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 5: slots 6 through 9, 0 to 4, then 5. The first check reads
                // InterstitialAds.instance directly. If that is null, the exception ends the whole
                // chain in the empty catch with adIndex unchanged, and no later slot is tried.
                case 5:
                    {
                            if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                // Keeps adIndex at 5, the slot this case started after.
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // The next call starts at case 6.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 6: slots 7 through 9, 0 to 5, then 6.
                case 6:
                    {
                            if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                // RevmobAdManager is reached through its static instanse field,
                                // which is read without a null check like
                                // InterstitialAds.instance.
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // The next call starts at case 7, a slot Awake never picks at
                                // random.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 7: slots 8 and 9, 0 to 6, then 7.
                case 7:
                    {
                            // Self ads readiness is reported by SelfAds.IsInterstitialAdsReady.
                            if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                // SelfAdsInterstitial.Show calls ShowAds on its static instance. A
                                // SelfAdsInterstitial must therefore have awakened, and run Start,
                                // in the current scene.
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // The next call starts at case 8.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 8: slot 9, 0 to 7, then 8.
                case 8:
                    {
                            if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                // As in the other interstitial slots, the reward is granted when
                                // the self-ads panel opens, not when the player taps it.
                                unlockItem(currentToUnlockItemKey);
                            } 
                            else {
                                // The next call starts at case 9, the last case.
                                adIndex++;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
                // Chain for case 9: slots 0 through 9 in plain order. It is the only case whose
                // order does not wrap.
                case 9:
                    {
                            if (Heyzap.HZVideoAd.IsAvailable())
                            {
                                adIndex = 0;
                                Heyzap.HZVideoAd.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (StartAppAdManager.isAdLoaded)
                            {
                                adIndex = 1;
                                StartAppAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (Heyzap.HZIncentivizedAd.IsAvailable())
                            {
                                adIndex = 2;
                                Heyzap.HZIncentivizedAd.Show();
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 3;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (ChartboostAdManager.hasAd())
                            {
                                adIndex = 4;
                                ChartboostAdManager.showAd();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 5;
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (InterstitialAds.instance.isLoaded)
                            {
                                adIndex = 6;
                                InterstitialAds.instance.ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (RevmobAdManager.instanse.isIntersitialReady())
                            {
                                adIndex = 7;
                                RevmobAdManager.instanse.ShowIntersitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (SelfAds.IsInterstitialAdsReady())
                            {
                                adIndex = 8;
                                SelfAdsInterstitial.Show();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                            {
                                adIndex = 9;
                                // Reached only after the slot 3 and slot 5 checks of this same
                                // call have failed.
                                AppmediationAdManager.GetInstance().ShowInterstitial();
                                unlockItem(currentToUnlockItemKey);
                            }
                            else {
                                // Instead of stepping past the last case, the index wraps to 0, so
                                // the next call starts with StartAppAdManager.
                                adIndex = 0;
                                GameDressUp.ShowNotify ("Could not start reward videos, please check your internet connection!");
                            }
                    }

                    break;
            }
        }
        catch(Exception)
        {
        }
    }

    /// <summary>
    /// Stores 1 under the key in PlayerPrefs. It then refreshes the unlock buttons of the scene's
    /// Camera object, trying GameDressUp first and CompareMode only when the Camera has no
    /// GameDressUp. An empty key, as passed by ShowAds, does nothing at all.
    /// </summary>
    public static void unlockItem(string toUnlockItemKey)
    {
        // The comparison is by string value, so any empty key skips the write and the refresh.
        if (toUnlockItemKey != string.Empty)
        {
			MyLogger.Log (toUnlockItemKey);

            // checkUnlockedItem tests only whether the key exists, so the stored value 1 is never
            // read back here.
            PlayerPrefs.SetInt(toUnlockItemKey, 1);
            toUnlockItemKey = string.Empty;

            // The Camera object is looked up by name on every unlock. It must exist in the current
            // scene for either refresh to run.
            GameDressUp gameDress = GameObject.Find("Camera").GetComponent<GameDressUp>();
            if (gameDress != null)
            {
                gameDress.SetUnlockedButtonStatus();
            }
            else
            {
                CompareMode compareMode = GameObject.Find("Camera").GetComponent<CompareMode>();
                if (compareMode != null)
                {
                    compareMode.SetUnlockedButtonStatus();
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the key was ever written to PlayerPrefs, with any value, or when Purchaser
    /// reports that everything is unlocked. The purchase path needs no per-item key.
    /// </summary>
    public static bool checkUnlockedItem(string itemKey)
    {
        return PlayerPrefs.HasKey(itemKey) || Purchaser.isUnlockAllItem();
    }
}
