using UnityEngine;
using System.Collections.Generic;

public class Cell : MonoBehaviour
{
	public enum eType
	{
		NORMAL = 0,
		BLOCK = 1,
		CROSS = 2,
		BRIDGE = 3,
		BEND = 4,
	}

	public int x, y;
	public Point point;
	public eType type;
	public tk2dSprite bg;

	public FlowHole flowHole;
	public List<FlowHole> listFlowHole = new List<FlowHole>();
	public List<FlowHole> listStartHole = new List<FlowHole>();

	public FlowHole startHole
	{
		get { return listStartHole.Count > 0 ? listStartHole[0] : null; }
	}

	public bool isMultiHole
	{
		get { return listFlowHole.Count > 1; }
	}

	public void InvalidateCell(Cell other, PuzzleData.Path path, Color color, bool show)
	{
	}

	public void SetRenderInit()
	{
	}

	public void SetRenderInfo(Cell other, FlowHole startHole, bool isShowPath, bool isShowBG)
	{
	}

	public void StopHighlight()
	{
	}

	public void ShowNotFilledAnimation(bool show)
	{
	}
}
