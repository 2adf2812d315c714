// Tests of Draw (colouring), Save and Gallery, Screenshot and share: each starts at the Menu as the
// example player does.
using System;
using System.IO;
using System.Linq;
using IndieStudio.DrawingAndColoring.Logic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 6 (Draw), 7 (Save and Gallery) and 8 (Screenshot and share), and the save and screenshot
/// rules they rest on: the save name, SaveItem's split, Gallery's filter and order, the camera
/// sentinels, deleting, the failed screenshot, the Android permission and the K key.
/// </summary>
public class SaveTests : GameTest
{
    const string Shape = "ShapesCanvas/Shapes/Shape/";

    /// <summary>Starts at the Menu, picks a mode if given, then goes to a mode scene and a doll.</summary>
    void Open(string button, string mode = null)
    {
        Start();
        if (mode != null)
        {
            Run("click Canvas/PanelMode/" + mode);
        }
        Go(button);
    }

    /// <summary>From the Menu to a mode scene through its "Go ..." popup, then a doll.</summary>
    void Go(string button)
    {
        Run("click Canvas/" + button, "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1",
            "click Canvas/PanelDollSelection/ButtonDoll1", "wait 3");
    }

    void ToGallery()
    {
        Run("click Canvas/TopButtons/BtnHome", "wait 1", "click Canvas/BtnGallery",
            "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1");
    }

    string[] Files(string folder)
    {
        string path = Path.Combine(dataFolder, folder);
        return Directory.Exists(path) ? Directory.GetFiles(path).Select(Path.GetFileName).ToArray() : new string[0];
    }

    static Color ColorOf(string path) { return Find(path).GetComponent<SpriteRenderer>().color; }

    static string[] Worn()
    {
        return Find("doll_1(Clone)").GetComponentsInChildren<EquippableItem>()
            .Select(i => i.name + i.transform.position).OrderBy(s => s).ToArray();
    }

    // The doll becomes colourable shapes with outlines; colour, clean, save, reload from the Gallery.
    [Fact]
    public void DrawColoursSavesAndReloads()
    {
        Open("BtnDraw");
        string[] parts = Find("ShapesCanvas/Shapes/Shape").GetComponentsInChildren<ShapePart>()
            .Select(p => Shape + p.name).ToArray();
        Assert.True(parts.Length >= 3);
        Assert.NotNull(Find(Shape + "doll_1(Clone)"));
        foreach (string part in parts.Where(p => !p.Contains("bg_")))
        {
            Assert.NotNull(Find(part + "/" + part.Substring(Shape.Length) + "(Clone)").GetComponent<SpriteOutliner>());
        }
        Run("color " + parts[0] + " 1 0 0");
        Assert.Equal(Color.red, ColorOf(parts[0]));
        Run("click UICanvas/BtnClean");
        Assert.Equal(Color.white, ColorOf(parts[0]));
        Run("color " + parts[0] + " 0 0 1", "click Canvas/TopButtons/BtnActions/Save", "wait 1");
        Assert.Equal("Your doll has been saved to Gallery!", TextAt("Canvas/PopupNotify/Text"));
        string save = Assert.Single(Files("GameData"));
        Assert.Equal(new[] { save }, Files("ThumbData"));
        Assert.Equal(new[] { save }, Files("DrawData"));

        ToGallery();
        Run("click Canvas/List/SaveItem(Clone)", "wait 1");
        Assert.True(Printed("[scene] loaded Draw"));
        Assert.NotNull(Find(Shape + "doll_1(Clone)"));
        Assert.Equal(Color.blue, ColorOf(parts[0]));
        Assert.Equal(Color.white, ColorOf(parts[1]));
        Assert.NotNull(Find("DrawCanvas/Drawing").GetComponent<SpriteRenderer>().sprite);

        // A refresh takes the old doll's parts away with it.
        Transform[] old = Find("ShapesCanvas/Shapes/Shape").transform.Cast<Transform>().ToArray();
        UnityEngine.Object.FindObjectOfType<DrawMode>().BtnRefeshGame();
        Run("wait 0.1");
        Assert.All(old, part => Assert.True(part == null));
        Assert.NotNull(Find(Shape + "doll_1(Clone)"));
        NoExceptions();
    }

    // A Puzzle save shows in the Gallery, opens its scene with doll, items, zoom and mode, and is deleted.
    [Fact]
    public void PuzzleSaveOpensAndDeletesFromGallery()
    {
        Open("BtnPuzzle", "BtnNormal");
        Run("pinch -40");
        float zoom = Camera.main.orthographicSize;
        Assert.NotEqual(5f, zoom);
        string[] items = Worn();
        Run("click Canvas/TopButtons/BtnActions/Save");
        Assert.Equal("Your doll has been saved to Gallery!", TextAt("Canvas/PopupNotify/Text"));

        Run("click Canvas/TopButtons/BtnHome", "wait 1", "click Canvas/PanelMode/BtnBaby", "click Canvas/BtnGallery",
            "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1");
        Assert.StartsWith("Puzzle Normal Lv1\n", TextAt("Canvas/List/SaveItem(Clone)/Name"));
        Run("click Canvas/List/SaveItem(Clone)", "wait 1");
        Assert.True(Printed("[scene] loaded Puzzle"));
        Assert.Equal(zoom, Camera.main.orthographicSize);
        Assert.Equal("Normal", TextAt("Canvas/TextMode"));
        Assert.Equal(items, Worn());

        ToGallery();
        Run("click Canvas/List/SaveItem(Clone)/Delete", "wait 0.1");
        Assert.Empty(Find("Canvas/List").transform.Cast<Transform>());
        Assert.Empty(Files("GameData"));
        Assert.Empty(Files("ThumbData"));
        NoExceptions();
    }

    // The button hides the UI, writes the picture, shows the UI and Share; Share shares only the latest.
    [Fact]
    public void ScreenshotIsSavedAndShared()
    {
        Open("BtnCompare");
        Find("Canvas/TopButtons/BtnMakeScreenshotToGallery").GetComponent<Button>().onClick.Invoke();
        Assert.False(Find("Canvas").activeSelf);
        EngineHost.Step();
        Assert.True(Find("Canvas").activeSelf);
        string shot = Path.Combine(dataFolder, "Dress Up", Assert.Single(Files("Dress Up")));
        Assert.StartsWith("Screenshot was successfully saved in album 'Dress Up'. Share it now?",
            TextAt("Canvas/PopupScreenshot/Text"));
        Run("click Canvas/PopupScreenshot/ShareButton");
        Assert.True(Printed("[share] share image " + shot));
        Run("click Canvas/PopupScreenshot/Button", "wait 1", "click Canvas/TopButtons/BtnMakeScreenshotToGallery",
            "click Canvas/PopupScreenshot/ShareButton");
        Assert.Equal(2, CountPrinted("[share]"));
        Run("wait 5");
        Assert.False(Printed("Failed to save screenshot"));
        NoExceptions();
    }

    // Gallery lists DUS files newest first as "GAME MODE LEVEL" and date; only "_Draw_" deletes a drawing.
    [Fact]
    public void GalleryFiltersOrdersSplitsAndDeletes()
    {
        string draw = "DUS_Draw_Draw_Baby__20200102030405", puzzle = "DUS_Puzzle_Puzzle_Normal_Lv2_20210101000000";
        var times = new[]
        {
            (draw, new DateTime(2020, 1, 2, 3, 4, 5)), (puzzle, new DateTime(2021, 1, 1)), ("notes.txt", new DateTime(2022, 1, 1))
        };
        foreach (var (name, time) in times)
        {
            foreach (string folder in name == "notes.txt" ? new[] { "GameData" } : new[] { "GameData", "ThumbData", "DrawData" })
            {
                Directory.CreateDirectory(Path.Combine(dataFolder, folder));
                File.WriteAllText(Path.Combine(dataFolder, folder, name), "{}");
                File.SetLastWriteTime(Path.Combine(dataFolder, folder, name), time);
            }
        }
        Start();
        Run("click Canvas/BtnGallery", "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1");
        Text[] names = Find("Canvas/List").GetComponentsInChildren<Text>();
        string format = "MMM d, HH:mm";
        Assert.Equal(new[] { "Puzzle Normal Lv2\n" + times[1].Item2.ToString(format),
            "Draw Baby \n" + times[0].Item2.ToString(format) }, names.Select(t => t.text));
        Run("click Canvas/List/SaveItem(Clone)/Delete", "click Canvas/List/SaveItem(Clone)/Delete");
        Assert.Empty(Find("Canvas/List").transform.Cast<Transform>());
        Assert.Equal(new[] { "notes.txt" }, Files("GameData"));
        Assert.Empty(Files("ThumbData"));
        Assert.Equal(new[] { puzzle }, Files("DrawData"));
        NoExceptions();
    }

    // The save name; a Compare save restores camera and level; no stored position or a zero zoom keeps the camera's.
    [Fact]
    public void SaveRoundTripKeepsCameraWhenNotStored()
    {
        DateTime before = DateTime.Now.AddSeconds(-1);
        Open("BtnCompare", "BtnNormal");
        Camera.main.transform.position = new Vector3(1, 2, -10);
        Run("pinch -40", "click Canvas/TopButtons/BtnActions/Save", "wait 3");
        float zoom = Camera.main.orthographicSize;
        string save = Assert.Single(Files("GameData"));
        Assert.Matches("^DUS_Compare_VS_Normal_Lv50_[0-9]{14}$", save);
        DateTime time = DateTime.ParseExact(save.Substring(save.Length - 14), "yyyyMMddHHmmss", null);
        Assert.InRange(time, before, DateTime.Now);

        ToGallery();
        Run("click Canvas/List/SaveItem(Clone)", "wait 2");
        Assert.Equal(new Vector3(1, 2, -10), Camera.main.transform.position);
        Assert.Equal(zoom, Camera.main.orthographicSize);
        Assert.Equal("50", TextAt("Canvas/TextLevel"));

        string path = Path.Combine(dataFolder, "GameData", save);
        File.WriteAllText(path, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(path),
            "\"gameLevel\":50,\"cameraPosition\":\\{[^}]*\\},\"cameraZoom\":[^,]*",
            "\"gameLevel\":7,\"cameraZoom\":0"));
        ToGallery();
        Run("click Canvas/List/SaveItem(Clone)", "wait 2");
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal("7", TextAt("Canvas/TextLevel"));
        NoExceptions();
    }

    // An unwritable album fails after 5 s; Android asks for the permission; K writes photo.png, opens Gallery.
    [Fact]
    public void ScreenshotFailsAsksPermissionAndTakesPhoto()
    {
        Open("BtnPuzzle");
        Directory.CreateDirectory(dataFolder);
        File.WriteAllText(Path.Combine(dataFolder, "Dress Up"), "not a folder");
        Run("click Canvas/TopButtons/BtnMakeScreenshotToGallery", "wait 4.9");
        Assert.False(Find("Canvas").activeSelf);
        Run("wait 0.2");
        Assert.True(Find("Canvas/PopupNotify").activeInHierarchy);
        Assert.Equal("Failed to save screenshot", TextAt("Canvas/PopupNotify/Text"));

        EngineHost.Platform = RuntimePlatform.Android;
        File.Delete(Path.Combine(dataFolder, "Dress Up"));
        Run("click Canvas/TopButtons/BtnHome", "wait 1");
        Go("BtnDraw");
        Run("click Canvas/TopButtons/BtnActions/BtnMakeScreenshotToGallery");
        Assert.True(Printed("[permission] dialog asks for android.permission.WRITE_EXTERNAL_STORAGE"));
        Assert.Equal("Missing permission to save photos, please grant the permission first",
            TextAt("Canvas/PopupNotify/Text"));
        AndroidPermissionsManager.DialogAnswer = true;
        Run("click Canvas/TopButtons/BtnActions/BtnMakeScreenshotToGallery");
        Assert.Equal("Great! Permission Granted, please try again to save photos", TextAt("Canvas/PopupNotify/Text"));
        Assert.Empty(Files("Dress Up"));
        Run("click Canvas/TopButtons/BtnActions/BtnMakeScreenshotToGallery");
        Assert.Single(Files("Dress Up"));

        Run("key K");
        Assert.True(File.Exists(Path.Combine(dataFolder, "Screenshots", "photo.png")));
        Assert.True(Printed("[scene] loaded Gallery"));
        NoExceptions();
    }
}
