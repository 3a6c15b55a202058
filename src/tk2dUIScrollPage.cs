using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pages side by side, PageGap apart, the current one at this object's centre. A horizontal swipe
/// or ChangePage turns them. The scene handler (IScrollPage on the scene root) hears of every
/// change; an IScrollLevel handler gets PageCount pages built here, each a grid of level slots it
/// fills, and any other gets customPages.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour
{
	public GameObject[] customPages;
	public GameObject levelMold;
	public int levelColumns = 5;
	public int levelRows = 6;
	public Vector2 levelGap = new Vector2(1.1f, 1.1f);
	[SerializeField]
	float pageGap = 6.4f;

	List<GameObject> pages = new List<GameObject>();
	IScrollPage listener;
	int pageIndex;
	int pageCount;
	float position, from, duration, elapsed;
	bool dragging;
	float dragStart;

	public float PageGap { get { return pageGap; } }

	public int PageIndex { get { return pageIndex; } }

	public int PageCount
	{
		get { return Listener is IScrollLevel ? pageCount : customPages.Length; }
		set
		{
			pageCount = value;
			BuildPages();
		}
	}

	IScrollPage Listener
	{
		get
		{
			if (listener == null)
			{
				foreach (MonoBehaviour behaviour in Scene.FindSceneRoot(gameObject).GetComponents<MonoBehaviour>())
				{
					if (behaviour is IScrollPage)
						listener = (IScrollPage)behaviour;
				}
			}
			return listener;
		}
	}

	List<GameObject> Pages { get { return Listener is IScrollLevel ? pages : new List<GameObject>(customPages); } }

	/// <summary>
	/// Turns to the page (kept within the pages), sliding over time when animate, and asks the
	/// listener to refresh it and every page and level slot.
	/// </summary>
	public void ChangePage(int index, bool animate, float time)
	{
		pageIndex = Mathf.Clamp(index, 0, Mathf.Max(0, PageCount - 1));
		from = position;
		duration = animate ? time : 0.0f;
		elapsed = 0.0f;
		if (duration <= 0.0f)
			position = pageIndex;
		Layout();

		Listener.OnChangedPage(this, pageIndex);
		List<GameObject> all = Pages;
		IScrollLevel levelListener = Listener as IScrollLevel;
		for (int i = 0; i < PageCount; i++)
		{
			Listener.OnUpdatePage(this, all[i], i);
			if (levelListener == null)
				continue;

			Transform page = all[i].transform;
			for (int j = 0; j < page.childCount; j++)
			{
				bool enable;
				GameObject level = page.GetChild(j).gameObject;
				levelListener.OnUpdateLevel(this, level, i, i * page.childCount + j, out enable);
				level.SetActive(enable);
			}
		}
	}

	void BuildPages()
	{
		foreach (GameObject page in customPages)
			page.SetActive(false);

		int perPage = levelColumns * levelRows;
		while (pages.Count < pageCount)
		{
			GameObject page = new GameObject("page" + pages.Count);
			page.transform.parent = transform;
			page.transform.localPosition = Vector3.zero;
			for (int j = 0; j < perPage; j++)
			{
				GameObject level = (GameObject)Instantiate(levelMold);
				level.name = "level" + (pages.Count * perPage + j);
				level.transform.parent = page.transform;
				level.transform.localPosition = new Vector3((j % levelColumns - (levelColumns - 1) * 0.5f) * levelGap.x,
					((levelRows - 1) * 0.5f - j / levelColumns) * levelGap.y, 0.0f);
			}
			pages.Add(page);
		}
		for (int i = 0; i < pages.Count; i++)
			pages[i].SetActive(i < pageCount);
	}

	void Layout()
	{
		List<GameObject> all = Pages;
		for (int i = 0; i < all.Count; i++)
		{
			Vector3 pos = all[i].transform.localPosition;
			pos.x = (i - position) * pageGap;
			all[i].transform.localPosition = pos;
		}
	}

	void Update()
	{
		if (duration > 0.0f && position != pageIndex)
		{
			elapsed += Time.deltaTime;
			position = Mathf.Lerp(from, pageIndex, Mathf.Clamp01(elapsed / duration));
			Layout();
		}

		if (Input.GetMouseButtonDown(0) && !Scene.IsPopupOpen())
		{
			dragging = true;
			dragStart = Input.mousePosition.x;
		}
		if (dragging && Input.GetMouseButtonUp(0))
		{
			dragging = false;
			float distance = Input.mousePosition.x - dragStart;
			if (Mathf.Abs(distance) > Screen.width * 0.15f)
				ChangePage(pageIndex + (distance < 0 ? 1 : -1), true, 0.25f);
		}
	}
}
