using UnityEngine;
using System;

namespace PowerUI{
	/// <summary>
	/// When certain browser events occur, you can receive them here.
	/// </summary>
	public delegate void EventHandler(UIEvent uiEvent);
	
}
