namespace PowerUI{
	
	/// <summary>
	/// An event handler for when the width/height of an element changes.
	/// </summary>
	
	public delegate void OnSizeChange();
	
}
