namespace PowerUI{
		
	/// <summary>
	/// Fired when a Timer event is complete.
	/// </summary>
	
	public delegate void OnUITimer();
	
}
