/*
 * Shows a message box centered in front of a camera. Show parents the box to the camera, fades in
 * the backing plane, starts the circle and sizes the children from the camera's visible extents.
 * Hide fades the plane out and then deactivates the object.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PriveLio.Diagnostics;

public class MessageBlock : MonoBehaviour {

	// ----- Field, GameObject reference -----
	public GameObject circle;
	public GameObject message;
	public GameObject plane;

	public string Text {
		get {
			return message.GetComponent<TextMesh>().text;
		}
		set {
			message.GetComponent<TextMesh>().text = value;
		}
	}

	public float fadeTarget = 0.5f;

	public void Show(Camera cam) {
		// set parent camera
		transform.parent = cam.transform;

		// show the message box
		plane.FadeIn(0.3f, fadeTarget);
		circle.Round(28);

		// position at center
		transform.localPosition = new Vector3(0, 0, 1);

		// update scale with camera
		UpdateScale(cam);

		// update anchor
		tk2dCamera tkCamera	= cam.GetComponent<tk2dCamera>();
		if (tkCamera != null) {
			tk2dCameraSettings settings = (tkCamera.InheritConfig == null) ? tkCamera.CameraSettings : tkCamera.InheritConfig.CameraSettings;
			if (settings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
				// With a bottom-left origin, local space starts at the corner, so the centre is
				// half the native extents; 1024x768 gives (512, 384, 1).
				transform.localPosition = new Vector3(tkCamera.NativeScreenExtents.width * 0.5f, tkCamera.NativeScreenExtents.height * 0.5f, 1);
			}
		}
	}

	public void Hide() {
		plane.FadeOut(0.3f, false, () => {
			// Deactivation waits for the fade callback so the plane finishes fading before the
			// object disappears.
			gameObject.SetActive(false);
		});
	}

	public void SetPlaneColor(Color color) {
		plane.renderer.material.color = color;
	}

	private void UpdateScale(Camera cam) {
		Debugger.Assert(cam != null);

		Vector3 scale = GetCameraScale(cam);
		// Scaling by width alone keeps the circle round on non-square screens.
		circle.transform.localScale = Vector3.one * scale.x;
		message.transform.localScale = Vector3.one * (scale.x * 0.022500057f);
		message.transform.localPosition = new Vector3(0, -scale.x * 0.15f, 1); // bottom from center

		plane.transform.localScale = scale;
	}

	// private utility
	private Vector3 GetCameraScale(Camera cam) {
		tk2dCamera tkCamera = cam.GetComponent<tk2dCamera>();
		if (tkCamera != null) {
			return new Vector3(tkCamera.ScreenExtents.width, tkCamera.ScreenExtents.height, 1);
		}
		// orthographicSize is half the view height, so size 5 at 16:9 gives about 17.8 by 10.
		float defaultScale = cam.orthographicSize * 2;
		return new Vector3(defaultScale * cam.aspect, defaultScale, 1);
	}
}
