using UnityEngine;
using PowerUI;

namespace PowerUI{
	
	/// <summary>
	/// Called when an animation completes.
	/// </summary>
	
	public delegate void AnimationCompleted(UIAnimation animation);
}
