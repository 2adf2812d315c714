/*
 * Sets up a skinned doll mesh whose texture comes from a sprite supplied at runtime. Awake caches
 * the renderer and filter, sets skinning options, then loads a mesh and material from Resources.
 * SetSpriteRenderer later stores the sprite and rotation flag and runs the same two setup steps
 * again.
 */
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(SkinnedMeshRenderer))]
[RequireComponent(typeof(Puppet2D.Puppet2D_SortingLayer))]
public class MyMesh : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private SkinnedMeshRenderer skinMR;
    private MeshFilter meshFilter;
    private Material matt;

    private bool isRotation180 = false;
    private void Awake()
    {
        skinMR = GetComponent<SkinnedMeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
        // Keeps skinning updated even when the mesh's bounds leave the camera view.
        skinMR.updateWhenOffscreen = true;
        // Each vertex is skinned by at most two bone weights.
        skinMR.quality = SkinQuality.Bone2;
        SetupMesh();
        SetupMatt();

    }

    void SetupMesh()
    {
        Mesh mesh;
        // The flag picks between the normal mesh and its 180-degree variant; the same mesh goes to
        // both renderer and filter.
        if (isRotation180)
        {
            mesh = Resources.Load<Mesh>("Meshes/doll_1_MESH_180");
        }
        else
        {
            mesh = Resources.Load<Mesh>("Meshes/doll_1_MESH");
        }

        matt = Resources.Load<Material>("Mat/doll_1_MAT");
        skinMR.sharedMesh = mesh;
        meshFilter.mesh = mesh;
    }

    void SetupMatt()
    {
        // In Awake no sprite has been given yet, so the material is left untouched until
        // SetSpriteRenderer supplies one.
        if (spriteRenderer != null)
        {
            matt.mainTexture = spriteRenderer.sprite.texture;
            skinMR.material = matt;
        }
    }

    public void SetSpriteRenderer(SpriteRenderer sprite,bool rotation180 = false)
    {
        // The flag must be stored before SetupMesh reads it.
        isRotation180 = rotation180;
        spriteRenderer = sprite;
        SetupMesh();
        SetupMatt();
    }
}
