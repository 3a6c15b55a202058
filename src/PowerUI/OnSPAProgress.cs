namespace PowerUI{
	
	/// <summary>
	/// Called when a SPA instance progresses to the given frame.
	/// </summary>
	
	public delegate void OnSPAProgress(int frameID,SPAInstance instance);
	
}
