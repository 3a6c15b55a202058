/*
 * Shows an update notice that names the app and the two puzzle modes other than the one
 * PackageHelper reports as current. Both buttons and escape only close the popup.
 */
using UnityEngine;
using PriveLio;
using Data;

public class UpdatePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	public TextMesh message1;
	public TextMesh message2;

	public void DoDataExchange() {
		
	}
	
	public void OnEnterPopup(object param) {
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);

		string categoryStr1 = string.Empty;
		string categoryStr2 = string.Empty;
		string colorStr = "#ed4d60ff";

		// In BRANCH mode, for example, the text names Classic and Bridge; any other mode value
		// leaves both names empty.
		switch(PackageHelper.currentMode) {
		case PUZZLE_MODE.CLASSIC:
			categoryStr1 = "Branch";
			categoryStr2 = "Bridge";
			break;
		case PUZZLE_MODE.BRANCH:
			categoryStr1 = "Classic";
			categoryStr2 = "Bridge";
			break;
		case PUZZLE_MODE.BRIDGE:
			categoryStr1 = "Classic";
			categoryStr2 = "Branch";
			break;
		}

		message1.text = "Thank you to everyone who has been\nenjoying " +
						Context.BMPlatform.appName.EN +
						".";
		// The mode names are joined into the format string itself, and colorStr fills the {0} in
		// both color tags.
		message2.text = string.Format("Within this update,\n" +
									  "Free <color={0}>Funny " + categoryStr1 + "</color> and\n" +
									  "<color={0}>Funny " + categoryStr2 + " packages</color>\n" +
									  "have been added so that you can\n" +
									  "enjoy them in " +
									  Context.BMPlatform.appName.EN +
									  ".", colorStr);
	}

	public void OnLeavePopup() {
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);
	}

	void OnEscape() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}

	void OnClickClose(tk2dUIItem item) {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}

	void OnClickOK(tk2dUIItem item) {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}
}
