/*
 * Writes a message to the Unity log, prefixed with BMPlatform.appID and ":MK: ".
 */
using UnityEngine;

public static class Monkey {
	public static void Log(object message) {
		// A null message throws on ToString before anything is logged.
		Debug.Log(PriveLio.Context.BMPlatform.appID+":MK: "+message.ToString());
	}	
}
