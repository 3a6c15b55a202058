using UnityEngine;

namespace UnityHttp{
	/// <summary>
	/// Called when an event happens on an http request.
	/// </summary>
	
	public delegate void OnHttpEvent(HttpRequest request);
	
}
