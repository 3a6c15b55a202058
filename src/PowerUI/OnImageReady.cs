namespace PowerUI{
	/// <summary>
	/// Fired when an image package is complete.
	/// </summary>
	
	public delegate void OnImageReady(ImagePackage package);
}
