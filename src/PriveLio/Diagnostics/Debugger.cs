/*
 * Logs failed assertions as errors, and registers a log handler either threaded or on the main
 * thread by a flag.
 */
using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		/// <summary>
		/// Logs an error when the condition fails.
		/// </summary>
		public static void Assert(bool condition, string message = null)
		{
			if (!condition)
				Debug.LogError("Assertion failed" + (message == null ? string.Empty : ": " + message));
		}

		/// <summary>
		/// This nested class is named Application, so UnityEngine.Application must be written out
		/// in full inside it.
		/// </summary>
		public static class Application
		{
			public static void RegisterLogCallback(UnityEngine.Application.LogCallback handler, bool threaded)
			{
				if (threaded)
					UnityEngine.Application.RegisterLogCallbackThreaded(handler);
				else
					UnityEngine.Application.RegisterLogCallback(handler);
			}
		}
	}
}
