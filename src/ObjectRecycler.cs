using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of copies of one prefab under a parent.
/// </summary>
[System.Serializable]
public class ObjectRecycler
{
	public GameObject prefab;

	GameObject parent;
	List<GameObject> objects = new List<GameObject>();

	public void Init(GameObject _parent)
	{
		parent = _parent;
	}

	/// <summary>
	/// An inactive copy made active, or a new one.
	/// </summary>
	public GameObject nextFree
	{
		get
		{
			GameObject go = objects.Find(o => !o.activeSelf);
			if (go == null)
			{
				go = (GameObject)Object.Instantiate(prefab);
				if (parent != null)
					go.transform.parent = parent.transform;
				objects.Add(go);
			}
			go.SetActive(true);
			return go;
		}
	}

	public void freeAll()
	{
		foreach (GameObject go in objects)
			go.SetActive(false);
	}
}
