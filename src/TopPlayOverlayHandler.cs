/*
 * Runs the in-game top bar for the puzzle and time attack scenes. OnEnterUIOveray uses the scene
 * name to pick the labels and to decide whether the progress bar shows. Refresh fills the counts
 * from a string-to-int dictionary, chosen by the current scene name, and Update counts the shown
 * cover percentage toward its target one step per frame. While entered, the bar also slides its
 * form away whenever a popup broadcasts REQUEST_BLUR.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using Holoville.HOTween;

public class TopPlayOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay {
	public Camera cam;

	public GameObject back;
	public GameObject store;
	public GameObject progressbar;
	public GameObject timeAttackIcon;

	public tk2dTextMesh level;
	public tk2dTextMesh moveOrFlowText;
	public tk2dTextMesh coverOrClearText;

	public TextMesh moveOrFlowCount;
	public TextMesh coverOrClearCount;

	public StarEffect[] stars;

	public Transform form;

	bool showingFillAlert;

	int fillTarget = 0;
	int fillCurrent = 0;

	#region Handler Base
	public void DoDataExchange() {

	}
	#endregion

	#region Overlay
	public void OnEnterUIOveray(object param) {
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);

		if(param.ToString() == "PuzzlePlayScene") {
			ChangedProgress(stars.Length);

			progressbar.SetActive(true);
			timeAttackIcon.SetActive(false);
			moveOrFlowText.text = "Move";
			moveOrFlowText.Commit();
			coverOrClearText.text = "Cover";
			coverOrClearText.Commit();
		} else if(param.ToString() == "TimeAttackPlayScene"){
			progressbar.SetActive(false);
			timeAttackIcon.SetActive(true);
			moveOrFlowText.text = "Flows";
			moveOrFlowText.Commit();
			coverOrClearText.text = "Clear";
			coverOrClearText.Commit();
		}
	}

	public void OnLeaveUIOveray() {
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
	}
		
	/// <summary>
	/// Shows every star again and sets the cover percentage straight to 0, skipping the per-frame
	/// count.
	/// </summary>
	void Reset() {
		ChangedProgress(stars.Length);
		fillTarget = fillCurrent = 0;
		coverOrClearCount.text = string.Format("{0}<size=25>%</size>", fillCurrent); 
	}

	void Refresh(System.Collections.Generic.Dictionary<string,int> dic) {	
		if(dic == null)
			return;

		if(Scene.CurrentSceneName() == "PuzzlePlayScene") {
			PuzzlePlayRefresh(dic);
		} else if(Scene.CurrentSceneName() == "TimeAttackPlayScene") {
			TimeAttackPlayRefresh(dic);
		}
	}

	void PuzzlePlayRefresh(System.Collections.Generic.Dictionary<string,int> dic) {	
		level.text = string.Format("{0}", dic["level"]);
		level.Commit();

		// Every key read here must be in the dictionary. The move count turns red once it exceeds
		// the flow length, so 12 moves against a length of 10 shows a red 12/10.
		if(dic["flowLength"] < dic["moveCount"]) {
			moveOrFlowCount.text = string.Format("<color=#ff0000ff>{0}</color>/{1}", dic["moveCount"], dic["flowLength"]);
		} else {
			moveOrFlowCount.text = string.Format("{0}/{1}", dic["moveCount"], dic["flowLength"]);
		}
		ChangeFillRate(dic["fillrate"]);
	}

	void Update() {
		if(progressbar.activeSelf) {
			// The shown value moves one percent per frame, and only while the progress bar is
			// visible. Going from 0 to 45 takes 45 frames, about 0.75 s at the 60 fps target that
			// Director sets.
			if(fillTarget != fillCurrent) {
				if(fillCurrent > fillTarget)
					fillCurrent--;
				else
					fillCurrent++;

				coverOrClearCount.text = string.Format("{0}<size=25>%</size>", fillCurrent);
			}					
		}
	}

	void ChangeFillRate(int fillRate) {
		fillTarget = fillRate;
	}

	void TimeAttackPlayRefresh(System.Collections.Generic.Dictionary<string,int> dic) {	
		moveOrFlowCount.text = string.Format("{0}/{1}", dic["flowCount"], dic["flowLength"]);
		coverOrClearCount.text = string.Format("{0}", dic["clearCount"]);
	}

	void ChangedProgress(int starCount) {
		for(int i = 0 ; i < stars.Length ; i++) {
			// The first starCount stars stay shown and the rest fall away. With three stars and a
			// starCount of 2, only the third star falls.
			if(i < starCount) {
				stars[i].Visible = true;
			}else {
				stars[i].Visible = false;
			}
		}
	}

	void ShowNotFilledMark(bool show) {
		showingFillAlert = show;

		// The normal text color depends on the theme: white for "Black" and dark blue otherwise.
		// The text is red while the alert shows.
		Color textColor = (BMThemeHelper.ThemeName == "Black") ? Color.white : new Color(2f / 255f, 30f / 255f, 51f / 255f, 255f);
		coverOrClearCount.color = show ? Color.red : textColor;

		StartCoroutine(BlinkCoverdText());
	}

	IEnumerator BlinkCoverdText() {
		// Toggles the text renderer every 0.3 s until showingFillAlert is cleared, then leaves the
		// text visible.
		while(showingFillAlert) {
			coverOrClearCount.renderer.enabled = !coverOrClearCount.renderer.enabled;
			yield return new WaitForSeconds(0.3f);
		}

		coverOrClearCount.renderer.enabled = true;
	}
	#endregion

	#region Event
	void OnClickStore() {
		Sound.Play("sfx3-btn-next");
		Scene.ShowPopup("StorePopup");
	}

	void OnClickBack() {
		// The time attack scene handler is told to stop its game before the scene is left.
		Scene.SendMessage<TimeAttackPlaySceneHandler>("StopGame");
		Sound.Play("sfx3-btn-next");
		Scene.Back();
	}

	void OnRequestBlur(bool enable) {
		// Any slide still running on the form is killed first, so only the latest direction plays.
		HOTween.Kill(form);

		if(enable) {
			// Slides the form 4 units up over 0.2 s with an overshooting ease; when the blur is
			// released, it slides back to the origin.
			TweenParms tp = new TweenParms().Prop("localPosition", new Vector3(0.0f, 4.0f, 0.0f), false).Ease(EaseType.EaseInBack, 1.0f);
			HOTween.To(form, 0.2f, tp);
		} else {
			TweenParms tp = new TweenParms().Prop("localPosition", new Vector3(0.0f, 0.0f, 0.0f), false).Ease(EaseType.EaseOutBack, 1.0f);
			HOTween.To(form, 0.2f, tp);
		}
	}
	#endregion
}
