// The example player's placeholder assets: what the game loads from Resources and the prefabs its
// inspector fields would hold in Unity (dolls, item groups with their slots, sounds, materials),
// all with blank art.
using System.Linq;
using Puppet2D;
using UnityEngine;

/// <summary>
/// Registers the Resources entries and makes the dolls' item prefabs.
/// </summary>
public static class GameAssets
{
    /// <summary>
    /// Group name, slots, place on the doll, sorting order and item names; dresses share the top and
    /// bottom slots with tops and skirts.
    /// </summary>
    static readonly (string group, string[] slots, float y, int order, string[] items)[] Groups =
    {
        ("Hair", new[] { "hair" }, 2.6f, 6, new[] { "hair_1", "hair_2", "hair_3" }),
        ("Tops", new[] { "top" }, 1.2f, 4, new[] { "top_1", "top_2", "top_3" }),
        ("Skirts", new[] { "bottom" }, -0.4f, 3, new[] { "skirt_1", "skirt_2", "skirt_3" }),
        ("Dresses", new[] { "top", "bottom" }, 0.4f, 5, new[] { "dress_1", "dress_2", "dress_3" }),
        ("Shoes", new[] { "feet" }, -2.6f, 2, new[] { "shoes_1", "shoes_2", "shoes_3" }),
        ("Backgrounds", new[] { "background" }, 0f, -10, new[] { "bg_1", "bg_2" }),
    };

    public static EquippableItem[][] Items { get; private set; }
    public static Slot[] Slots { get; private set; }

    /// <summary>
    /// Registers everything once after each engine reset; called at the start of every scene build.
    /// </summary>
    public static void Ensure()
    {
        if (Resources.Load("Dolls/doll_1") != null)
        {
            return;
        }
        Material outline = Material("ContourOutline");
        Material("Normal");
        Material("FilledOutline");
        Material("doll_1_MAT");
        Slots = Groups.SelectMany(g => g.slots).Distinct().Select(s =>
        {
            Slot slot = ScriptableObject.CreateInstance<Slot>();
            slot.name = s;
            return slot;
        }).ToArray();
        Items = Groups.Select(g => g.items.Select(name => Item(name, g.slots, g.y, g.order, outline)).ToArray()).ToArray();
        for (int n = 1; n <= 3; n++)
        {
            GameObject doll = Build.Obj("doll_" + n, null, typeof(SpriteRenderer), typeof(Doll));
            doll.GetComponent<SpriteRenderer>().sprite = Build.Sprite("doll_" + n, 200, 600);
            doll.GetComponent<Doll>().defaultDollSpecificItems = new[] { Items[0][n - 1] };
            EngineHost.AddResource("Dolls/doll_" + n, doll);
            EngineHost.AddResource("DollIcons/portrait_" + n, Build.Sprite("portrait_" + n));
        }
        GameObject shadow = Build.Obj("DollShadow", null, typeof(SpriteRenderer));
        shadow.GetComponent<SpriteRenderer>().sprite = Build.Sprite("DollShadow", 200, 40);
        EngineHost.AddResource("Dolls/DollShadow", shadow);
        EngineHost.AddResource("Prefab/starItem", Build.Obj("starItem", null, typeof(ParticleSystem)));
        EngineHost.AddResource("Prefab/Global_CTRL", SkinPrefab());
        foreach (string mesh in new[] { "doll_1_MESH", "doll_1_MESH_180" })
        {
            EngineHost.AddResource("Meshes/" + mesh, new Mesh
            {
                name = mesh,
                vertices = new[] { new Vector3(-1, 3), new Vector3(1, 3), new Vector3(-1, -3), new Vector3(1, -3) }
            });
        }
        foreach (var (path, length) in new[] { ("CuteGirl/voice_1", 1.5f), ("CuteGirl/voice_2", 1.5f), ("CuteGirl/voice_3", 1.5f),
            ("make_screenshot", 1f), ("magic_tick", 0.5f), ("magic", 1f), ("fail", 1f) })
        {
            EngineHost.AddResource("Sound/" + path, new AudioClip(path.Split('/').Last(), length));
        }
    }

    static Material Material(string name)
    {
        var material = new Material(name);
        EngineHost.AddResource("Mat/" + name, material);
        return material;
    }

    static EquippableItem Item(string name, string[] slots, float y, int order, Material outline)
    {
        GameObject go = Build.Obj(name, null, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(Animator), typeof(EquippableItem), typeof(OultineShining));
        go.transform.position = new Vector3(0, y);
        var renderer = go.GetComponent<SpriteRenderer>();
        renderer.sprite = Build.Sprite(name, name.StartsWith("bg_") ? 1400 : 160, 100);
        renderer.sortingOrder = order;
        renderer.sharedMaterial = outline;
        var item = go.GetComponent<EquippableItem>();
        item.neededSlots = slots.Select(s => Slots.First(slot => slot.name == s)).ToArray();
        EngineHost.Asset(go);
        return item;
    }

    /// <summary>
    /// The doll's common skin: a skinned mesh with four baked bones.
    /// </summary>
    static GameObject SkinPrefab()
    {
        GameObject root = Build.Obj("Global_CTRL", null);
        GameObject mesh = Build.Obj("Mesh", root.transform, typeof(MyMesh), typeof(Puppet2D_Bakedmesh));
        for (int i = 0; i < 4; i++)
        {
            Build.Obj("Bone" + i, mesh.transform);
        }
        return root;
    }

    /// <summary>
    /// The scene's item groups (scene objects holding the shared item prefabs).
    /// </summary>
    public static EquippableItemGroup[] ItemGroups()
    {
        Transform root = Build.Obj("ItemGroups", null).transform;
        return Groups.Select((g, i) =>
        {
            EquippableItemGroup group = Build.Obj(g.group, root, typeof(EquippableItemGroup)).GetComponent<EquippableItemGroup>();
            group.icon = Build.Sprite("icon_" + g.group);
            group.items = Items[i];
            return group;
        }).ToArray();
    }
}
