/*
 * Playable tutorial popup. DoDataExchange loads the static level into puzzleCtrl and shows the
 * move counter, and it does nothing if no level is set. While open, the popup refreshes the
 * counter on every puzzle change and closes itself when the puzzle is cleared. Escape asks
 * TutorialSceneHandler to close instead.
 */
using UnityEngine;
using Data;
using static PriveLio.Context;

public class TutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public PuzzleCtrl puzzleCtrl;

    public static Level level;    
    public TextMesh textFlow;        

    public void DoDataExchange()
    {
        if (level == null)
            return;

        puzzleCtrl.LoadLevel(level);        
        Refresh();            
    }

    public void OnEnterPopup(object param)
    {        
        // These handlers are removed in OnLeavePopup, so repeated openings do not stack
        // subscriptions.
        puzzleCtrl.onPuzzleClear += ClosePopup;
        puzzleCtrl.onChangedData += Refresh;
    }
    
    public void OnLeavePopup()
    {
        puzzleCtrl.onPuzzleClear -= ClosePopup;        
        puzzleCtrl.onChangedData -= Refresh;
    }

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.SendMessage<TutorialSceneHandler>("Close");        
    }

    void ClosePopup(Cell lastCell)
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup();
    }
        
    void Refresh()
    {
        // Using more moves than flows turns the count red, so 4/3 is red and 3/3 stays plain.
        if (level.flows.Length < puzzleCtrl.moveCount)
        {
            textFlow.text = string.Format("<color=#e90d3cff>{0}</color>/{1}", puzzleCtrl.moveCount, level.flows.Length);
        }
        else
        {
            textFlow.text = string.Format("{0}/{1}", puzzleCtrl.moveCount, level.flows.Length);
        }
    }

    public void OnClickHint()
    {
        puzzleCtrl.ProcessHint(false);
    }        
}
