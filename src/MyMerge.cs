/*
 * On Start, merges the meshes under this object into one mesh per material name. newCombine
 * gathers each child mesh with its world matrix, destroys the source objects, and builds a Combine
 * child holding one renderer per material.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyMerge : MonoBehaviour
{
	private void Start()
	{
		newCombine();
	}

	private void Update()
	{
	}

	private void newCombine()
	{
		// The search includes any MeshFilter on this object itself, and each object found must
		// also have a MeshRenderer with a material.
		MeshFilter[] componentsInChildren = base.gameObject.GetComponentsInChildren<MeshFilter>();
		Dictionary<string, Material> dictionary = new Dictionary<string, Material>();
		Dictionary<string, List<CombineInstance>> dictionary2 = new Dictionary<string, List<CombineInstance>>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			CombineInstance item = default(CombineInstance);
			item.mesh = componentsInChildren[i].sharedMesh;
			// World matrices are baked into the vertices. The new objects below start at the world
			// origin and keep that pose when parented, so the result lands where the sources were.
			item.transform = componentsInChildren[i].transform.localToWorldMatrix;
			Material sharedMaterial = componentsInChildren[i].GetComponent<MeshRenderer>().sharedMaterial;
			// Materials are keyed by name, so different materials with the same name merge into
			// one group that uses the first one found.
			if (!dictionary.ContainsKey(sharedMaterial.name))
			{
				dictionary.Add(sharedMaterial.name, sharedMaterial);
			}
			if (dictionary2.ContainsKey(sharedMaterial.name))
			{
				dictionary2[sharedMaterial.name].Add(item);
			}
			else
			{
				List<CombineInstance> list = new List<CombineInstance>();
				list.Add(item);
				dictionary2[sharedMaterial.name] = list;
			}
			// Destroy takes effect at the end of the frame, and destroying the object does not
			// destroy the shared mesh it referenced, so the collected meshes stay usable.
			Object.Destroy(componentsInChildren[i].gameObject);
		}
		GameObject gameObject = new GameObject("Combine");
		gameObject.transform.parent = base.transform;
		using (Dictionary<string, Material>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, Material> current = enumerator.Current;
				GameObject gameObject2 = new GameObject(current.Key);
				gameObject2.transform.parent = gameObject.transform;
				MeshFilter meshFilter = gameObject2.AddComponent<MeshFilter>();
				meshFilter.mesh = new Mesh();
				// mergeSubMeshes folds all parts into a single submesh, matching the single
				// material set on the renderer.
				meshFilter.mesh.CombineMeshes(dictionary2[current.Key].ToArray(), mergeSubMeshes: true, useMatrices: true);
				MeshRenderer meshRenderer = gameObject2.AddComponent<MeshRenderer>();
				meshRenderer.sharedMaterial = current.Value;
				// Merged geometry casts no shadows but still receives them.
				meshRenderer.castShadows = false;
				meshRenderer.receiveShadows = true;
			}
		}
	}

	private void Combine()
	{
		MeshFilter[] componentsInChildren = base.GetComponentsInChildren<MeshFilter>();
		CombineInstance[] array = new CombineInstance[componentsInChildren.Length];
		MeshRenderer[] componentsInChildren2 = base.GetComponentsInChildren<MeshRenderer>(includeInactive: false);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			array[i].mesh = componentsInChildren[i].sharedMesh;
			array[i].transform = componentsInChildren[i].transform.localToWorldMatrix;
			componentsInChildren[i].gameObject.active = false;
		}
		base.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
		base.gameObject.GetComponent<MeshFilter>().mesh.CombineMeshes(array);
	}

	private void SetMat(Material[] fromMaterials)
	{
		Dictionary<Material, List<int>> dictionary = new Dictionary<Material, List<int>>();
		for (int i = 0; i < fromMaterials.Length; i++)
		{
			if (fromMaterials[i] != null && !dictionary.ContainsKey(fromMaterials[i]))
			{
				dictionary.Add(fromMaterials[i], new List<int>());
			}
		}
		Material[] array = new Material[dictionary.Keys.Count];
		int num = 0;
		foreach (Material key in dictionary.Keys)
		{
			array[num] = key;
			num++;
		}
	}
}
