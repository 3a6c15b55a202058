/// <summary>
/// Integer grid coordinates; PuzzleCtrl stores each cell's column and row in one.
/// </summary>
public struct Point
{
	public int x;
	public int y;
}
