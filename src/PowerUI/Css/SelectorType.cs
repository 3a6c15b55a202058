namespace PowerUI.Css{

	/// <summary>
	/// The type of a CSS selector.
	/// </summary>
	
	public enum SelectorType{
		
		/// <summary>
		/// An ID value, e.g. #someID, will match <div id="someID">
		/// </summary>
		ID,
		
		/// <summary>
		/// A tag value, e.g. div, will match <div>
		/// </summary>
		Tag,
		
		/// <summary>
		/// A class value, e.g. .someClass, will match <div class="someClass">
		/// </summary>
		Class
	}
	
}
