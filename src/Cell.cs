/*
 * Renders one puzzle cell and its state. Awake lays out four half-line sprites and registers the
 * background's theme colours. Start picks the background sprite from the cell type and shows
 * either the terminal dot or a hub's windmill. ResetRender hides all path segments, and
 * SetRenderInfo or InvalidateCell then shows or hides the segment toward one neighbour. Update
 * makes the dot and the background blink while their highlight or not-filled flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One board cell: its type, the flow holes on it (several on a hub), the flows whose paths cover it,
/// and its sprites: background, terminal dot, a half line toward each side, the hub's windmill.
/// </summary>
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

	public	int				x, y;
	public	Point			point;
	public	eType			type;
	public	tk2dSprite		bg;

	public	FlowHole		flowHole;
	public	List<FlowHole>	listFlowHole	= new List<FlowHole>();
	public	List<FlowHole>	listStartHole	= new List<FlowHole>();

	[SerializeField]	tk2dSprite	dot, up, right, down, left;
	[SerializeField]	WindMill	windMill;

	tk2dSprite[]	lines;
	bool			highlight, notFilled;

	/// <summary>
	/// The first flow in listStartHole, or null when there is none.
	/// </summary>
	public	FlowHole	startHole
	{
		get { return listStartHole.Count > 0 ? listStartHole[0] : null; }
	}

	public	bool	isMultiHole
	{
		get { return listFlowHole.Count > 1; }
	}

	void	Awake()
	{
		lines	= new[] { up, right, down, left };
		for(int i = 0; i < lines.Length; i++)
		{
			// Indices 0 to 3 are up, right, down and left, so d is (0,1), (1,0), (0,-1) and
			// (-1,0). Each line sits a quarter cell toward its side, slightly in front, long along
			// its direction (0.5) and thin across it (0.3).
			Vector3	d	= new Vector3(i % 2 == 1 ? 2 - i : 0, i % 2 == 0 ? 1 - i : 0, 0);
			lines[i].transform.localPosition	= d * 0.25f + Vector3.back * 0.1f;
			lines[i].transform.localScale		= new Vector3(d.x != 0 ? 0.5f : 0.3f, d.y != 0 ? 0.5f : 0.3f, 1);
			lines[i].SetSprite("line");
		}
		BMThemeSprite	theme	= bg.GetComponent<BMThemeSprite>();
		theme.themeItems	= new[] {
			new ThemeItemSprite { themeName = "Black", color = new Color(0.1f, 0.1f, 0.1f) },
			new ThemeItemSprite { themeName = "White", color = PuzzleInfo.CellBgColor } };
		BMTheme.Instance.Register(theme);
	}

	void	Start()
	{
		bg.SetSprite("cell_" + type.ToString().ToLower());
		dot.SetSprite("128circle");
		dot.transform.localPosition	= Vector3.back * 0.2f;
		dot.transform.localScale	= Vector3.one * 0.7f;
		if(listFlowHole.Count > 0)
			dot.color	= listFlowHole[0].color;
		StopHighlight();
		windMill.gameObject.SetActive(isMultiHole);
		if(isMultiHole)
			windMill.SetData(this);
	}

	void	Update()
	{
		// Blink phase: visible during the first 0.3 s of each 0.6 s period.
		bool	on	= Time.time % 0.6f < 0.3f;
		if(highlight)
			dot.renderer.enabled	= on;
		if(notFilled)
			bg.renderer.enabled		= on;
	}

	int	Side(Cell other)
	{
		if(null == other || Mathf.Abs(other.x - x) + Mathf.Abs(other.y - y) != 1)
			return	-1;
		// Uses the same order as lines, and a smaller y is above. From (2,2), the neighbour (2,1)
		// gives 0 and (3,2) gives 1. A null cell, or any cell that is not orthogonally adjacent,
		// gives -1.
		return	other.y < y ? 0 : other.x > x ? 1 : other.y > y ? 2 : 3;
	}

	internal	void	ResetRender()
	{
		foreach(tk2dSprite line in lines)
			line.renderer.enabled	= false;
		bg.GetComponent<BMThemeSprite>().ResetTheme();
	}

	internal	void	Highlight()
	{
		highlight	= true;
	}

	public	void	InvalidateCell(Cell other, PuzzleData.Path path, Color color, bool show)
	{
		int	side	= Side(other);
		// A cell that is not a neighbour changes no line.
		if(side < 0)
			return;
		lines[side].color				= color;
		lines[side].renderer.enabled	= show;
	}

	public	void	SetRenderInit()
	{
		ShowNotFilledAnimation(false);
	}

	public	void	SetRenderInfo(Cell other, FlowHole startHole, bool isShowPath, bool isShowBG)
	{
		InvalidateCell(other, startHole.path, startHole.color, isShowPath);
		if(isShowBG)
			bg.color	= new Color(startHole.color.r, startHole.color.g, startHole.color.b, 0.25f);
	}

	public	void	StopHighlight()
	{
		highlight	= false;
		// The dot is shown only for exactly one flow hole; hubs show the windmill instead.
		dot.renderer.enabled	= listFlowHole.Count == 1;
	}

	public	void	ShowNotFilledAnimation(bool show)
	{
		notFilled	= show;
		// The background is re-enabled so that stopping the blink never leaves it hidden.
		bg.renderer.enabled	= true;
	}
}
