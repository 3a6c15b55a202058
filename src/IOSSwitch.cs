using UnityEngine;

/// <summary>
/// An on/off switch: a tap on its tk2dUIItem flips it before the item's click message goes out.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class IOSSwitch : MonoBehaviour
{
	public GameObject onState;
	public GameObject offState;

	bool isOn;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			isOn = value;
			onState.SetActive(isOn);
			offState.SetActive(!isOn);
		}
	}

	public void InitWithOnState(bool on)
	{
		IsOn = on;
	}

	void OnEnable()
	{
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		item.OnClick -= Toggle;
		item.OnClick += Toggle;
	}

	void OnDisable()
	{
		GetComponent<tk2dUIItem>().OnClick -= Toggle;
	}

	void Toggle()
	{
		IsOn = !isOn;
	}
}
