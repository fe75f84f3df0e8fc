/*
 * Keeps a list of prefabs, each with a parent and a count. Ticking GenerateSet in the inspector
 * instantiates pooledAmount copies of each prefab under its parent. CreateNewObject instantiates
 * one more copy of a listed prefab when asked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class UIPoolItem
{
	public GameObject pooledObject;

	public Transform parent;

	public int pooledAmount = 5;
}
public class UIPooler : MonoBehaviour
{
	public List<UIPoolItem> itemsToPool;

	public bool GenerateSet;

	private StringBuilder sb = new StringBuilder();

	private void OnValidate()
	{
		if (GenerateSet)
		{
			CreateObjects();
		}
		// The flag is cleared after every validation, so one tick makes one set, not a new set on
		// each later inspector change.
		GenerateSet = false;
	}

	private void Start()
	{
	}

	private void CreateObjects()
	{
		foreach (UIPoolItem item in itemsToPool)
		{
			for (int i = 0; i < item.pooledAmount; i++)
			{
				if (item.pooledObject != null)
				{
					UnityEngine.Object.Instantiate(item.pooledObject, item.parent);
				}
			}
		}
	}

	public GameObject CreateNewObject(GameObject go)
	{
		for (int i = 0; i < itemsToPool.Count; i++)
		{
			// Matching compares the prefab reference, so a different prefab with the same name
			// does not match.
			if (itemsToPool[i].pooledObject != null && itemsToPool[i].pooledObject == go)
			{
				return UnityEngine.Object.Instantiate(itemsToPool[i].pooledObject, itemsToPool[i].parent);
			}
		}
		// For a prefab not in the list it logs an error and returns null, which callers must
		// check.
		Debug.LogError("No " + go.name + " object in pool. Returning null");
		return null;
	}
}
