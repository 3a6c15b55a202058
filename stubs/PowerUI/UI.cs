// Stands in for PowerUI's UI entry point: the main document's HTML, kept as given (nothing is laid out or drawn).
namespace PowerUI{
	
	public static class UI{
		
		public static string Html=string.Empty;
		
		static UI(){
			UnityEngine.Engine.onReset+=delegate(){ Html=string.Empty; };
		}
		
	}
	
}
