namespace PowerUI{
	
	/// <summary>
	/// Called when an event has occurred in a particular <input>.
	/// </summary>
	
	public delegate bool InputEvent(UIEvent e);
}
