// Stand-in for 2D Toolkit's UI items: buttons, toggle buttons, up/down colours and the scrollable area.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public string SendMessageOnClickMethodName = "";
	public GameObject sendMessageTarget { get; set; }
	public event Action OnClick;

	// What a tap on the item does: the OnClick event, then the click message with this item to the target.
	public void SimulateClick()
	{
		if (OnClick != null) OnClick();
		if (sendMessageTarget != null && SendMessageOnClickMethodName != "")
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
	}

	// tk2d notes the collider's current size as the item's default for its press handling; the stand-in has none.
	public void UpdateDefaultColliderSize() { }
}

public class tk2dUIToggleButton : MonoBehaviour
{
	[SerializeField] bool isOn;
	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set { if (isOn == value) return; isOn = value; if (OnToggle != null) OnToggle(this); }
	}

	void OnEnable() { tk2dUIItem item = GetComponent<tk2dUIItem>(); if (item != null) { item.OnClick -= ButtonToggle; item.OnClick += ButtonToggle; } }
	void OnDisable() { tk2dUIItem item = GetComponent<tk2dUIItem>(); if (item != null) item.OnClick -= ButtonToggle; }

	void ButtonToggle() { IsOn = !IsOn; }
}

// Keeps the up and down colours of a button; the up colour paints the object's sprite.
public class tk2dUIColorUpDown : MonoBehaviour
{
	[SerializeField] Color upColor = Color.white;
	public Color downColor = Color.white;

	public Color UpColor { get { return upColor; } set { upColor = value; Paint(upColor); } }

	void Paint(Color c) { tk2dBaseSprite s = GetComponent<tk2dBaseSprite>(); if (s != null) s.color = c; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }
	public Axes scrollAxes = Axes.YAxis;
	public GameObject contentContainer;

	[SerializeField] float contentLength, visibleAreaLength = 1, percent;

	public float ContentLength { get { return contentLength; } set { contentLength = value; Value = percent; } }
	public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; Value = percent; } }

	// Scroll position from 0 (start) to 1 (end); moves the content container by that share of the hidden length.
	public float Value
	{
		get { return percent; }
		set
		{
			percent = Mathf.Clamp01(value);
			float offset = percent * Mathf.Max(0, contentLength - visibleAreaLength);
			if (contentContainer != null)
			{
				Vector3 p = contentContainer.transform.localPosition;
				if (scrollAxes == Axes.XAxis) p.x = -offset; else p.y = offset;
				contentContainer.transform.localPosition = p;
			}
		}
	}
}
