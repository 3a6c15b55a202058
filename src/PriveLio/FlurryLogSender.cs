namespace PriveLio
{
	/// <summary>
	/// The game's log lines, sent as analytics events without parameters.
	/// </summary>
	public static class FlurryLogSender
	{
		public static void Log(string message)
		{
			LogRecord(message, false);
		}

		public static void LogRecord(string message, bool timed)
		{
			FlurryHelper.logEvent(message, null, timed);
		}
	}
}
