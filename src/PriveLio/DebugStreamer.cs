namespace PriveLio
{
	/// <summary>
	/// The last log line, for an on-screen console.
	/// </summary>
	public static class DebugStreamer
	{
		public static string message = string.Empty;
	}
}

namespace PriveLio.Extentions
{
}

namespace PriveLio.UI
{
}
