/*
 * Holds global puzzle settings: a static flag that switches between flow-line and flow-link puzzle
 * types, plus shared edge and cell background colours.
 */
using UnityEngine;


using PriveLio;
using PriveLio.UI;
public class PuzzleInfo
{
    private enum PuzzleType
    {
        FLOW_LINE,
        FLOW_LINK
    }

    private static PuzzleType puzzleType = PuzzleType.FLOW_LINE;

    public static bool IsFlowLink
    {
        get { return puzzleType == PuzzleType.FLOW_LINK; }
        set { puzzleType = value ? PuzzleType.FLOW_LINK : PuzzleType.FLOW_LINE; }
    }

    public static Color EdgeColor = new Color32(220, 220, 220, 255);
    public static Color CellBgColor = new Color32(249, 249, 249, 255);
}
