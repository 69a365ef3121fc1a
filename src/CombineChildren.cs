/*
 * Merges the meshes of child objects into one new child mesh per material. Start first gathers
 * every material on child MeshRenderers, keyed by material name. It then queues each
 * single-material child mesh under its material's name and removes that child's renderer. Finally
 * it builds one "Combined mesh" child per material.
 */
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{

    // Use this for initialization	
    void Start()
    {
        // Converts world space into this object's local space, so combined vertices line up under
        // this transform.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;

		// 머터리얼별 구조체 맵
		Dictionary<string, List<CombineInstance>> combinesMap = new Dictionary<string, List<CombineInstance>>();
		Dictionary<string, Material> materialsMap = new Dictionary<string, Material>();

		// actual 머터리얼 추가 리스트..
        Renderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (Renderer thisRenderer in renderers) {
			Material[] trd =  thisRenderer.sharedMaterials;
			foreach(Material trdex in trd)
			{
				// Keyed by name, so two distinct materials sharing a name collapse into the first
				// one found.
				if(trdex != null && combinesMap.ContainsKey(trdex.name) == false)
				{
					combinesMap.Add(trdex.name, new List<CombineInstance>() );
					materialsMap.Add(trdex.name, trdex);
				}
			}			
		}

		// 머터리얼별 넣기
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		foreach (MeshFilter meshFilter in filters)
		{
			if(meshFilter.sharedMesh == null) 
				continue;
			
			Renderer thisRenderer = meshFilter.GetComponent<Renderer>();
			if(thisRenderer.sharedMaterial == null)
				continue;
			
			// Multi-material renderers are skipped and keep drawing themselves.
			if(thisRenderer.sharedMaterials.Length >1)
				continue;
			
			{
				CombineInstance combine = new CombineInstance();
				combine.mesh = meshFilter.sharedMesh;
				// Child local-to-world followed by world-to-this-local gives the child's pose
				// relative to this object.
				combine.transform = myTransform * meshFilter.transform.localToWorldMatrix;
				
				combinesMap[thisRenderer.sharedMaterial.name].Add ( combine );
				// Only the renderer is removed; the child's MeshFilter stays.
				Destroy ( thisRenderer );
			
			}
		}

		foreach(Material mtrlex in materialsMap.Values)
		{
			GameObject go = new GameObject("Combined mesh");
			
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			
			MeshFilter tFilter = go.AddComponent<MeshFilter>();
			// Merging submeshes and applying the stored matrices yields one submesh, drawn with
			// the single material below.
			tFilter.mesh.CombineMeshes( combinesMap[mtrlex.name].ToArray(), true, true);
			
			MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
			meshRenderer.material = mtrlex;
		}
    }
}
