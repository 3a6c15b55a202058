// Stand-in for 2D Toolkit's camera (tk2dCamera and its settings): extents follow the Camera it sits on.
using UnityEngine;

[System.Serializable]
public class tk2dCameraSettings
{
	public enum OrthographicOrigin { BottomLeft, Center }
	public OrthographicOrigin orthographicOrigin = OrthographicOrigin.Center;
	public float orthographicPixelsPerMeter = 100;
}

[System.Serializable]
public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode { FitWidth, FitHeight }
	public AutoScaleMode autoScaleMode = AutoScaleMode.FitWidth;
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 640, nativeResolutionHeight = 1136;
	public bool forceResolutionInEditor;
	[SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	[SerializeField] tk2dCameraResolutionOverride resolutionOverride = new tk2dCameraResolutionOverride();

	public tk2dCamera InheritConfig { get; set; }
	public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }
	/// <summary>
	/// Always the single stored override here, while tk2d chooses among its overrides by the
	/// current screen resolution.
	/// </summary>
	public tk2dCameraResolutionOverride CurrentResolutionOverride { get { return resolutionOverride; } }
	public Vector2 NativeResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }
	/// <summary>
	/// Ignores forceResolutionInEditor, which tk2d uses to put the native resolution in place of
	/// the screen's in the editor.
	/// </summary>
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

	// The native resolution in world units, origin as the settings say.
	public Rect NativeScreenExtents
	{
		get { return Extents(nativeResolutionWidth / cameraSettings.orthographicPixelsPerMeter, nativeResolutionHeight / cameraSettings.orthographicPixelsPerMeter); }
	}

	// What the camera shows now, in world units.
	public Rect ScreenExtents
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			if (cam == null) return NativeScreenExtents;
			float h = cam.orthographicSize * 2;
			return Extents(h * cam.aspect, h);
		}
	}

	Rect Extents(float w, float h)
	{
		return cameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.Center ? new Rect(-w / 2, -h / 2, w, h) : new Rect(0, 0, w, h);
	}
}
