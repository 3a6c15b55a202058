using UnityEngine;
using System.Collections;

/// <summary>
/// Web pages shown over the scene through PowerUI (notice, cross-promotion banner and interstitial,
/// Q&amp;A, coupon, leaderboard), their URLs from the app's settings. The current scene is told
/// PowerUIComplete(type) once a request has ended and UIClose(type) when the shown page closes.
/// </summary>
public static class PoweruiManager
{
	public static string noticeURL, noticeAndroidURL, bannerURL, bannerAndroidURL, interstitialURL, interstitialAndroidURL;
	public static string qnaURL, couponURL, leaderboardURL, leaderboardAndroidURL;

	public static bool isDisplayed;
	static string displayedType;

	/// <summary>
	/// Loads the page and shows it; an empty URL loads nothing, and an open page stays unless forced.
	/// </summary>
	public static void OpenURL(string url, string type, bool force)
	{
		if (string.IsNullOrEmpty(url) || (isDisplayed && !force))
			return;
		TaskManager.StartCoroutine(Load(url, type));
	}

	static IEnumerator Load(string url, string type)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null && www.text != string.Empty)
		{
			PowerUI.UI.Html = www.text;
			isDisplayed = true;
			displayedType = type;
		}
		else
		{
			Debug.Log("PoweruiManager " + type + " : " + www.error);
		}
		Report("PowerUIComplete", type);
	}

	public static void UiClose()
	{
		if (!isDisplayed)
			return;
		isDisplayed = false;
		PowerUI.UI.Html = string.Empty;
		Report("UIClose", displayedType);
	}

	static void Report(string message, string type)
	{
		GameObject scene = Scene.CurrentScene();
		if (scene != null)
			scene.SendMessage(message, type, SendMessageOptions.DontRequireReceiver);
	}
}
