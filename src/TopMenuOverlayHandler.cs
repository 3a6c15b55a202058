/*
 * Top-bar overlay with a title, back and store buttons. Entering subscribes to REQUEST_BLUR and
 * sets the title from param; leaving unsubscribes. Blur requests tween the form up by 4 units or
 * back to 0.
 */
using UnityEngine;
using Holoville.HOTween;

public class TopMenuOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
    public Camera cam;
    public GameObject back, store;
    public tk2dTextMesh title;
    public Transform form;

    public void DoDataExchange()
    {
    }

    public void OnEnterUIOveray(object param)
    {
        Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
        // A non-string or null param gives null, and SetTitle then keeps the current text.
        SetTitle(param as string);
    }

    public void OnLeaveUIOveray()
    {
        // Removes the listener added on enter, so the handler is not called after the overlay
        // leaves.
        Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
    }

    void OnClick_Form_TopMenu_store()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ShowPopup("StorePopup");
    }

    void OnClick_Form_TopMenu_back()
    {
        Sound.Play("sfx3-btn-next");
        Scene.Back();
    }

    void SetTitle(string newTitle)
    {
        if (newTitle != null)
        {
            title.text = newTitle;
            title.Commit();
        }
    }

    void OnRequestBlur(bool enable)
    {
        // Stops any running tween on form first, so quick toggles don't run two tweens at once.
        HOTween.Kill(form);
        if (enable)
        {
            var parms = new TweenParms().Prop("localPosition", new Vector3(0, 4f, 0)).Ease(EaseType.EaseInBack, 1f);
            HOTween.To(form, 0.2f, parms);
        }
        else
        {
            var parms = new TweenParms().Prop("localPosition", new Vector3(0, 0f, 0)).Ease(EaseType.EaseOutBack, 1f);
            HOTween.To(form, 0.2f, parms);
        }
    }
}
