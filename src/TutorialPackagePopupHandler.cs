/*
 * Information popup that dims the scene behind it while open and closes, with the button sound, on
 * Escape or the close button.
 */
using UnityEngine;
using Data;

public class TutorialPackagePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {        
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);
    }

    public void OnLeavePopup()
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);
    }

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup();
    }

    void OnClickClose()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup();
    }           
}
