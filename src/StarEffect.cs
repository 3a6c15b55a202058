/*
 * Shows one star badge and animates its loss. Setting Visible to true snaps the star and
 * background back to their stored positions and full color. Setting it to false plays a falling
 * fade, after which the object hides itself. A single HOTween Sequence is kept so that showing the
 * star again can kill a fall that is still running.
 */
using UnityEngine;
using PriveLio;
using Holoville.HOTween;

public class StarEffect : MonoBehaviour {
	public GameObject star;
	public GameObject backround;

	private Vector3 backroundInitPos;
	private Vector3 starInitPos;

	private tk2dSprite bgSprite;
	private tk2dSprite starSprite;

	private Sequence seq;

	public bool Visible {
		get { 
			return this.gameObject.activeSelf;
		}
		set { 
			if(value == true) {
				if(seq != null && !seq.isComplete)
					seq.Kill();

				ResetPosition();
				this.gameObject.SetActive(true);
			}
			else {
				if(this.gameObject.activeSelf) {
					// A hide request during a running fall is ignored, because that sequence
					// already ends by deactivating the object.
					if(seq == null || seq.isComplete) {
						Dismiss();
					}
				}
			}
		}
	}

	void Awake() {
		backroundInitPos = backround.transform.localPosition;
		starInitPos = star.transform.localPosition;

		bgSprite = backround.GetComponent<tk2dSprite>();
		starSprite = star.GetComponent<tk2dSprite>();
	}

	void ResetPosition() {
		backround.transform.localPosition = backroundInitPos;
		star.transform.localPosition = starInitPos;
		bgSprite.color = Color.white;
		starSprite.color = Color.white;
	}

	void Dismiss() {
		Sound.Play("fall-star");

		if(seq != null && !seq.isComplete)
			seq.Kill();
		
		ResetPosition();
		// The object stays active while the fall plays, since only the OnComplete callback hides
		// it.
		gameObject.SetActive(true);

		seq = new Sequence(new SequenceParms().OnComplete(delegate() {
			ResetPosition();	
			this.gameObject.SetActive(false);
		}));

		Vector3 bakTargetPosition = backroundInitPos + Vector3.down * 2.0f;
		Vector3 starTargetPosition = starInitPos + Vector3.down * 2.0f;

		//star move
		TweenParms tp = new TweenParms().Prop("localPosition", starTargetPosition).Ease(EaseType.EaseInQuad);
		seq.Append(HOTween.To(star.transform, 0.5f, tp));

		tp = new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInQuad);
		seq.Insert(0.0f, HOTween.To(starSprite, 0.5f, tp));

		//background move
		tp = new TweenParms().Prop("localPosition", bakTargetPosition).Ease(EaseType.EaseInQuad);
		// The background starts 0.2 s after the star, so with 0.5 s tweens the whole fall lasts
		// 0.7 s, and both parts end 2 units below where they started.
		seq.Insert(0.2f, HOTween.To(backround.transform, 0.5f, tp));

		tp = new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInQuad);
		seq.Insert(0.2f, HOTween.To(bgSprite, 0.5f, tp));

		seq.Play();
	}
}
