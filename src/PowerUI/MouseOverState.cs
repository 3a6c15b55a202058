/*
 * Pointer hover state with explicit values: over, out, or over but already consumed.
 */
namespace PowerUI{
	
	public enum MouseOverState{
		Over=0,
		Out=1,
		OverConsumed=2
	}
	
}
