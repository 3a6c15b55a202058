/*
 * Runs one flow-puzzle level on a grid of Cell objects. LoadLevel builds the cells and two
 * FlowHole ends per flow, taken from the level's solution paths, and keeps them in holes at
 * indices 2i and 2i+1 for flow i. Update turns mouse input into BeginMove, Drag and EndMove on the
 * active hole. After a release the move is counted, kept for undo and announced through the
 * events. Lay writes solution paths for hints and the solution view, and Render redraws every path
 * after each change.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// The board of one level: cells laid out to fit the scene camera, touch input, moves, undo and hints.
/// A drag works on its flow's path unregistered from the cells; the release cuts the flows it crossed
/// and registers it. A hub flow drawn from the hub is kept from its other end once connected.
/// </summary>
public class PuzzleCtrl : MonoBehaviour
{
	public	event Action		onChangedData;
	public	event Action<Cell>	onPuzzleClear;
	public	event Action		onChangedProgress;
	public	event Action<bool>	onBrokenLink;
	public	event Action<int>	onChangeFillRate;

	public	GameObject	cellMold;
	public	int			moveCount;
	public	bool		Lock { get; set; }

	Data.Level		level;
	Cell[]			cells	= new Cell[0];
	List<FlowHole>	holes	= new List<FlowHole>();
	FlowHole		hole;
	/// <summary>
	/// before is the snapshot taken at BeginMove. undo keeps it only when the move changed a path,
	/// so there is one step of undo.
	/// </summary>
	object[]		before, undo;
	/// <summary>
	/// Index of the flow of the last counted move; -1 after loading, so the first move always
	/// counts.
	/// </summary>
	int				lastFlow;
	/// <summary>
	/// World size of one cell, which is also each cell's scale.
	/// </summary>
	float			pitch;
	bool			shown;

	public	bool	solution
	{
		get { return shown; }
		set
		{
			shown	= value;
			// Setting this to true lays every flow's solution. Changed is raised only if some flow
			// differed from its solution.
			if(value && null != level && null != Lay(true))
				Changed();
		}
	}

	public	void	LoadLevel(Data.Level _level)
	{
		level	= _level;
		foreach(Cell cell in cells)
			Destroy(cell.gameObject);

		int		w	= level.width, h = level.height;
		Camera	cam	= Scene.FindCameraForObject(gameObject);
		// The board fits the smaller of the camera's width and 1.2 times its half height, uses 94%
		// of it, and splits that by the longer side. With size 5 and aspect 0.5625: min(5.625, 6)
		// * 0.94 / 5 ≈ 1.06 for a 5x5 board.
		pitch	= Mathf.Min(cam.orthographicSize * 2 * cam.aspect, cam.orthographicSize * 1.2f) * 0.94f / Mathf.Max(w, h);
		cells	= new Cell[w * h];
		for(int i = 0; i < cells.Length; i++)
		{
			Cell	cell	= cells[i]	= ((GameObject)Instantiate(cellMold)).GetComponent<Cell>();
			cell.transform.parent			= transform;
			// Cells are centred on the controller with row 0 at the top. For w = h = 5 and i = 7:
			// x = (2 - 2) * pitch = 0 and y = (2 - 1) * pitch.
			cell.transform.localPosition	= new Vector3((i % w - (w - 1) / 2f) * pitch, ((h - 1) / 2f - i / w) * pitch, 0);
			cell.transform.localScale		= Vector3.one * pitch;
			cell.x		= i % w;
			cell.y		= i / w;
			cell.point	= new Point { x = cell.x, y = cell.y };
			// level.path has one digit per cell, which is cast to the cell type.
			cell.type	= (Cell.eType)(level.path[i] - '0');
		}

		holes	= new List<FlowHole>();
		for(int i = 0; i < level.flows.Length; i++)
		{
			List<Cell>	path	= Solution(i);
			// Holes are added in flow order, so flow i owns holes 2i and 2i+1. Moved,
			// CalcFlowCount and Lay rely on this.
			FlowHole	a		= AddHole(path[0], i), b = AddHole(path[path.Count - 1], i);
			a.pairHole	= b;
			b.pairHole	= a;
		}
		moveCount	= 0;
		lastFlow	= -1;
		before		= undo	= null;
		hole		= null;
		shown		= false;
		Render();
	}

	FlowHole	AddHole(Cell cell, int flow)
	{
		FlowHole	h	= new FlowHole { cell = cell, color = Data.Const.FlowColors[flow % Data.Const.FlowColors.Length] };
		cell.listFlowHole.Add(h);
		// A cell with several holes (a hub) keeps its first one as flowHole until BeginMove
		// switches it.
		if(null == cell.flowHole)
			cell.flowHole	= h;
		holes.Add(h);
		return	h;
	}

	//a flow's solution from its end that is not a hub
	List<Cell>	Solution(int flow)
	{
		// A flow's path is a comma-separated list of cell indices; for example, "0,1,6" gives
		// cells 0, 1 and 6.
		List<Cell>	path	= level.flows[flow].path.Split(',').Select(s => cells[int.Parse(s)]).ToList();
		// A first cell that already holds more than one hole is taken as the hub, so the path is
		// reversed to start from the other end.
		if(path[0].listFlowHole.Count > 1)
			path.Reverse();
		return	path;
	}

	#region Input
	void	Update()
	{
		if(null == level)
			return;

		// While locked, blocked or under another popup, a drag in progress is ended and registered
		// as if released.
		if(Lock || Scene.IsBlocked || (Scene.IsPopupOpen() && Scene.CurrentPopupName() != transform.root.name))
		{
			if(null != hole)
				EndMove();
			return;
		}

		// CellAt gives null outside the board; BeginMove ignores it and Drag is skipped.
		Cell	cell	= CellAt(Input.mousePosition);
		if(Input.GetMouseButtonDown(0))
			BeginMove(cell);
		else if(null != hole && null != cell && Input.GetMouseButton(0))
			Drag(cell);

		if(null != hole && Input.GetMouseButtonUp(0))
			EndMove();
	}

	Cell	CellAt(Vector3 screen)
	{
		Vector3	p	= transform.InverseTransformPoint(Scene.FindCameraForObject(gameObject).ScreenToWorldPoint(screen)) / pitch;
		// On a 5-wide board the centre, p.x = 0, gives ceil(1.5) = 2. p.x = -2.4 gives ceil(-0.9)
		// = 0, and p.x = -2.6 gives ceil(-1.1) = -1, which is off the board and returns null.
		int		x	= Mathf.CeilToInt(p.x + (level.width - 1) / 2f - 0.5f);
		int		y	= Mathf.CeilToInt((level.height - 1) / 2f - p.y - 0.5f);
		if(x < 0 || y < 0 || x >= level.width || y >= level.height)
			return	null;
		return	cells[y * level.width + x];
	}

	void	BeginMove(Cell cell)
	{
		// Only a cell with an endpoint, or a cell already on a path, starts a move.
		if(null == cell || (cell.listFlowHole.Count == 0 && null == cell.startHole))
			return;

		// Taken before any change, for Same and undo in EndMove.
		before	= Snapshot();
		FlowHole	h	= cell.startHole;
		// Starting on an endpoint clears both ends of the flow and draws it anew from this cell.
		// Starting on a path cell keeps that path up to and including the cell.
		if(cell.listFlowHole.Count > 0)
		{
			//a hub gives the first of its flows not yet connected
			if(cell.isMultiHole && Connected(cell.flowHole))
				cell.flowHole	= cell.listFlowHole.Find(x => !Connected(x)) ?? cell.flowHole;
			h	= cell.flowHole;
			h.path.Trim(0, h);
			h.pairHole.path.Trim(0, h.pairHole);
			h.path.Add(cell);
		}
		else
			h.path.Trim(h.path.IndexOf(cell) + 1, h);

		h.path.InitItem(0, h);
		hole	= h;
		// With the blink option on, the other end is highlighted until EndMove.
		if(DataContainer<Data.Root>.Data.options.record.blink)
			h.pairHole.cell.Highlight();
		Render();
	}

	void	Drag(Cell target)
	{
		PuzzleData.Path	path	= hole.path;
		// The path steps one cell at a time toward the target, along x first and then y, so a jump
		// is filled with an L-shaped route. From (1,1) to (3,2) it adds (2,1), then (3,1), then
		// (3,2).
		while(path.endCell != target)
		{
			Cell	end		= path.endCell;
			int		dx		= target.x - end.x, dy = target.y - end.y;
			Cell	next	= dx != 0 ? cells[end.y * level.width + end.x + Math.Sign(dx)] : cells[(end.y + Math.Sign(dy)) * level.width + end.x];

			//going back over the path trims it
			int	back	= path.Count >= 2 && path[path.Count - 2] == next ? path.Count - 2 : next.type == Cell.eType.NORMAL ? path.IndexOf(next) : -1;
			// Stepping onto the previous cell, or onto an earlier NORMAL cell of the path, cuts
			// the path after it. Growth stops once the path has reached the other end, when the
			// next cell is not allowed, or when it holds another endpoint.
			if(back >= 0)
				path.Trim(back + 1, null);
			else if((path.Count > 1 && end == hole.pairHole.cell) || !path.IsMoveableNextCell(next) ||
					(next.listFlowHole.Count > 0 && next != hole.pairHole.cell))
				break;
			else
				path.Add(next);
			Render();
		}
	}

	void	EndMove()
	{
		FlowHole	h	= hole;
		hole	= null;
		h.pairHole.cell.StopHighlight();
		// A path of only its endpoint cell is dropped.
		if(h.path.Count < 2)
			h.path.Clear();

		bool	broken	= false;
		h.path.RelativePathCutOff(ref broken);
		Cell	last	= h.path.endCell;
		// pairHole's path was emptied in BeginMove, so AddRange and Reverse leave it holding the
		// same cells from the other end.
		if(h.cell.isMultiHole && h.IsConnected(h.pairHole))
		{
			h.pairHole.path.AddRange(h.path);
			h.pairHole.path.Reverse();
			h.path.Clear();
			h	= h.pairHole;
		}
		foreach(Cell cell in h.path)
			cell.listStartHole.Add(h);

		Render();
		// Same compares only the paths. A move that leaves every path as it was changes no count,
		// undo or event.
		if(Same(before))
			return;

		undo	= before;
		// The hole's index divided by 2 is its flow index.
		Moved(holes.IndexOf(h) / 2);
		if(null != onBrokenLink)
			onBrokenLink(broken);
		Changed();
		// The cell where the drawn path ended goes to the clear check.
		CheckClear(last);
	}
	#endregion

	#region Board
	//a move of another flow than the last one moved counts
	void	Moved(int flow)
	{
		// Repeated moves of one flow count once. Drawing flow 2 twice and then flow 0 adds 2 to
		// moveCount.
		if(lastFlow == flow)
			return;
		lastFlow	= flow;
		moveCount++;
		if(null != onChangedProgress)
			onChangedProgress();
	}

	bool	Connected(FlowHole h)
	{
		return	h.IsConnected(h.pairHole) || h.pairHole.IsConnected(h);
	}

	void	Render()
	{
		foreach(Cell cell in cells)
			cell.ResetRender();

		foreach(FlowHole h in holes)
		{
			// The active hole is left out here and drawn last, with its relative path invalidated.
			if(h == hole || h.path.Count == 0)
				continue;
			h.path.Refresh(h, true, false);
			h.path.InvalidateBackground(Connected(h));
		}
		if(null != hole)
		{
			hole.path.InvalidateRelativePath(false);
			hole.path.Refresh(hole, true, Connected(hole));
		}
	}

	void	Changed()
	{
		if(null != onChangedData)
			onChangedData();
		if(null != onChangeFillRate)
			onChangeFillRate((int)CalcPipeRate());
	}

	void	CheckClear(Cell last)
	{
		// When all flows are connected, the handler gets the last cell only if every non-block
		// cell is filled, and null when gaps remain.
		if(CalcFlowCount() == level.flows.Length && null != onPuzzleClear)
			onPuzzleClear(GetNotFilledCells().Count == 0 ? last : null);
	}

	object[]	Snapshot()
	{
		// Layout: copies of each hole's path, in holes order, then each cell's flowHole.
		// ProcessUndo reads it back the same way.
		return	holes.Select(h => (object)h.path.ToList()).Concat(cells.Select(c => c.flowHole)).ToArray();
	}

	bool	Same(object[] snapshot)
	{
		// Only the path part of the snapshot is compared.
		for(int i = 0; i < holes.Count; i++)
			if(!holes[i].path.SequenceEqual((List<Cell>)snapshot[i]))
				return	false;
		return	true;
	}

	//lays every flow (or the first) that differs from its solution
	Cell	Lay(bool all)
	{
		Cell	last	= null;
		// With all false, the loop stops after the first flow it lays.
		for(int i = 0; i < level.flows.Length && (all || null == last); i++)
		{
			List<Cell>	path	= Solution(i);
			// Picks whichever of flow i's two holes sits on the solution's first cell.
			FlowHole	h		= holes[2 * i].cell == path[0] ? holes[2 * i] : holes[2 * i + 1];
			// A flow drawn from either end along its solution counts as solved and is skipped.
			if(h.path.SequenceEqual(path) || h.pairHole.path.SequenceEqual(Enumerable.Reverse(path)))
				continue;

			h.path.Trim(0, h);
			h.pairHole.path.Trim(0, h.pairHole);
			h.path.AddRange(path);
			bool	broken	= false;
			h.path.RelativePathCutOff(ref broken);
			foreach(Cell cell in h.path)
				cell.listStartHole.Add(h);
			last	= h.path.endCell;
			Moved(i);
		}
		if(null != last)
		{
			// Laying a solution drops the undo step.
			undo	= null;
			Render();
			if(null != onBrokenLink)
				onBrokenLink(false);
		}
		return	last;
	}
	#endregion

	public	float	CalcPipeRate()
	{
		int	all	= cells.Count(c => c.type != Cell.eType.BLOCK);
		// With 20 non-block cells and 5 empty, the rate is 75. A board of only blocks gives 0
		// instead of dividing by zero.
		return	all == 0 ? 0 : (all - GetNotFilledCells().Count) * 100f / all;
	}

	public	int	CalcFlowCount()
	{
		// Each flow is checked through its first hole; Connected looks both ways.
		return	Enumerable.Range(0, holes.Count / 2).Count(i => Connected(holes[2 * i]));
	}

	public	List<Cell>	GetNotFilledCells()
	{
		return	cells.Where(c => c.type != Cell.eType.BLOCK && c.listStartHole.Count == 0).ToList();
	}

	public	void	ProcessUndo()
	{
		// Undo needs a stored step and is refused mid-drag.
		if(null == undo || null != hole)
			return;

		foreach(Cell cell in cells)
			cell.listStartHole.Clear();
		for(int i = 0; i < holes.Count; i++)
		{
			holes[i].path.Clear();
			// The casts follow Snapshot's layout: paths first, then flowHoles from index
			// holes.Count.
			holes[i].path.AddRange((List<Cell>)undo[i]);
			foreach(Cell cell in holes[i].path)
				cell.listStartHole.Add(holes[i]);
		}
		for(int i = 0; i < cells.Length; i++)
			cells[i].flowHole	= (FlowHole)undo[holes.Count + i];
		// Cleared, so a second undo does nothing.
		undo	= null;
		Render();
		Changed();
	}

	public	bool	ProcessHint(bool solve)
	{
		// False when locked, with no level, mid-drag, or when no flow differs from its solution.
		if(Lock || null == level || null != hole)
			return	false;

		Cell	last	= Lay(solve);
		if(null == last)
			return	false;

		Changed();
		CheckClear(last);
		return	true;
	}
}
