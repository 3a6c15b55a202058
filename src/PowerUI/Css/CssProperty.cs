using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Nitro;
using PowerUI;


namespace PowerUI.Css{

	public static class CssProperties{
		
		/// <summary>Registered css property objects.</summary>
		public static Dictionary<string,CssProperty> Properties;
		/// <summary>Registered css property objects for text properties.</summary>
		public static Dictionary<string,CssProperty> TextProperties;

		/// <summary>Sets up CSS styling properties.</summary>
		public static void Setup(){
			
			// Setup runs only once. Later calls return here because Properties is already built,
			// so types loaded afterwards are never registered.
			if(Properties!=null){
				return;
			}
			
			Properties=new Dictionary<string,CssProperty>();
			TextProperties=new Dictionary<string,CssProperty>();
			
			// Get all types:
			Type[] types=Nitro.Assemblies.Current.GetTypes();
			
			// Create the CssProperty type object:
			Type baseType=typeof(CssProperty);
			
			// Types are walked from the end. When two types claim the same name, Add overwrites,
			// so the type earlier in the array wins.
			for(int i=types.Length-1;i>=0;i--){

				Type type=types[i];
				
				// Skip generic types:
				if(type.IsGenericType){
					continue;
				}
				
				// Does type inherit from CssProperty?
				if(Wrench.TypeData.IsSubclassOf(type,baseType)){
					
					Add((CssProperty)Activator.CreateInstance(type));
					
				}
				
			}
			
		}
		
		/// <summary>Gets the default property.</summary>
		public static CssProperty Default(){
			return new CssProperty();
		}
		
		/// <summary>Adds the given css property.</summary>
		/// <param name="property">The property to add.</param>
		public static bool Add(CssProperty property){
			
			string[] applicable=property.GetProperties();
			
			// If applicable is null or empty (i.e. has no names), return false.
			// This will allow for "abstract" properties, such as "border" which rely on other properties being registered.
			// Useful for shorthand characters where its not an actual property which you're registering!
			if(applicable==null || applicable.Length==0){
				return false;
			}
			
			for(int i=0;i<applicable.Length;i++){
				
				// Names are stored lower-cased, but Get does an exact lookup, so callers must pass
				// lower-case names.
				string name=applicable[i].ToLower();
				
				Properties[name]=property;
				
				// Also add to text:
				if(property.IsTextual){
					// Textual properties go into both dictionaries, so TextProperties is always a
					// subset of Properties.
					TextProperties[name]=property;
				}
				
			}

			return true;
			
		}
		
		
		/// <summary>Gets the CssProperty object or falls back to the one for the default property.</summary>
		public static CssProperty Get(string property,string defaultProperty){
			CssProperty result=Get(property);
			
			if(result==null){
				result=Get(defaultProperty);
			}
			
			return result;
		}
		
		/// <summary>Gets the CssProperty object or null.</summary>
		public static CssProperty Get(string property){
			CssProperty result=null;
			// Setup must have run first; Properties is null until then and this lookup would
			// throw.
			Properties.TryGetValue(property,out result);
			return result;
		}
		

	}
	
	/// <summary>
	/// CssProperty objects handle property changes on a particular style object.
	/// Consider them like the old "setter" accessors.
	/// Usually used to give its managing ComputedStyle object/element a new view or similar.
	/// </summary>

	public class CssProperty{
		
		/// <summary>True if this property applies to text.</summary>
		public bool IsTextual;
		
		public virtual string[] GetProperties(){
			return null;
		}
		
		public virtual void Apply(ComputedStyle style,Value value){
		}
		
		/// <summary>Gets the background image instance.</summary>
		public BackgroundImage GetBackground(ComputedStyle style){
			
			BackgroundImage renderer=style.BGImage;
			
			if(renderer==null){
				// Creating the renderer turns an inline element into inline-block through
				// EnforceNoInline.
				style.BGImage=renderer=new BackgroundImage(style.Element);
				style.EnforceNoInline();
			}
			
			renderer.Changed=true;
			return renderer;
		}
		
		/// <summary>Gets the border instance.</summary>
		public BorderProperty GetBorder(ComputedStyle style){
			
			BorderProperty renderer=style.Border;
			
			if(renderer==null){
				style.Border=renderer=new BorderProperty(style.Element);
				style.EnforceNoInline();
			}
			
			renderer.Changed=true;
			return renderer;
		}
		
		/// <summary>Gets the textual renderer instance. Null if there is none.</summary>
		public TextRenderingProperty GetText(ComputedStyle style){
			
			TextRenderingProperty renderer=style.Text;
			
			// Unlike the image and border getters, this never creates a renderer, so callers must
			// handle null.
			if(renderer!=null){
				renderer.Changed=true;
			}
			
			return renderer;
		}
		
	}
	
}
