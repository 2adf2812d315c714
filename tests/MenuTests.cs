// Tests of the Menu and scene changes, music and sound, the parental gate and the exit: each starts
// at the Menu as the example player does.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1 (Menu and scene changes), 2 (Music and sound), 13 (Parental gate) and 14 (Exit), and the
/// rules they rest on: SoundButton's saved states, the single music players, the gate's retry and
/// CheckedMonoBehaviour's links and reports.
/// </summary>
public class MenuTests : GameTest
{
    const string Go = "Canvas/PopupGoToScene(Clone)/";

    // Normal mode, the "Go ..." popup, the loading screen, the scene in the chosen mode.
    [Fact]
    public void MenuOpensTheSceneInTheChosenMode()
    {
        Start();
        Run("click Canvas/PanelMode/BtnNormal", "click Canvas/BtnPuzzle");
        Assert.Equal("Go Puzzle", TextAt(Go + "Heading"));
        Assert.Equal("Do you want to go to \nPuzzle?", TextAt(Go + "Title"));

        Run("click " + Go + "BtnYes");
        Assert.Equal("Loading...", TextAt("Canvas/LoadingScreen(Clone)/Text"));
        Assert.Equal("Menu", EngineHost.ActiveScene);
        Run("wait 0.02");
        Assert.Equal("Puzzle", EngineHost.ActiveScene);
        Run("click Canvas/PanelDollSelection/ButtonDoll1", "wait 2");
        Assert.Equal("Puzzle", EngineHost.ActiveScene);
        Assert.Equal(1, PopupSelectMode.currentMode);
        Assert.Equal("Normal", TextAt("Canvas/TextMode"));
        NoExceptions();
    }

    // Toggles saved, music stops, no effects with sound off, one music player across scenes, and
    // the Gallery's music follows the switch.
    [Fact]
    public void TogglesSilenceMusicAndEffectsAcrossScenes()
    {
        Start();
        Run("wait 1");
        Assert.True(Printed("[sound] BgSoundCtrl plays one shot track_"));
        Run("click Canvas/music", "click Canvas/sound");
        Assert.Equal("isOff", PlayerPrefs.GetString("music"));
        Assert.Equal("isOff", PlayerPrefs.GetString("sound"));
        Assert.True(Printed("[sound] BgSoundCtrl stops"));

        EngineHost.Output.Clear();
        Run("click Canvas/BtnPuzzle", "click " + Go + "BtnYes", "wait 1", "click Canvas/PanelDollSelection/ButtonDoll1", "wait 2");
        foreach (EquippableItem piece in Find("doll_1(Clone)").GetComponentsInChildren<EquippableItem>())
        {
            Vector3 at = piece.correctPosition;
            Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag doll_1(Clone)/{0} {1} {2}", piece.name, 400 + 60 * at.x, 300 + 60 * at.y), "wait 1");
        }
        Run("click Canvas/TopButtons/BtnActions/Next", "wait 1");
        Assert.Equal(new[] { "[sound] PopupWin(Clone) plays win (muted)" }, EngineHost.Output.Where(o => o.StartsWith("[sound]")));
        Run("click Canvas/TopButtons/BtnHome", "wait 1");
        Assert.Single(Object.FindObjectsOfType<Music>());
        Assert.False(Find("Canvas/music").GetComponent<Toggle>().isOn);

        Run("scene Gallery", "wait 1", "scene Menu", "wait 1");
        AudioSource gallery = Object.FindObjectOfType<PersistentMusicPlayer>().GetComponent<AudioSource>();
        Assert.False(gallery.isPlaying);
        Run("click Canvas/music");
        Assert.True(gallery.isPlaying);
        Run("click Canvas/music");
        Assert.False(gallery.isPlaying);
        NoExceptions();
    }

    // SoundButton: saved states restored at the next start; the music toggle stops and restarts music.
    [Fact]
    public void SoundButtonRestoresSavedStatesAndSwitchesMusic()
    {
        PlayerPrefs.SetString("music", "isOff");
        PlayerPrefs.SetString("sound", "isOn");
        Start();
        Run("wait 1");
        Assert.False(Find("Canvas/music").GetComponent<Toggle>().isOn);
        Assert.True(Find("Canvas/sound").GetComponent<Toggle>().isOn);
        Assert.False(SoundButton.musicOn);
        Assert.True(SoundButton.soundOn);
        Assert.False(Printed("plays one shot track_"));

        Run("click Canvas/music", "wait 1");
        Assert.Equal("isOn", PlayerPrefs.GetString("music"));
        Assert.True(Printed("[sound] BgSoundCtrl plays one shot track_"));
        Assert.True(Find("BgSoundCtrl").GetComponent<AudioSource>().isPlaying);
        Run("click Canvas/music");
        Assert.False(Find("BgSoundCtrl").GetComponent<AudioSource>().isPlaying);
        NoExceptions();
    }

    // Music, PersistentMusicPlayer: the first player survives loads, later copies go, another clip replaces it.
    [Fact]
    public void OneMusicPlayerAcrossScenes()
    {
        Start();
        Music music = Object.FindObjectOfType<Music>();
        Run("scene Gallery", "wait 1", "scene Menu", "wait 1", "scene Gallery", "wait 1");
        Assert.Same(music, Object.FindObjectsOfType<Music>().Single());
        PersistentMusicPlayer player = Object.FindObjectsOfType<PersistentMusicPlayer>().Single();
        Assert.Equal(1, CountPrinted("[sound] MusicPlayer plays gallery_theme"));

        var other = new GameObject("OtherPlayer", typeof(AudioSource));
        other.GetComponent<AudioSource>().clip = new AudioClip("other_theme", 60);
        other.AddComponent<PersistentMusicPlayer>();
        Run("wait 1");
        Assert.True(Printed("[sound] OtherPlayer plays other_theme"));
        Assert.False(player);
        Assert.Single(Object.FindObjectsOfType<PersistentMusicPlayer>());
        NoExceptions();
    }

    /// <summary>The digits the gate's number words ask for.</summary>
    static string[] Answer()
    {
        string[] words = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
        return Enumerable.Range(0, 3)
            .Select(i => "" + (System.Array.IndexOf(words, TextAt("Canvas/PopupParental(Clone)/Word" + i)) + 1)).ToArray();
    }

    // The right digits close the gate and open the parents' area.
    [Fact]
    public void ParentalGateOpensTheParentsArea()
    {
        Start();
        Run("click Canvas/BtnParents");
        foreach (string digit in Answer())
        {
            Run("click Canvas/PopupParental(Clone)/Digit" + digit);
        }
        Run("wait 1");
        Assert.True(Printed("[popup] popup closed PopupParental(Clone)"));
        Assert.True(Find("Canvas/PopupParentsArea(Clone)").activeSelf);
        Assert.Equal("Parents' area", TextAt("Canvas/PopupParentsArea(Clone)/Text"));
        NoExceptions();
    }

    // Parental: a wrong answer opens nothing and clears the inputs; the player can then try again.
    [Fact]
    public void ParentalGateRetriesAfterAWrongAnswer()
    {
        Start();
        Run("click Canvas/BtnParents");
        string[] answer = Answer();
        Run("click Canvas/PopupParental(Clone)/Digit" + answer[0], "click Canvas/PopupParental(Clone)/Digit" + answer[1],
            "click Canvas/PopupParental(Clone)/Digit1");
        Assert.False(Printed("PopupParentsArea"));
        Assert.True(Find("Canvas/PopupParental(Clone)").activeSelf);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("", TextAt("Canvas/PopupParental(Clone)/Input" + i)));

        foreach (string digit in answer)
        {
            Run("click Canvas/PopupParental(Clone)/Digit" + digit);
        }
        Assert.True(Find("Canvas/PopupParentsArea(Clone)").activeSelf);
        NoExceptions();
    }

    // Escape (Android back) opens the exit popup; Exit sends the Android home intent.
    [Fact]
    public void EscapeThenExitGoesToTheHomeScreen()
    {
        Start();
        EngineHost.Platform = RuntimePlatform.Android;
        Run("click Canvas/BtnPuzzle", "click " + Go + "BtnYes", "wait 1", "key Escape");
        Assert.True(Find("Canvas/PopupExit").activeSelf);
        Assert.Equal("Do you want to exit?", TextAt("Canvas/PopupExit/Text"));
        Run("click Canvas/PopupExit/ButtonExit");
        Assert.False(Find("Canvas/PopupExit").activeSelf);
        Assert.True(Printed("[java] android.content.Intent.setAction(ACTION_MAIN)"));
        Assert.True(Printed("[java] android.content.Intent.addCategory(CATEGORY_HOME)"));
        Assert.True(Printed("[java] com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)"));
        NoExceptions();
    }

    // Exit: Escape opens the exit popup in Compare, Draw and Gallery too, and Gallery's Exit sends the intent.
    [Fact]
    public void EscapeOpensTheExitPopupInEveryScene()
    {
        Start();
        foreach (string scene in new[] { "Compare", "Draw", "Gallery" })
        {
            Run("scene " + scene, "wait 1");
            Assert.False(Find("Canvas/PopupExit").activeSelf);
            Run("key Escape");
            Assert.True(Find("Canvas/PopupExit").activeSelf, scene);
        }
        EngineHost.Platform = RuntimePlatform.Android;
        Run("click Canvas/PopupExit/ButtonExit");
        Assert.True(Printed("[java] com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)"));
        NoExceptions();
    }

    /// <summary>A checked script with a field of each checked kind, bare and allowed.</summary>
    class Tuning : CheckedMonoBehaviour
    {
        public float[] steps = new float[0];
        public int count;
        [CanBeZero] public float speed;
        [CanBeNull] public Sprite icon;
    }

    // CheckedMonoBehaviour: [AutoLink] links the mode's TouchScreen; null, empty, zero fields are reported unless allowed.
    [Fact]
    public void CheckedFieldsAreLinkedAndReported()
    {
        Start();
        Run("scene Puzzle", "wait 1");
        GameObject camera = Find("Camera");
        object linked = typeof(PuzzleMode).GetField("touchScreen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(camera.GetComponent<PuzzleMode>());
        Assert.Same(camera.GetComponent<TouchScreen>(), linked);
        Assert.DoesNotContain(EngineHost.Output, o => o.StartsWith("[error]"));

        var group = new GameObject("Group");
        group.SetActive(false);
        group.AddComponent<EquippableItemGroup>().items = new EquippableItem[0];
        group.SetActive(true);
        Assert.True(Printed("[error] EquippableItemGroup.icon on 'Group' is null"));
        Assert.False(Printed("EquippableItemGroup.items"));

        new GameObject("Tuning", typeof(Tuning));
        Assert.True(Printed("[error] Tuning.steps on 'Tuning' is empty"));
        Assert.True(Printed("[error] Tuning.count on 'Tuning' is zero"));
        Assert.False(Printed("Tuning.speed"));
        Assert.False(Printed("Tuning.icon"));
    }
}
