// Stands in for PowerUI's CSS objects: styles, values and selector styles (real), property renderers (state only).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace PowerUI.Css{
	
	/// <summary>A set of CSS property values by lower-case name.</summary>
	public class Style{
		
		public Element Element;
		public Dictionary<string,Value> Properties=new Dictionary<string,Value>();
		
		public Style(Element element){
			Element=element;
		}
		
		/// <summary>The value of a property, null when unset; setting null removes it.</summary>
		public Value this[string property]{
			get{
				Value value;
				Properties.TryGetValue(property,out value);
				return value;
			}
			set{
				if(value==null){
					Properties.Remove(property);
				}else{
					Properties[property]=value;
				}
			}
		}
		
	}
	
	/// <summary>An element's own style and its computed one.</summary>
	public class ElementStyle:Style{
		
		public ComputedStyle Computed;
		
		public ElementStyle(Element element):base(element){
			Computed=new ComputedStyle(element);
		}
		
	}
	
	/// <summary>The style a selector such as "a" or "a:hover" gives, held by its sheet.</summary>
	public class SelectorStyle:Style{
		
		public StyleSheet Sheet;
		public string Selector;
		public string Modifier;
		
		public SelectorStyle(StyleSheet sheet,string selector,string modifier):base(null){
			Sheet=sheet;
			Selector=selector;
			Modifier=modifier;
		}
		
		/// <summary>Sets a property from its CSS text, e.g. ("color","#fff").</summary>
		public void SetDirect(string property,string value){
			property=property.Trim().ToLower();
			if(property.Length!=0){
				this[property]=Value.Load(value);
			}
		}
		
		/// <summary>Copies this style's values into another; without overwrite, values it already holds stay.</summary>
		public void CopyTo(Style style,bool overwrite){
			foreach(KeyValuePair<string,Value> kvp in Properties){
				if(overwrite || style[kvp.Key]==null){
					style[kvp.Key]=kvp.Value.Copy();
				}
			}
		}
		
		/// <summary>Gives this style's values to its modified styles (a to a:hover) that do not set them.</summary>
		public void BakeToModifiers(){
			List<SelectorStyle> modifiers=Sheet.GetModifiers(string.IsNullOrEmpty(Modifier)?Selector:Selector+":"+Modifier);
			if(modifiers!=null){
				foreach(SelectorStyle modified in modifiers){
					CopyTo(modified,false);
				}
			}
		}
		
	}
	
	/// <summary>One comma-separated part of a rule's selector, with its own style in the sheet.</summary>
	public class Selector{
		
		public SelectorStyle Style;
		
		public Selector(StyleSheet sheet,string selector,string modifier){
			Style=sheet.StartSelector(selector,modifier);
		}
		
	}
	
	/// <summary>A CSS value: Text holds it as written (quotes and !important removed), Single its number.</summary>
	public class Value{
		
		public ValueType Type=ValueType.Text;
		public string Text;
		public float Single;
		public int PX;
		public bool Important;
		public Value[] InnerValues;
		
		public static Value Load(string text){
			Value value=new Value();
			text=text.Trim();
			if(text.EndsWith("!important")){
				value.Important=true;
				text=text.Substring(0,text.Length-10).TrimEnd();
			}
			value.Text=text;
			string[] parts=text.Split((char[])null,StringSplitOptions.RemoveEmptyEntries);
			if(text.Length>1 && (text[0]=='"' || text[0]=='\'') && text[text.Length-1]==text[0]){
				value.Text=text.Substring(1,text.Length-2);
			}else if(parts.Length>1 && text.IndexOfAny(new char[]{'"','\'','(',','})<0){
				value.InnerValues=Array.ConvertAll(parts,Load);
				value.Type=parts.Length==2?ValueType.Point:ValueType.Rectangle;
			}else if(text=="inherit"){
				value.Type=ValueType.Inherit;
			}else if(text.StartsWith("#")){
				value.Type=ValueType.Color;
			}else{
				string[] units={"px","%","em","deg",""};
				ValueType[] types={ValueType.Pixels,ValueType.Percentage,ValueType.Em,ValueType.Degrees,ValueType.Single};
				for(int i=0;i<units.Length;i++){
					if(text.EndsWith(units[i])){
						if(float.TryParse(text.Substring(0,text.Length-units[i].Length),NumberStyles.Float,CultureInfo.InvariantCulture,out value.Single)){
							value.Type=types[i];
							value.PX=(int)value.Single;
						}
						break;
					}
				}
			}
			return value;
		}
		
		/// <summary>True for properties measured along x (their percentages are of the parent's width).</summary>
		public static bool IsXProperty(string property){
			return property.Contains("left") || property.Contains("right") || property.Contains("width");
		}
		
		public bool IsAbsolute(){
			if(InnerValues!=null){
				return Array.TrueForAll(InnerValues,v=>v.IsAbsolute());
			}
			return Type!=ValueType.Percentage && Type!=ValueType.Em;
		}
		
		/// <summary>Turns percentages (of the parent's inner size) and ems (of 16px) into pixels.</summary>
		public void MakeAbsolute(string property,Element element){
			if(InnerValues!=null){
				for(int i=0;i<InnerValues.Length;i++){
					InnerValues[i].MakeAbsolute(i%2==0?"width":"height",element);
				}
				return;
			}
			if(Type==ValueType.Percentage){
				Element parent=element==null?null:element.parentNode;
				ComputedStyle box=parent==null?null:parent.Style.Computed;
				BakePX(box==null?0:(IsXProperty(property)?box.InnerWidth:box.InnerHeight));
			}else if(Type==ValueType.Em){
				PX=(int)(Single*16);
			}else{
				return;
			}
			Type=ValueType.Pixels;
		}
		
		/// <summary>Pixels of a percentage of the given dimension.</summary>
		public void BakePX(int dimension){
			PX=(int)(Single*dimension/100f);
		}
		
		/// <summary>Takes the resolved parts of the parent's value; the type stays Inherit.</summary>
		public void InheritFrom(Value parent){
			Text=parent==null?null:parent.Text;
			Single=parent==null?0:parent.Single;
			PX=parent==null?0:parent.PX;
			InnerValues=parent==null?null:parent.InnerValues;
		}
		
		public Value Copy(){
			Value copy=(Value)MemberwiseClone();
			if(InnerValues!=null){
				copy.InnerValues=Array.ConvertAll(InnerValues,v=>v.Copy());
			}
			return copy;
		}
		
		public override bool Equals(object other){
			Value value=other as Value;
			return value!=null && value.Type==Type && value.Text==Text && value.PX==PX && value.Important==Important;
		}
		
		public override int GetHashCode(){
			return (Text ?? string.Empty).GetHashCode()^PX;
		}
		
		public override string ToString(){
			return Text;
		}
		
	}
	
	/// <summary>A part of an element's look (colour, border, image, text); keeps its block, draws nothing.</summary>
	public class DisplayableProperty{
		
		public Element Element;
		public bool Changed;
		public MeshBlock FirstBlock;
		
		public DisplayableProperty(Element element){
			Element=element;
		}
		
		public virtual void SetOverlayColour(Color colour){}
		
		public virtual void Paint(){}
		
		protected virtual void Layout(){}
		
		public void RequestPaint(){
			Element.Document.Renderer.RequestPaint(Element.Style);
		}
		
		protected void Add(){
			if(FirstBlock==null){
				FirstBlock=new MeshBlock();
			}
		}
		
		public void Render(){
			ClearBlocks();
			Layout();
		}
		
		public void ClearBlocks(){
			FirstBlock=null;
		}
		
		public void ApplyTransform(){}
		
		public void Transform(Transformation transform){}
		
	}
	
	public class BorderProperty:DisplayableProperty{
		public int WidthTop,WidthLeft,WidthRight,WidthBottom;
		public BorderProperty(Element element):base(element){}
	}
	
	public class BackgroundImage:DisplayableProperty{
		public BackgroundImage(Element element):base(element){}
	}
	
	public class TextRenderingProperty:DisplayableProperty{
		public int EndSpaceSize;
		public TextRenderingProperty(Element element):base(element){}
	}
	
	public class Transformation{
		public bool Changed;
		
		public void RecalculateMatrix(ComputedStyle style){
			Changed=false;
		}
	}
	
}
