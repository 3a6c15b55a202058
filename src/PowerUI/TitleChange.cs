using UnityEngine;
using PowerUI;

namespace PowerUI{
	/// <summary>
	/// Fired when a Document title changes.
	/// </summary>
	
	public delegate void TitleChange(Document document);
}
