// Stands in for PowerUI's document, element and renderer: plain objects that keep their state; no layout or drawing.
using System;
using System.Collections.Generic;
using UnityEngine;
using PowerUI.Css;

namespace PowerUI{
	
	public class Document{
		
		/// <summary>Sheet every other sheet of any document starts from; null for none.</summary>
		public static StyleSheet DefaultStyleSheet;
		
		static Document(){
			Engine.onReset+=delegate(){ DefaultStyleSheet=null; };
		}
		
		public StyleSheet Style;
		public Renderman Renderer=new Renderman();
		public Element html;
		
		public Document(){
			CssProperties.Setup();
			Style=new StyleSheet(this);
			html=new Element("<html>",null){Document=this};
		}
		
		/// <summary>The style of a selector such as "a:hover", from this document's sheet or the default one.</summary>
		public SelectorStyle getStyleBySelector(string selector){
			if(selector==null){
				return null;
			}
			SelectorStyle style=Style.GetStyleBySelector(selector);
			if(style==null && DefaultStyleSheet!=null){
				style=DefaultStyleSheet.GetStyleBySelector(selector);
			}
			return style;
		}
		
	}
	
	public class Element{
		
		public Document Document;
		public Element parentNode;
		public List<Element> childNodes;
		public string Tag;
		public ElementStyle Style;
		public ElementHandler Handler;
		public InputTag HorizontalScrollbar;
		public InputTag VerticalScrollbar;
		public bool HScrollbar;
		public bool VScrollbar;
		
		/// <summary>An element from its opening tag, e.g. "&lt;input type='vscroll'&gt;", added to parent.</summary>
		public Element(string html,Element parent){
			Tag=html.TrimStart('<').Split(' ','>','/')[0].ToLower();
			Handler=(Tag=="input")?new InputTag(Attribute(html,"type")):new ElementHandler();
			Handler.Element=this;
			Style=new ElementStyle(this);
			if(parent!=null){
				parentNode=parent;
				Document=parent.Document;
				if(parent.childNodes==null){
					parent.childNodes=new List<Element>();
				}
				parent.childNodes.Add(this);
			}
		}
		
		public ElementStyle style{
			get{ return Style; }
		}
		
		private static string Attribute(string html,string name){
			int at=html.IndexOf(name+"=");
			return at<0 ? null : html.Substring(at+name.Length+1).Split(' ','>')[0].Trim('\'','"');
		}
		
		public void SetWidthForKids(ComputedStyle style){}
		
		public void SetHeightForKids(ComputedStyle style){}
		
	}
	
	/// <summary>What an element's tag does; plain elements do nothing on size changes.</summary>
	public class ElementHandler{
		public Element Element;
		public bool IsIsolated;
		public virtual void WidthChanged(){}
		public virtual void HeightChanged(){}
		public virtual void OnLayout(){}
	}
	
	public class InputTag:ElementHandler{
		public InputType Type;
		
		public InputTag(string type){
			if(type!=null){
				Enum.TryParse<InputType>(type,true,out Type);
			}
		}
	}
	
	public class Renderman{
		public BoxRegion ClippingBoundary=new BoxRegion(0,0,Screen.width,Screen.height);
		public TransformationStack Transformations=new TransformationStack();
		public bool LayoutRequested;
		public ElementStyle LastPaintRequest;
		
		public void RequestLayout(){
			LayoutRequested=true;
		}
		
		public void RequestPaint(ElementStyle style){
			LastPaintRequest=style;
		}
		
		public bool IsInvisible(int x,int y,int width,int height){
			return width<=0 || height<=0;
		}
	}
	
	public class TransformationStack{
		public Transformation Last;
	}
	
	public class BoxRegion{
		public int X,Y,Width,Height;
		
		public BoxRegion(int x,int y,int width,int height){
			X=x;Y=y;Width=width;Height=height;
		}
	}
	
	/// <summary>A block of the UI mesh; keeps what it was given.</summary>
	public class MeshBlock{
		public Color Colour;
		public BoxRegion Region;
		public float Depth;
		public bool Painted;
		
		public void SetColour(Color colour){ Colour=colour; }
		public void SetSolidColourUV(){}
		public void Paint(){ Painted=true; }
		
		public void SetClipped(BoxRegion clip,BoxRegion region,Renderman renderer,float depth){
			Region=region;
			Depth=depth;
		}
	}
	
	public class UIAnimation{}
	public class UIEvent{}
	public class ImagePackage{}
	public class SPAInstance{}
	public class TextPackage{}
	
}
