using UnityEngine;

namespace PowerUI{
	/// <summary>
	/// Called when a text package is completed.
	/// </summary>
	
	public delegate void OnTextReady(TextPackage package);

}
