/*
 * Adds two tk2dCamera extensions that give the resolution and screen extents after the current
 * override's FitWidth or FitHeight auto scale. Both first orient the native resolution to the
 * screen. They then scale the other axis by the ratio of native to target size on the fitted axis;
 * other modes skip that scaling.
 */
using UnityEngine;

public static class tk2dCameraExt  {
	#region public static voids
	public static Vector2 GetOverrideResolution( this tk2dCamera cam ){
		Vector2 resolution=  Vector2.zero;

		// Swaps only for a portrait screen with a landscape native resolution; on a landscape
		// screen the native resolution is kept as is.
		if( Screen.orientation == ScreenOrientation.Portrait && cam.NativeResolution.x > cam.NativeResolution.y ){
			resolution = new Vector2(cam.NativeResolution.y, cam.NativeResolution.x );
		}else{
			resolution = cam.NativeResolution;
		}
		
		// Example with native 640x1136 and target 640x960: FitWidth gives ratio 1, so y becomes
		// 960. FitHeight gives ratio 1136/960≈1.18, so x becomes about 757. Other modes return the
		// oriented native resolution.
		switch( cam.CurrentResolutionOverride.autoScaleMode )
		{
			case tk2dCameraResolutionOverride.AutoScaleMode.FitWidth:
				float ratio = resolution.x / cam.TargetResolution.x;
				resolution.y = cam.TargetResolution.y * ratio;
				break;
			case tk2dCameraResolutionOverride.AutoScaleMode.FitHeight:
				ratio = resolution.y / cam.TargetResolution.y;
				resolution.x = cam.TargetResolution.x * ratio;
				break;
		}
		

		return resolution;

	}
	#endregion 

	#region static properties
	#endregion

	public static Vector2 GetOverrideExtents( this tk2dCamera cam ){
		// When the editor forces a resolution, the camera's own ScreenExtents are returned without
		// any scaling.
		if(cam.forceResolutionInEditor){
			return new Vector2(cam.ScreenExtents.width, cam.ScreenExtents.height );
		}

		Vector2 extents = Vector2.zero;
		Vector2 nativeResolution = Vector2.zero;

		nativeResolution = cam.NativeResolution;
		// Unlike GetOverrideResolution, this swaps in both orientations, so the long side always
		// follows the screen orientation.
		if( Screen.orientation == ScreenOrientation.Portrait ){
			if( cam.NativeResolution.x > cam.NativeResolution.y){
				nativeResolution = new Vector2(cam.NativeResolution.y, cam.NativeResolution.x);}
		}else{
			if( cam.NativeResolution.y > cam.NativeResolution.x){
				nativeResolution = new Vector2(cam.NativeResolution.y, cam.NativeResolution.x);}
		}

		

		// Modes other than FitWidth and FitHeight leave the extents at zero.
		switch( cam.CurrentResolutionOverride.autoScaleMode )
		{
			case tk2dCameraResolutionOverride.AutoScaleMode.FitWidth:
				float ratio = (nativeResolution.x) / cam.TargetResolution.x;
				extents.x = cam.NativeScreenExtents.width;
				extents.y = cam.NativeScreenExtents.height * ratio ;
				break;
			case tk2dCameraResolutionOverride.AutoScaleMode.FitHeight:
				ratio = (nativeResolution.y) / cam.TargetResolution.y;
				extents.x = cam.NativeScreenExtents.width * ratio ;
				extents.y = cam.NativeScreenExtents.height;
				break;
		}


		return extents;
	}

}
