using PowerUI;

namespace PowerUI{
	/// <summary>
	/// The modes of interactivity of a document.
	/// These affect how mouse over, out and click events are detected.
	/// </summary>

	public enum InputMode{

		/// <summary>
		/// Mouse interactivity is detected using raycasting.
		/// </summary>

		Physics = 0,


		/// <summary>
		/// Mouse interactivity is detected in screen space.
		/// </summary>

		Screen = 1,


		/// <summary>
		/// Disable mouse interactivity.
		/// </summary>

		None = 2
		
	}
	
}
