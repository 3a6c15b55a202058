using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of copies of one prefab under a parent. Each copy carries a BMRecycler and is free while
/// that one IsPrepared (state PREPARED and inactive).
/// </summary>
[System.Serializable]
public class ObjectRecycler
{
	public GameObject prefab;
	public int count = 1;

	GameObject parent;
	List<BMRecycler> objects = new List<BMRecycler>();

	/// <summary>
	/// Makes count free copies under the parent.
	/// </summary>
	public void Init(GameObject _parent)
	{
		parent = _parent;
		while (objects.Count < count)
			Create().Release();
	}

	/// <summary>
	/// A free copy made active, or a new one when none is free.
	/// </summary>
	public GameObject nextFree
	{
		get
		{
			BMRecycler r = objects.Find(o => o != null && o.IsPrepared) ?? Create();
			r.Reset();
			return r.gameObject;
		}
	}

	public void freeAll()
	{
		foreach (BMRecycler r in objects)
			if (r != null)
				r.Release();
	}

	BMRecycler Create()
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
			go.transform.parent = parent.transform;
		BMRecycler r = go.GetComponent<BMRecycler>() ?? go.AddComponent<BMRecycler>();
		objects.Add(r);
		return r;
	}
}
