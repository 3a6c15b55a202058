using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The board of one level.
/// </summary>
public class PuzzleCtrl : MonoBehaviour
{
	public event Action onChangedData;
	public event Action<Cell> onPuzzleClear;
	public event Action onChangedProgress;
	public event Action<bool> onBrokenLink;
	public event Action<int> onChangeFillRate;

	public bool Lock { get; set; }
	public bool solution;
	public int moveCount;

	Data.Level level;

	public void LoadLevel(Data.Level _level)
	{
		level = _level;
		moveCount = 0;
	}

	public float CalcPipeRate()
	{
		return 0.0f;
	}

	public int CalcFlowCount()
	{
		return 0;
	}

	public List<Cell> GetNotFilledCells()
	{
		return new List<Cell>();
	}

	public void ProcessUndo()
	{
	}

	public bool ProcessHint(bool solve)
	{
		return false;
	}
}
