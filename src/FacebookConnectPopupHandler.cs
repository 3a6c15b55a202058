/*
 * Drives a four-state Facebook connect and log-out popup. The caller passes a
 * FacebookConnectState, OnEnterPopup sets the title, message, button and close button for it, and
 * OnClickOK acts on that stored state. LOGIN_STEP1 logs in and then syncs package, trial and
 * purchase data, LOGOUT_STEP1 logs out, and both STEP2 states only confirm and close. Entering and
 * leaving the popup broadcast REQUEST_BLUR on and off.
 */
using UnityEngine;
using PriveLio;
using Data;

public class FacebookConnectPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	public TextMesh message;
	public TextMesh title;
	public TextMesh buttonText;
	public GameObject closeBtn;
	public GameObject button;

	/// <summary>
	/// Holds the state passed to the last OnEnterPopup; OnClickOK branches on it.
	/// </summary>
	private FacebookConnectState facebookState;

	public void DoDataExchange() {
		
	}
	
	public void OnEnterPopup(object param) {
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);
		facebookState = (FacebookConnectState)param;
		// Re-enables the collider that OnClickOK disables, so each opening accepts one OK press.
		button.GetComponent<BoxCollider>().enabled = true;

		switch((FacebookConnectState)param) {
		case FacebookConnectState.LOGIN_STEP1:
			message.text = "Would you like to play the same\n" +Context.BMPlatform.appName.EN +" game on all\ndevices?";
			title.text = "Facebook Connect";
			buttonText.text = "Connect!";
			closeBtn.SetActive(true);
			break;
		case FacebookConnectState.LOGIN_STEP2:
			message.text = "Successfully connected to Facebook!\nAll game progress is now\nsynchronized with your account.";
			title.text = "Success!";
			buttonText.text = "OK";
			closeBtn.SetActive(false);
			break;
		case FacebookConnectState.LOGOUT_STEP1:
			message.text = "If you Facebook log out will \nno longer be synchronized.\nDo you want to log out?";
			title.text = "Facebook Log out";
			buttonText.text = "Log out";
			closeBtn.SetActive(true);
			break;
		case FacebookConnectState.LOGOUT_STEP2:
			message.text = "Your " +Context.BMPlatform.appName.EN + " game\nprogress will still be synced if you\nconnect to Facebook again.";
			title.text = "Log out!";
			buttonText.text = "OK";
			closeBtn.SetActive(false);
			break;
		}
	}

	public void OnLeavePopup() {
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);
	}

	void OnEscape() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup(false);
	}

	void OnClickClose(tk2dUIItem item) {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup(false);
	}

	void OnClickOK(tk2dUIItem item) {
		Sound.Play("sfx3-btn-next");
		// The button stays disabled until the popup is entered again, so a second tap cannot start
		// another login or logout.
		button.GetComponent<BoxCollider>().enabled = false;
		switch(facebookState) {
		case FacebookConnectState.LOGIN_STEP1:
			LogIn();
			break;
		case FacebookConnectState.LOGIN_STEP2:
			Scene.ClosePopup();
			break;
		case FacebookConnectState.LOGOUT_STEP1:
			LogOut();
			break;
		case FacebookConnectState.LOGOUT_STEP2:
			Scene.ClosePopup();
			break;
		}
	}

	void LogIn() {
		// With no network the popup shows an alert and closes instead of trying to log in.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Platform.SystemAlert("error", "check_network", "ok");
			Scene.ClosePopup(false);
			return;
		}

		if (!FB.IsLoggedIn){
			// The scene is locked only if it is not locked already. The Login callback unlocks it
			// before FacebookSync.LogIn runs, and RunSync locks it again.
			if(!Scene.IsBlocked) {
				Scene.LockWithMsg("Loading");
			}
			FB.Login("user_friends", delegate(FBResult result) {
				if(Scene.IsBlocked) {
					Scene.UnlockWithMsg();
				}
				// RunSync runs whatever the success flag is, and it checks FacebookSync.IsLogin
				// itself.
				FacebookSync.LogIn(delegate(bool success) {
					RunSync();
				});
			});
		} else {
			Scene.ClosePopup(false);
		}
	}

	void RunSync() {	
		if(FacebookSync.IsLogin()) {
			if(!Scene.IsBlocked) {
				Scene.LockWithMsg("Loading");
			}

			// Only the purchase-info callback closes the popup; the package and trial callbacks
			// only save.
			FacebookSync.SyncAllPackageLevelClearInfo(delegate(SYNC_MESSAGE sync, Data.Package package) {
				if(sync == SYNC_MESSAGE.SUCCESS_CHANGED) {
					// When a package's clear data changed, the total star count is set to 0 before
					// that package is saved.
					DataContainer<Data.Root>.Data.SetTotalStars(0);
					FacebookSync.SavePackageLevelClearInfo(package);
				}
				else if(sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED) {
					FacebookSync.SavePackageLevelClearInfo(package);
				}
			});
			FacebookSync.SyncAllTrialPackageClearInfo(delegate(bool sync) {
				if(sync) {
					FacebookSync.SaveAllTrialPackageClearInfo();
				}
			});
			FacebookSync.SyncPurchasedInfo(delegate(bool sync) {
				if(sync) {
					FacebookSync.SavePurchasedInfo();
				}
				Scene.ClosePopup(true);
			});
		} else {
			Scene.ClosePopup(false);
		}
	}

	void LogOut() {
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Platform.SystemAlert("error", "check_network", "ok");
			Scene.ClosePopup(false);
			return;
		}

		FB.Logout();
		FacebookSync.Logout();
		Scene.ClosePopup(true);
	}
}
