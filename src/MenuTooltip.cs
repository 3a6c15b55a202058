/*
 * Start hides the tooltip, OnDown shows it and OnUp hides it again.
 */
using UnityEngine;

public class MenuTooltip : MonoBehaviour {
	
	public MENU menu;
	public GameObject tooltip;
	
	// Use this for initialization
	void Start () 
	{
		tooltip.SetActive (false);
	}
		
	public void OnDown()
	{
		tooltip.SetActive (true);
	}

	public void OnUp()
	{
		tooltip.SetActive (false);
	}
}
