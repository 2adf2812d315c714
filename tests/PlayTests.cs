// Tests of Puzzle, Compare (VS) and the locked items with their reward videos: each starts at the
// Menu as the example player does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 3 (Puzzle), 4 (Compare) and 5 (Locked items and reward videos), and the rules they rest on:
/// snapping and checking pieces, the pieces per level, the model doll's picks, equipping by slot,
/// the outfit comparison, the help button, the locked last third, unlocking and the reward rotation.
/// </summary>
public class PlayTests : GameTest
{
    const string Items = "Canvas/ScrollRectItems/PanelItems/BtnItem";
    const string Groups = "Canvas/ScrollRectItemGroups/PanelItemGroups/BtnItemGroup";
    const string Next = "click Canvas/TopButtons/BtnActions/Next";
    const string Fail = "[sound] Camera plays one shot fail";

    /// <summary>Menu, mode, the scene through its "Go ..." popup, then the first doll.</summary>
    void Open(string button, string mode)
    {
        Start();
        Run("click Canvas/PanelMode/" + mode, "click Canvas/" + button, "click Canvas/PopupGoToScene(Clone)/BtnYes",
            "wait 1", "click Canvas/PanelDollSelection/ButtonDoll1", "wait 2");
    }

    /// <summary>The player's doll and, in Compare, the model doll after it.</summary>
    static GameObject[] Dolls() { return EngineHost.Roots().Where(g => g.name == "doll_1(Clone)").ToArray(); }

    static EquippableItem[] Pieces(GameObject doll)
    {
        return doll.transform.Cast<Transform>().Select(t => t.GetComponent<EquippableItem>())
            .Where(i => i != null).ToArray();
    }

    static string Worn(GameObject doll) { return string.Join(" ", Pieces(doll).Select(i => i.name).OrderBy(n => n)); }

    /// <summary>Drags a piece of the doll to the screen point of a world point, then waits out its shake.</summary>
    void DragTo(EquippableItem piece, Vector3 world)
    {
        Run(string.Format(CultureInfo.InvariantCulture, "drag doll_1(Clone)/{0} {1} {2}", piece.name,
            400 + 60 * world.x, 300 + 60 * world.y), "wait 1");
    }

    /// <summary>Taps the group's button, then the item's button, and waits out the item's arrival.</summary>
    void Tap(int group, int item) { Run("click " + Groups + group, "click " + Items + item, "wait 1.1"); }

    static bool Locked(int item) { return Find(Items + item + "/Lock").activeSelf; }

    // Level 1 shows 3 pieces, the background among them (seed 5); Baby snaps pieces within 0.2
    // while dragging; all placed, Next pulses and wins; Continue starts level 2 with one piece more.
    [Fact]
    public void PuzzleBabyPiecesSnapAndContinueToTheNextLevel()
    {
        UnityEngine.Random.InitState(5);
        Open("BtnPuzzle", "BtnBaby");
        EquippableItem[] pieces = Pieces(Dolls()[0]);
        Assert.Equal(3, pieces.Length);
        pieces = pieces.Where(p => !p.name.StartsWith("bg_")).ToArray();
        Assert.Equal(2, pieces.Length);
        Assert.All(pieces, p => Assert.True(Vector3.Distance(p.transform.position, p.correctPosition) > 1));

        DragTo(pieces[0], pieces[0].correctPosition + new Vector3(0.25f, 0));
        Assert.Equal(0.25f, Vector3.Distance(pieces[0].transform.position, pieces[0].correctPosition), 3);
        foreach (EquippableItem piece in pieces)
        {
            DragTo(piece, piece.correctPosition + new Vector3(0.15f, -0.15f));
            Assert.Equal(piece.correctPosition, piece.transform.position);
        }
        Assert.True(Find("Canvas/TopButtons/BtnActions/Next").GetComponent<Animator>().enabled);

        Run(Next, "wait 1");
        Assert.Equal("1", TextAt("Canvas/PopupWin(Clone)/TextLevel"));
        Run("click Canvas/PopupWin(Clone)/Continue", "wait 2");
        Assert.Equal("2", TextAt("Canvas/TextLevel"));
        Assert.Single(Dolls());
        Assert.Equal(4, Pieces(Dolls()[0]).Count(p => p.gameObject.activeSelf));
        NoExceptions();
    }

    // Normal never snaps; Next checks, plays the fail sound and shakes only the misplaced piece.
    [Fact]
    public void PuzzleNormalChecksOnlyOnNextAndShakesMisplacedPieces()
    {
        Open("BtnPuzzle", "BtnNormal");
        EquippableItem[] pieces = Pieces(Dolls()[0]);
        Vector3 near = pieces[0].correctPosition + new Vector3(0.1f, 0.1f);
        DragTo(pieces[0], near);
        DragTo(pieces[1], pieces[1].correctPosition);
        DragTo(pieces[2], pieces[2].correctPosition + new Vector3(0.5f, 0));
        Assert.True(Vector3.Distance(near, pieces[0].transform.position) < 0.001f);
        Assert.False(Find("Canvas/TopButtons/BtnActions/Next").GetComponent<Animator>().enabled);

        Vector3 misplaced = pieces[2].transform.position;
        Run(Next);
        Assert.True(Printed(Fail));
        Assert.NotEqual(misplaced, pieces[2].transform.position);
        Assert.True(Vector3.Distance(misplaced, pieces[2].transform.position) <= 1 / 22f + 0.001f);
        Assert.True(Vector3.Distance(near, pieces[0].transform.position) < 0.001f);
        Run("wait 2");
        Assert.Equal(misplaced, pieces[2].transform.position);
        Assert.False(Printed("popup opened PopupWin"));

        DragTo(pieces[2], pieces[2].correctPosition + new Vector3(-0.15f, 0.15f));
        Run(Next, "wait 1");
        Assert.Equal("1", TextAt("Canvas/PopupWin(Clone)/TextLevel"));
        NoExceptions();
    }

    // The model wears one item per group, the panels fill from the groups, a wrong outfit fails
    // and a copy of the model wins.
    [Fact]
    public void CompareCopyingTheModelWins()
    {
        UnityEngine.Random.InitState(4);
        Open("BtnCompare", "BtnBaby");
        EquippableItemGroup[] groups = Find("ItemGroups").GetComponentsInChildren<EquippableItemGroup>();
        Assert.Equal(6, groups.Length);
        for (int g = 0; g < 6; g++)
        {
            Assert.Equal(groups[g].icon, Find(Groups + g + "/Icon").GetComponent<Image>().sprite);
        }
        Assert.Equal(new[] { "hair_1", "hair_2", "hair_3" },
            Enumerable.Range(0, 3).Select(i => Find(Items + i + "/Icon").GetComponent<Image>().sprite.name));
        GameObject player = Dolls()[0], model = Dolls()[1];
        Assert.Equal("hair_1", Worn(player));
        Assert.False(player.activeSelf);
        Assert.Equal("bg_1 hair_2 shoes_2 skirt_1 top_1", Worn(model));

        Run(Next, "wait 1", Next);
        Assert.True(player.activeSelf);
        Assert.Equal(0.35f, model.transform.localScale.x, 3);
        Assert.True(Printed(Fail));

        foreach (EquippableItem item in Pieces(model))
        {
            int g = Array.FindIndex(groups, x => x.items.Any(i => i.name == item.name));
            Tap(g, Array.FindIndex(groups[g].items, i => i.name == item.name));
        }
        Run(Next, "wait 1");
        Assert.NotNull(Find("Canvas/PopupWin(Clone)").GetComponent<PopupWinCompare>());
        Assert.Equal("50", TextAt("Canvas/PopupWin(Clone)/TextLevel"));
        NoExceptions();
    }

    // Equipping replaces by slot, a tap takes an item off (not the hair), the model's
    // background hides while it is small, a null doll never matches, every 30th tap shows an interstitial.
    [Fact]
    public void CompareEquipsBySlotAndCountsTaps()
    {
        Open("BtnCompare", "BtnBaby");
        GameObject player = Dolls()[0], model = Dolls()[1];
        GameObject bg = Pieces(model).Single(p => p.name.StartsWith("bg_")).gameObject;
        Run(Next, "wait 1");
        Assert.False(bg.activeSelf);
        Run("click Canvas/BtnHelp", "wait 1");
        Assert.True(bg.activeSelf);
        Run("click Canvas/BtnHelp", "wait 1", "click Canvas/BtnHelp", "wait 1", "click Canvas/BtnHelp", "wait 1");
        Assert.False(bg.activeSelf);
        Assert.True(Find("Canvas/BtnHelp").activeSelf);

        Tap(1, 0);
        Tap(2, 0);
        Assert.Equal("hair_1 skirt_1 top_1", Worn(player));
        Tap(3, 0);
        Assert.Equal("dress_1 hair_1", Worn(player));
        Tap(1, 1);
        Assert.Equal("hair_1 top_2", Worn(player));
        Tap(1, 1);
        Tap(0, 0);
        Assert.Equal("hair_1", Worn(player));
        Assert.False(model.GetComponent<Doll>().IsCorrectAllCompareGame(null));

        int asked = CountPrinted("[ad] interstitial requested");
        for (int tap = 7; tap < 30; tap++)
        {
            Tap(4, 0);
        }
        Assert.Equal("hair_1 shoes_1", Worn(player));
        Assert.Equal(asked, CountPrinted("[ad] interstitial requested"));
        Tap(4, 0);
        Assert.Equal(asked + 1, CountPrinted("[ad] interstitial requested"));
        Assert.Equal("hair_1 shoes_1", Worn(player));
        NoExceptions();
    }

    // In Normal the help button (which zooms the model) hides after three zooms.
    [Fact]
    public void CompareNormalHidesHelpAfterThreeZooms()
    {
        Open("BtnCompare", "BtnNormal");
        Run(Next, "wait 1", "click Canvas/BtnHelp", "wait 1", "click Canvas/BtnHelp", "wait 1");
        Assert.True(Find("Canvas/BtnHelp").activeSelf);
        Run("click Canvas/BtnHelp", "wait 1", "click Canvas/BtnHelp", "wait 1");
        Assert.False(Find("Canvas/BtnHelp").activeSelf);
    }

    // Each new model wears one item of each group, the last ones included.
    [Fact]
    public void CompareModelPicksFromWholeGroups()
    {
        Open("BtnCompare", "BtnBaby");
        var seen = new HashSet<string>();
        for (int round = 0; round < 6; round++)
        {
            string[] worn = Pieces(Dolls()[1]).Select(p => p.name).ToArray();
            seen.UnionWith(worn);
            foreach (string group in new[] { "hair_", "shoes_", "bg_" })
            {
                Assert.Single(worn, n => n.StartsWith(group));
            }
            bool separates = worn.Any(n => n.StartsWith("top_") || n.StartsWith("skirt_"));
            Assert.True(worn.Count(n => n.StartsWith("dress_")) == (separates ? 0 : 1));
            Run("click Canvas/TopButtons/BtnReset", "wait 1", "click Canvas/PanelDollSelection/ButtonDoll1", "wait 2");
        }
        Assert.Contains("hair_3", seen);
        Assert.Contains("shoes_3", seen);
        Assert.Contains("bg_2", seen);
        NoExceptions();
    }

    // With the networks started by the remote config, a locked item plays a reward ad, unlocks,
    // is worn, and stays unlocked in a new round.
    [Fact]
    public void LockedItemUnlocksThroughRewardVideo()
    {
        Web("http://configs.studio.example/cfg/9/com.studio.dressup.txt", "ANDROID_UPDATE_FORCE=false");
        Start();
        Run("wait 13", "click Canvas/BtnCompare", "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1",
            "click Canvas/PanelDollSelection/ButtonDoll1", "wait 2", Next, "wait 1");
        Assert.True(Locked(2));
        int from = EngineHost.Output.Count;
        Run("click " + Items + "2", "wait 1");
        Assert.Contains(EngineHost.Output.Skip(from), o => o.StartsWith("[ad]") && o.Contains("shown"));
        Assert.False(Locked(2));
        Assert.True(PlayerPrefs.HasKey("Unlocked_0__2"));
        Assert.Equal("hair_3", Worn(Dolls()[0]));

        Run("click Canvas/TopButtons/BtnHome", "wait 1", "click Canvas/BtnCompare",
            "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1", "click Canvas/PanelDollSelection/ButtonDoll1", "wait 2");
        Assert.False(Locked(2));
        Run("click " + Groups + "1");
        Assert.True(Locked(2));
        NoExceptions();
    }

    // The last third of each group is locked; an "Unlocked_G__I" pref unlocks that item only;
    // the unlock-all purchase unlocks all.
    [Fact]
    public void LastThirdIsLockedUntilUnlocked()
    {
        Open("BtnCompare", "BtnBaby");
        for (int g = 0; g < 5; g++)
        {
            Run("click " + Groups + g);
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(Locked));
        }
        Run("click " + Groups + 5);
        Assert.False(Find(Items + 2).activeSelf);
        Assert.False(Locked(0) || Locked(1));

        PlayerPrefs.SetInt("Unlocked_1__2", 1);
        Run("click " + Groups + 1);
        Assert.False(Locked(2));
        Run("click " + Groups + 2);
        Assert.True(Locked(2));
        Purchaser.unlockAllItem = true;
        Run("click " + Groups + 4);
        Assert.False(Locked(2));
    }

    // The reward rotation moves on to the next ready network, each shown ad unlocks its
    // item, and with nothing ready the notice shows and the item stays locked.
    [Fact]
    public void RewardRotationUnlocksOrNotifies()
    {
        Open("BtnCompare", "BtnBaby");
        Run(Next, "wait 1");
        Tap(2, 2);
        Assert.Equal("Could not start reward videos, please check your internet connection!",
            TextAt("Canvas/PopupNotify/Text"));
        Assert.True(Locked(2));
        Assert.False(PlayerPrefs.HasKey("Unlocked_2__2"));

        AppmediationAdManager.GetInstance().InitAMInterstitial();
        Tap(0, 2);
        Tap(1, 2);
        Assert.Equal(2, CountPrinted("AppMediation"));
        Assert.Equal("hair_3 top_3", Worn(Dolls()[0]));
        Assert.True(PlayerPrefs.HasKey("Unlocked_1__2"));

        StartAppAdManager.loadAd();
        ChartboostAdManager.loadAd();
        int from = EngineHost.Output.Count;
        Tap(2, 2);
        Tap(3, 2);
        Tap(4, 2);
        string[] shown = EngineHost.Output.Skip(from).Where(o => o.StartsWith("[ad]") && o.Contains("shown"))
            .Select(o => o.Contains("StartApp") ? "StartApp" : "Chartboost").ToArray();
        Assert.Equal(3, shown.Length);
        Assert.True(shown[0] != shown[1] && shown[1] != shown[2]);
        Assert.Equal("dress_3 hair_3 shoes_3", Worn(Dolls()[0]));
        Assert.True(PlayerPrefs.HasKey("Unlocked_4__2"));
        NoExceptions();
    }
}
