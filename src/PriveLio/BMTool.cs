using UnityEngine;

namespace PriveLio
{
	public static class BMTool
	{
		/// <summary>
		/// Screen pixels to world units of an orthographic camera.
		/// </summary>
		public static float ConvertPixelToWorldLength(Camera cam, float pixel)
		{
			return pixel * cam.orthographicSize * 2.0f / Screen.height;
		}

		/// <summary>
		/// Tablets have a squarer screen than phones.
		/// </summary>
		public static bool IsTablet()
		{
			return Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height) > 0.7f;
		}
	}
}
