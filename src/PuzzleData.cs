using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;

public class PuzzleData
{
	[System.Serializable]
	public class Path : List<Cell>
	{
		public Cell startCell
		{
			get
			{
				if(Count <= 0)
					return	null;
				return	this[0];
			}
		}
		public Cell endCell
		{
			get
			{
				if(Count <= 0)
					return	null;
				return	this[Count - 1];
			}
		}

		public	List<Point> ToListPoint()
		{
			List<Point>	listPoint	= new List<Point>();
			foreach(Cell cell in this)
				listPoint.Add(cell.point);

			return	listPoint;
		}

		#region	PATH : Cut Off
		//해당 cell 부터 시작하여 Path 의 Cell 끊기
		public	bool	Trim(Cell cell, FlowHole startHole)
		{
			if(Count <= 0)
				return	false;

			int	idx	= IndexOf(cell);
			if(idx < 0)
				return	false;

			return	Trim(idx, startHole);
		}

		public	bool	Trim(int index, FlowHole startHole)
		{
			if(Count <= 0)
				return	false;

			if(index < 0 || index >= Count)
				return	false;

			if(null != startHole)
			{
				Cell	cell	= this[index];
				if(cell.listStartHole.IndexOf(startHole) < 0)
					return	false;

				InitItem(index, startHole);
			}

			if(index == 0)
				Clear();
			else
				RemoveRange(index, Count - index);
			return	true;
		}

		//해당 가지의 Path 정보 초기화
		public	void	InitItem(int index, FlowHole startHole)
		{
			for(int i = index; i < Count; i++)
			{
				Cell	cell	= this[i];
				cell.listStartHole.Remove(startHole);
			}
		}

		//해당 cell 의 path 에서의 index 값
		public	int	IndexOf(Cell cell)
		{
			int	idx	= 0;
			while(idx < Count)
			{
				if(this[idx] == cell)
					return	idx;

				idx	+= Mathf.Abs(cell.point.x - this[idx].point.x) + Mathf.Abs(cell.point.y - this[idx].point.y);
			}
			return	-1;
		}

		//cross point 가 유지되어야 하는 idx 값
		//선이 이어져 있지 않은 path 끊기
		public	int	GetCutIndex(Cell cell, Cell prevCell)
		{
			if(null == startCell || null == startCell.flowHole)
				return	-1;

			FlowHole	startHole	= startCell.flowHole;
			if(null == startHole || startHole.path != this)
				return	-1;

			//code 써서 길 끊지 못하도록 하기
			//hole 의 근본に 해당 path 가 연관되어 있으므로, undo 불가능
			if(cell.isMultiHole)
				return	-1;

			int idx = IndexOf(cell);
			if(idx < 0)
				return	idx;

			//일반 cell 이 아닐 경우,
			if(cell.type != Cell.eType.NORMAL && null != prevCell)
			{
				//선이 이어져 있지 않는 cell 이라면,
				if(prevCell.listStartHole.IndexOf(startHole) < 0)
					return	-1;

				//현재 선을 이을 수 있는 마지막 지점인지 판단
				if(prevCell.type == Cell.eType.NORMAL ||
				  (idx > 0 && this[idx - 1].type == Cell.eType.NORMAL) ||
				  (idx > 0 && prevCell != this[idx - 1]))
					idx++;
			}
			return	idx;
		}

		//상대 path 의 cut off 작용
		public	void	RelativePathCutOff(ref bool isBroken)
		{
			for(int i = Count - 1; i >= 0; i--)
			{
				Cell	cell		= this[i];
				Cell	prevCell	= i <= 0 ? null : this[i - 1];

				FlowHole	cutHole	= cell.startHole;
				if(null == cutHole)
					continue;

				int	cutIdx	= cutHole.path.GetCutIndex(cell, prevCell);
				if(cutIdx < 0)
					continue;

				bool	wasConnected	= cutHole.IsConnected(cutHole.pairHole);
				isBroken	|= wasConnected;

				cutHole.PathCutOff(cutIdx);
			}
		}
		#endregion

		#region	PATH : Display Update
		//해당 cell 부터 시작하여 Path 의 background opacity 끊기
		public	void	InvalidateBackground(bool show, int index = 0)
		{
			if(PuzzleInfo.IsFlowLink)
				return;

			if(null == startCell || null == startCell.flowHole)
				return;

			FlowHole	startHole	= startCell.flowHole;
			if(null == startHole)
				return;

			if(DataContainer<Data.Root>.Data.options.record.blink)
			{
				if(startHole.pairHole != null)
				{
					startHole.pairHole.cell.StopHighlight();
				}
			}

			for(int i = index; i < Count; i++)
			{
				Cell	cell	= this[i];
				if(cell.listStartHole.Count <= 0)
					continue;

				cell.bg.color	= new Color(startHole.color.r, startHole.color.g, startHole.color.b, 0.25f);
				if(show == false)
					cell.bg.GetComponent<BMThemeSprite>().ResetTheme();
			}
		}

		//해당 cell 부터 시작하여 Path 의 연결선 모두 끊기
		public	void	InvalidatePath(bool show, int index = 0)
		{
			if(null == startCell || null == startCell.flowHole)
				return;

			FlowHole	startHole	= startCell.flowHole;
			if(null == startHole)
				return;

			Color	color	= startHole.color;
			if(PuzzleInfo.IsFlowLink)
			{
				if(this != startCell.flowHole.path || null == endCell.flowHole)
				{
					color.r	*= 0.5f;
					color.g	*= 0.5f;
					color.b	*= 0.5f;
				}
			}

			for(int i = index; i < Count; i++)
			{
				Cell	cell		= this[i];
				Cell	prevCell	= i <= 0 ? null : this[i - 1];

				if(null != prevCell)
					prevCell.InvalidateCell(cell, this, color, show);
				cell.InvalidateCell(prevCell, this, color, show);
			}
		}

		private	static	Dictionary<Path, int>	pathIndexMap	= new Dictionary<Path, int>();
		/// <summary>
		/// 해당 cell 부터 시작하여 연계된 상대 Path 의 연결선 모두 끊기
		/// </summary>
		/// <param name="show">연결선을 보이거나 가릴 수 있는 옵션</param>
		/// <param name="index">cell 의 index 값</param>
		public	void	InvalidateRelativePath(bool show, int index = 0)
		{
			pathIndexMap.Clear();

			for(int i = index; i < Count; i++)
			{
				Cell	cell		= this[i];
				Cell	prevCell	= i <= 0 ? null : this[i - 1];

				if(cell.isMultiHole == true)
					continue;

				foreach(FlowHole startHole in cell.listStartHole)
				{
					int	cutIdx	= startHole.path.GetCutIndex(cell, prevCell);
					if(cutIdx < 0)
						continue;

					if(pathIndexMap.ContainsKey(startHole.path) == false)
					{
						pathIndexMap.Add(startHole.path, cutIdx);
						continue;
					}

					if(pathIndexMap[startHole.path] > cutIdx)
						pathIndexMap[startHole.path]	= cutIdx;
				}
			}

			foreach(var kvp in pathIndexMap)
				kvp.Key.InvalidatePath(show, kvp.Value);
		}

		public	void	Refresh(FlowHole startHole, bool isShowPath, bool isShowBG, int index = -1)
		{
			Cell	bfCell	= null;
			for(int i = 0;i < Count; i++)
			{
				if(index >=0 && i >= index)
					break;

				Cell	cell	= this[i];
				cell.SetRenderInit();
				cell.SetRenderInfo(bfCell, startHole, isShowPath, isShowBG);

				//이전의 셀 재갱신
				if(null != bfCell)
					bfCell.SetRenderInfo(cell, startHole, isShowPath, isShowBG);

				bfCell	= cell;
			}
		}
		#endregion

		public	bool	IsMoveableNextCell(Cell cell)
		{
			if(cell.type == Cell.eType.BLOCK)
				return	false;

			if(Count >= 2 && endCell.type != Cell.eType.NORMAL)
			{
				Cell	prevCell	= this[Count - 2];
				//cross cell 선택의 경우에는 true 반환
				if(endCell.type == Cell.eType.CROSS)
					return	true;
				else
				//terminal 셀의 연결 방향이 아닐 경우 false 반환
				if(prevCell.x == endCell.x && endCell.x == cell.x ||
				   prevCell.y == endCell.y && endCell.y == cell.y)
				{
					if(endCell.type != Cell.eType.BRIDGE)
						return	false;
				}
				else if(endCell.type != Cell.eType.BEND)
					return	false;
			}
			return	true;
		}
	}
}
