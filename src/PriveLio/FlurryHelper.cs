/*
 * Static pass-throughs to FlurryAgent for events and errors; FlurryLogSender sends events through
 * logEvent with no parameters.
 */
using System.Collections.Generic;

namespace PriveLio
{
	public class FlurryHelper
	{
		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool timed)
		{
			FlurryAgent.LogEvent(eventName, parameters, timed);
		}

		public static void logError(string errorId, string message)
		{
			FlurryAgent.LogError(errorId, message);
		}
	}
}
