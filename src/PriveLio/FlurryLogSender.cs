namespace PriveLio
{
	public static class FlurryLogSender
	{
		public static void Log(string message)
		{
		}

		public static void LogRecord(string message, bool timed)
		{
		}
	}
}
