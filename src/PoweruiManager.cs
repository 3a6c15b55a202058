public static class PoweruiManager
{
	public static string noticeURL = string.Empty;
	public static string qnaURL = string.Empty;
	public static string couponURL = string.Empty;

	public static bool isDisplayed;

	public static void OpenURL(string url, string type, bool force)
	{
	}

	public static void UiClose()
	{
		isDisplayed = false;
	}
}
