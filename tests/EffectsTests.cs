// Tests of the camera zoom and the scenes' effects: each starts at the Menu as the example player does.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 15 (Camera zoom) and 16 (Effects), and the rules they rest on: the outline's colour cycle,
/// the mirrored doll's skin and ScrollToSelected's Android TV check.
/// </summary>
public class EffectsTests : GameTest
{
    /// <summary>Menu, the scene through its "Go ..." popup, then a doll.</summary>
    void Open(string button, int doll = 1)
    {
        Start();
        Run("click Canvas/" + button, "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1",
            "click Canvas/PanelDollSelection/ButtonDoll" + doll, "wait 2");
    }

    /// <summary>The outline colour OultineShining shows at the current time.</summary>
    static Color OutlineNow()
    {
        float t = Mathf.PingPong(Time.time, 2);
        return t < 1 ? Color.Lerp(Color.red, Color.blue, t) : Color.Lerp(Color.blue, Color.green, t - 1);
    }

    static void Near(Color expected, Color actual)
    {
        Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.05f,
            expected + " vs " + actual);
    }

    // A pinch zooms the Draw camera, never below 0.1; a save brings zoom and position back.
    [Fact]
    public void PinchZoomsAndASaveRestoresTheZoom()
    {
        Open("BtnDraw");
        Camera camera = Find("MiddleCamera").GetComponent<Camera>();
        float size = camera.orthographicSize;
        Run("pinch 100");
        Assert.Equal(size - 1, camera.orthographicSize, 3);
        Run("pinch -150");
        Assert.Equal(size + 0.5f, camera.orthographicSize, 3);
        Run("pinch 2000");
        Assert.Equal(0.1f, camera.orthographicSize, 5);
        Run("pinch -180");
        camera.transform.position = new Vector3(1, 2, -10);
        Run("click Canvas/TopButtons/BtnActions/Save", "wait 1", "click Canvas/TopButtons/BtnHome", "wait 1",
            "click Canvas/BtnGallery", "click Canvas/PopupGoToScene(Clone)/BtnYes", "wait 1",
            "click Canvas/List/SaveItem(Clone)", "wait 1");
        camera = Find("MiddleCamera").GetComponent<Camera>();
        Assert.Equal(1.9f, camera.orthographicSize, 3);
        Assert.Equal(new Vector3(1, 2, -10), camera.transform.position);
        NoExceptions();
    }

    // In Compare the panels slide in from -500 and bounce, the outline shines, the doll's skin and bones follow.
    [Fact]
    public void ComparePanelsSlideInAndTheDollIsSkinned()
    {
        Open("BtnCompare");
        RectTransform panel = Find("Canvas/ScrollRectItems").GetComponent<RectTransform>();
        Assert.Equal(-500, panel.anchoredPosition.y);
        Run("click Canvas/TopButtons/BtnActions/Next");
        float[] heights = Enumerable.Range(0, 50).Select(i =>
        {
            Run("wait 0.02");
            return panel.anchoredPosition.y;
        }).ToArray();
        Assert.InRange(heights[0], -499, -300);
        Assert.True(heights.Max() > 30, "bounces above its place");
        Assert.Equal(0, heights.Last(), 3);
        Near(OutlineNow(), Object.FindObjectOfType<OultineShining>().GetComponent<SpriteRenderer>().sharedMaterial.GetColor("_OutlineColor"));

        GameObject doll = Find("doll_1(Clone)");
        GameObject mesh = Find("doll_1(Clone)/Global_CTRL(Clone)/Mesh");
        Assert.Same(doll.GetComponent<SpriteRenderer>().sprite.texture, mesh.GetComponent<SkinnedMeshRenderer>().material.mainTexture);
        Assert.Equal("doll_1_MESH", mesh.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
        Assert.Equal(mesh.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices,
            mesh.transform.Cast<Transform>().Select(b => b.localPosition).ToArray());
        NoExceptions();
    }

    // OultineShining: the outline turns red, blue, green, then back through blue, every four seconds.
    [Fact]
    public void OutlineCyclesRedBlueGreen()
    {
        Open("BtnPuzzle");
        Material outline = Resources.Load<Material>("Mat/ContourOutline");
        foreach (var (time, color) in new[] { (4f, Color.red), (4.5f, new Color(0.5f, 0, 0.5f)), (5f, Color.blue), (6f, Color.green), (7f, Color.blue), (8f, Color.red) })
        {
            Run("wait " + (time - Time.time).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Near(color, outline.GetColor("_OutlineColor"));
        }
        NoExceptions();
    }

    // MyMesh: a mirrored doll (the second) gets the turned mesh, flipped upright and not flattened, in Puzzle
    // and in Compare, and its baked bones follow that mesh.
    [Fact]
    public void MirroredDollUsesTheTurnedSkin()
    {
        Open("BtnPuzzle", 2);
        GameObject mesh = Find("doll_2(Clone)/Global_CTRL(Clone)/Mesh");
        Mesh skin = mesh.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        Assert.Equal("doll_1_MESH_180", skin.name);
        Assert.Same(skin, mesh.GetComponent<MeshFilter>().mesh);
        Assert.Same(Find("doll_2(Clone)").GetComponent<SpriteRenderer>().sprite.texture, mesh.GetComponent<SkinnedMeshRenderer>().material.mainTexture);
        Assert.Equal(skin.vertices, mesh.transform.Cast<Transform>().Select(b => b.localPosition).ToArray());
        Assert.Equal(new Vector3(1, -1, 1), mesh.transform.localScale);
        Run("scene Compare", "wait 1", "click Canvas/PanelDollSelection/ButtonDoll2", "wait 2");
        Assert.Equal(new Vector3(1, -1, 1), Find("doll_2(Clone)/Global_CTRL(Clone)/Mesh").transform.localScale);
        NoExceptions();
    }

    // ScrollToSelected: off Android the phone is not asked and the scroll stays; on an Android TV the phone is
    // asked once a run and the scroll follows the pressed item.
    [Fact]
    public void ScrollToSelectedOnlyScrollsOnAndroidTV()
    {
        Open("BtnCompare");
        Run("click Canvas/TopButtons/BtnActions/Next", "wait 1");
        ScrollRect scroll = Find("Canvas/ScrollRectItems").GetComponent<ScrollRect>();
        scroll.verticalNormalizedPosition = 1;
        Run("click Canvas/ScrollRectItems/PanelItems/BtnItem1", "wait 0.1");
        Assert.False(Printed("getCurrentModeType"));
        Assert.Equal(1, scroll.verticalNormalizedPosition);

        EngineHost.Platform = RuntimePlatform.Android;
        AndroidJavaObject.Answers["getCurrentModeType"] = 4;
        Run("wait 0.1");
        Assert.Equal(1, CountPrinted("[java] com.unity3d.player.UnityPlayer.currentActivity.getSystemService.getCurrentModeType()"));
        Assert.Equal(1f - (0.5f + 110f + 1f / scroll.content.childCount) / 1000f, scroll.verticalNormalizedPosition, 4);
        NoExceptions();
    }
}
