// Stands in for PowerUI's Nitro script engine: only the types the PowerUI files name.
using System.Reflection;

namespace Nitro{
	
	/// <summary>The assembly scanned for CSS property types (this program's own).</summary>
	public static class Assemblies{
		public static Assembly Current{
			get{ return typeof(Assemblies).Assembly; }
		}
	}
	
	/// <summary>IL output of a compiled script; nothing is compiled here.</summary>
	public class NitroIL{}
	
	/// <summary>Security domain of scripts; no scripts run here.</summary>
	public class NitroDomainManager{}
	
}
