/*
 * Each frame, in edit mode too, bakes the skinned mesh and moves the n-th child transform to the
 * n-th baked vertex, skipping NaN vertices.
 */
using UnityEngine;

namespace Puppet2D{
[ExecuteInEditMode]
public class Puppet2D_Bakedmesh : MonoBehaviour {

	public SkinnedMeshRenderer skin;

	void Start(){
		skin = transform.GetComponent<SkinnedMeshRenderer>();
	}

	void Update(){
		if(skin){
			Mesh mesh = new Mesh();
			skin.BakeMesh(mesh);

			int v = 0;
			foreach(Transform bone in transform){

				if(!float.IsNaN(mesh.vertices[v].x)){
				bone.localPosition = mesh.vertices[v];
				}else{
				Debug.LogWarning("vertex " +v+ " is corrupted");
				}

				v++;
			}
			DestroyImmediate(mesh);
		}
	}
}
}
