/*
 * Popup with two choices, each playing the button sound and closing with a result string:
 * KeepGoing (also on Escape) or Hint, for the opener to act on.
 */
using UnityEngine;
using Data;

public class FillAlertPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{                 
    public void DoDataExchange()    
    {
    }

    public void OnEnterPopup(object param)
    {
    }

    public void OnLeavePopup()
    {                        
    }

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup("KeepGoing");
    }
    
    void OnClickKeepGoing()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup("KeepGoing");
    }

    void OnClickHint()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup("Hint");
    }
}
