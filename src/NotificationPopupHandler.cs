/*
 * Shows a generic notification popup. Its parameter is a string array with the title at index 0
 * and the description at index 1; the close button and escape both just close it.
 */
using UnityEngine;
using PriveLio;
using Data;

public class NotificationPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	public TextMesh title;
	public TextMesh description;	

	public void DoDataExchange() {
		
	}
	
	public void OnEnterPopup(object param) {
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);
		string[] sTemp = param as string[];

		if (param != null) {
			title.text = sTemp[0].ToString();
			description.text = sTemp[1].ToString();
		}
	}

	public void OnLeavePopup() {
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);
	}

	void OnEscape() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}

	void OnClickClose() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}
}
