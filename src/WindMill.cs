/*
 * Shows a cell's flow holes as a spinning wheel: SetData colours one slice sprite per hole and
 * starts an endless rotation, while Init hides every sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindMill : MonoBehaviour {

	public	List<tk2dSprite>	listSprite;	//360 / 4 = 90 도 씩 표시

	[System.NonSerialized]
	public	Cell	cell;
	
	public	void	Init()
	{
		cell	= null;
		for(int i = 0; i < listSprite.Count; i++)
			listSprite[i].renderer.enabled	= false;
	}
	
	public	void	SetData(Cell cell)
	{
		this.cell	= cell;

		int	count	= cell.listFlowHole.Count;
		for(int i = 0; i < listSprite.Count; i++)
		{
			// Sprites beyond the hole count are hidden, so a reused wheel shows no stale slices.
			if(i >= count)
			{
				listSprite[i].renderer.enabled	= false;
				continue;
			}

			listSprite[i].spriteName				= string.Format("128circle_{0}piece", count);
			listSprite[i].color						= cell.listFlowHole[i].color;
			listSprite[i].renderer.enabled			= true;
			// Slices sit 360/count degrees apart; three holes give 0, 120 and 240.
			listSprite[i].transform.localEulerAngles= Vector3.back * (360.0f / count * i);
		}
		StartCoroutine(Wheeling());
	}

	IEnumerator	Wheeling()
	{
		// Starts at a random angle, then turns 20 to 60 degrees per second in a random direction,
		// scaled by frame time.
		transform.localEulerAngles	+= Vector3.back * Random.Range(0, 360.0f);
		float	angle1	= Random.Range(-20, -60.0f);
		float	angle2	= Random.Range(20, 60.0f);
		float	angle	= Random.value < 0.5f ? angle1 : angle2;
		while(true)
		{
			yield return 0;
			transform.localEulerAngles	+= Vector3.back * Time.deltaTime * angle;
		}
	}
}
