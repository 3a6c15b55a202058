/*
 * Shows a review prompt that blurs the background while open. The store button opens the store
 * through UncleBill and leaves the popup open, while cancel or escape close it.
 */
using UnityEngine;
using PriveLio;

public class ReviewPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public void DoDataExchange() {

	}

	#region Popup
	public void OnEnterPopup(object param) {
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);
	}

	public void OnLeavePopup() {
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);
	}

	void OnEscape() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}

	void OnClickMoveStore() {
		Sound.Play("sfx3-btn-next");
		PriveLio.Store.UncleBill.OpenStore();
	}

	void OnClickCancel() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	} 
	#endregion
}
