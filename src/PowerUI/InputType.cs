using UnityEngine;

namespace PowerUI{
	/// <summary>
	/// Used by some <inputs>.
	/// </summary>
	public enum InputType{
		
		/// <summary>
		/// A text entry box.
		/// </summary>
		Text = 0,
		
		/// <summary>
		/// A radio check input box.
		/// </summary>
		Radio = 1,
		
		/// <summary>
		/// A checkbox input box.
		/// </summary>
		Checkbox = 2,
		
		/// <summary>
		/// A vertically scrolled input box.
		/// </summary>
		VScroll = 3,

		/// <summary>
		/// A horizontally scrolled input box.
		/// </summary>
		HScroll = 4,
		
		/// <summary>
		/// A submit/ reset button.
		/// </summary>
		Submit = 5,

		/// <summary>
		/// A button.
		/// </summary>
		Button = 6,
		
		/// <summary>
		/// A hidden value.
		/// </summary>
		Hidden = 7
		
	}
}
