using UnityEngine;

/// <summary>
/// A flow's terminal: the cell it sits on, its colour, its pair and the path drawn from it.
/// </summary>
public class FlowHole
{
	public Cell cell;
	public Color color;
	public FlowHole pairHole;
	public PuzzleData.Path path = new PuzzleData.Path();

	public bool IsConnected(FlowHole hole)
	{
		return hole != null && path.endCell == hole.cell;
	}

	//a cut that leaves the terminal alone clears the path, as a one-cell move does
	public void PathCutOff(int index)
	{
		path.Trim(index < 2 ? 0 : index, this);
	}
}
