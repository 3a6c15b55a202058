using System;
using UnityEngine;
using System.Collections.Generic;
using Nitro;
using PowerUI;
using PowerUI.Css;


/// <summary>
/// 	Not just styles, but a combination of input elements (eg spreadsheet input value),
/// 	element size/offset (set during layout).
/// </summary>

namespace PowerUI.Css{
	
	public class ComputedStyle:Style
	{
		/// <summary>Colour overlay applied to this element.</summary>
		public Color ColorOverlay=Color.white;
		/// <summary>The default line height multiplier for this element's textual content.</summary>
		public float LineHeight=1.0F;
		/// <summary>The element depth (z index).</summary>
		public float ZIndex;
		/// <summary>The element depth (z index) in CSS. Priority declarations are added to the Z-index but this remains intact as "as it was in the CSS".</summary>
		public float FixedZIndex;
		/// <summary>Display type for this element.</summary>
		public DisplayType Display=DisplayType.Inline;
		/// <summary>Visibility for this element.</summary>
		public VisibilityType Visibility=VisibilityType.Visible;
		/// <summary>Top offset of the area generated, positioned relative to the parent element.</summary>
		public int OffsetTop;
		/// <summary>Left offset of the area generated, positioned relative to the parent element.</summary>
		public int OffsetLeft;
		/// <summary>The width of this elements drawable area in pixels (including padding).</summary>
		public int PixelWidth;
		/// <summary>The height of this elements drawable area in pixels (including padding).</summary>
		public int PixelHeight;
		/// <summary>The width of this element in pixels (not including padding).</summary>
		public int InnerWidth;
		/// <summary>The height of this element in pixels (not including padding).</summary>
		public int InnerHeight;
		/// <summary>True if this element has a fixed z index.</summary>
		public bool FixedDepth;
		/// <summary>True if this element has a fixed width.</summary>
		public bool FixedWidth;
		/// <summary>True if this element has a fixed height.</summary>
		public bool FixedHeight;
		/// <summary>This element's parents top offset.</summary>
		public int ParentOffsetTop;
		/// <summary>This element's parents left offset.</summary>
		public int ParentOffsetLeft;
		/// <summary>Contents width.</summary>
		public int ContentWidth;
		/// <summary>Contents height.</summary>
		public int ContentHeight;
		/// <summary>Top border offset.</summary>
		public int BorderTop;
		/// <summary>Left border offset.</summary>
		public int BorderLeft;
		/// <summary>3D transformation data for this element. Null if there is no transformation.</summary>
		public Transformation Transform;
		/// <summary>Width of the element including it's padding.</summary>
		public int PaddedWidth;
		/// <summary>Height of the element including it's padding.</summary>
		public int PaddedHeight;
		/// <summary>The amount this element has been scrolled on it's Y axis.</summary>
		public int ScrollTop;
		/// <summary>The amount this element has been scrolled on it's X axis.</summary>
		public int ScrollLeft;
		/// <summary>Extra space due to padding, margin and borders on the top.</summary>
		public int StyleOffsetTop;
		/// <summary>Extra space due to padding, margin and borders on the right.</summary>
		public int StyleOffsetLeft;
		/// <summary>Top margin.</summary>
		public int MarginTop;
		/// <summary>Left margin.</summary>
		public int MarginLeft;
		/// <summary>Right margin.</summary>
		public int MarginRight;
		/// <summary>Bottom margin.</summary>
		public int MarginBottom;
		/// <summary>Top padding.</summary>
		public int PaddingTop;
		/// <summary>Left padding.</summary>
		public int PaddingLeft;
		/// <summary>Right padding.</summary>
		public int PaddingRight;
		/// <summary>Bottom padding.</summary>
		public int PaddingBottom;
		/// <summary>Auto horizontal margin.</summary>
		public bool AutoMarginX;
		/// <summary>Auto vertical margin.</summary>
		public bool AutoMarginY;
		/// <summary>"Base" Baseline. The set of control points from which letters are measured above or below. Like where the red line is in Word.</summary>
		public int Baseline;
		/// <summary>Top offset.</summary>
		public int PositionTop;
		/// <summary>Left offset.</summary>
		public int PositionLeft;
		/// <summary>Right offset. Note that these aren't relative to the parent element! Well position:relative stuff is.</summary>
		public int PositionRight;
		/// <summary>Bottom offset.</summary>
		public int PositionBottom;
		/// <summary>Right offsetted. Avoids needing to check if PositionRight isn't 0.</summary>
		public bool RightPositioned;
		/// <summary>Bottom offsetted. Avoids needing to check if PositionBottom isn't 0.</summary>
		public bool BottomPositioned;
		/// <summary>Next element which is packed in the same block.</summary>
		public ComputedStyle NextPacked;
		/// <summary>Next element along on the line (whether inline or block).</summary>
		public ComputedStyle NextOnLine;
		/// <summary>Absolute/Relative/Fixed/...</summary>
		public PositionType Position;
		/// <summary>This elements white space mode.</summary>
		public WhiteSpaceType WhiteSpace;
		/// <summary>Vertical alignment.</summary>
		public VerticalAlignType VerticalAlign;
		/// <summary>Horizontal alignment. Note that this can only apply to block elements that have white space in their sides.</summary>
		public HorizontalAlignType HorizontalAlign=HorizontalAlignType.Auto;
		/// <summary>Used when an element starts but doesn't complete on the first line. Ends up being mostly left or "by word".</summary>
		public HorizontalAlignType HorizontalAlignLast=HorizontalAlignType.Auto;
		/// <summary>Maximum width.</summary>
		public int MaximumWidth=int.MaxValue;
		/// <summary>Maximum height.</summary>
		public int MaximumHeight=int.MaxValue;
		/// <summary>Minimum width.</summary>
		public int MinimumWidth=int.MinValue;
		/// <summary>Minimum height.</summary>
		public int MinimumHeight=int.MinValue;
		/// <summary>Overflow type for the X axis.</summary>
		public OverflowType OverflowX=OverflowType.Visible;
		/// <summary>Overflow type for the Y axis.</summary>
		public OverflowType OverflowY=OverflowType.Visible;
		/// <summary>Type of border to render.</summary>
		public BorderProperty Border;
		/// <summary>Background image data. Null if there is no rendered background image.</summary>
		public BackgroundImage BGImage;
		/// <summary>Background colour data. Null if there is no rendered background colour.</summary>
		public BackgroundColour BGColour;
		/// <summary>Rendering of this elements textual contents.</summary>
		public TextRenderingProperty Text;
		/// <summary>Direction of how this element draws to the page (ltr or rtl).</summary>
		public DirectionType DrawDirection=DirectionType.LTR;
		/// <summary>Height of this element including borders.</summary>
		public int FullHeight;
		/// <summary>Width of this element including borders.</summary>
		public int FullWidth;
		/// <summary>ID selector name.</summary>
		public string IDSelector;
		/// <summary>TAG selector name.</summary>
		public string TagSelector;
		/// <summary>Class selector name.</summary>
		public string ClassSelector;
		
		
		public ComputedStyle(Element element):base(element){
		}

		/// <summary>
		/// True if the given point exists within the boundaries of this element.
		/// Used on click events and suchlike. X/Y is relative to the parent.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public bool Contains(int x,int y){
			return x>=OffsetLeft && y>=OffsetTop && y<=OffsetTop+FullHeight && x<=OffsetLeft+FullWidth;
		}
		
		
		/// <summary>Gets the midpoint over X.</summary>
		public float GetMidpointX(){
			return OffsetLeft+PixelWidth/2f;
		}
		
		/// <summary>Gets the midpoint over Y.</summary>
		public float GetMidpointY(){
			return OffsetTop+PixelHeight/2f;
		}
		
		/// <summary>
		/// Called when the parent style has changed its size. Will update 
		/// all % properties on this element.
		/// </summary>
		public void ParentChanged(){
		
			Element parent=Element.parentNode;
			
			if(parent==null){
				return;
			}
			
			ComputedStyle parentStyle=parent.style.Computed;
			
			SetParentDimension(parentStyle.InnerWidth,true,parentStyle);
			SetParentDimension(parentStyle.InnerHeight,false,parentStyle);

			// Update inherited properties:
			foreach(KeyValuePair<string,Value> Kvp in parentStyle.Properties){
				ChangeParentProperty(Kvp.Key,Kvp.Value);
			}
		}
		
		/// <summary>Size of spaces at the end of lines. Used to ensure walked lines clean up for rendering.</summary>
		public int EndSpaceSize{
			get{
				if(Text==null){
					return 0;
				}
				
				// .EndSpaceSize only exists on TextRendering:
				return Text.EndSpaceSize;
			}
		}
		
		/// <summary>True if this element has a rendered background.</summary>
		public bool HasBackground{
			get{
				return (BGImage!=null || BGColour!=null);
			}
		}
		
		/// <summary>True if there is any positional offset.</summary>
		public bool IsOffset(){
			return (PositionLeft!=0 || PositionTop!=0 || PositionRight!=0 || PositionBottom!=0);
		}
		
		/// <summary>Gets the visible percentage so overflow:scroll scrollbars know what bar size they need.</summary>
		public float VisiblePercentageX(){
			return (float)InnerWidth/(float)ContentWidth;
		}
		
		/// <summary>Gets the visible percentage so overflow:scroll scrollbars know what bar size they need.</summary>
		public float VisiblePercentageY(){
			return (float)InnerHeight/(float)ContentHeight;
		}
		
		/// <summary>Sets up this elements style for :hover. Returns true if hover styles were found/set.</summary>
		public bool Hover(){
			return SetModifier("hover");
		}
		
		/// <summary>Unhovers this elements style.</summary>
		public void Unhover(){
			UnsetModifier("hover");
		}
		
		/// <summary>Sets up this element's style to use the given modifier.</summary>
		/// <param name="modifier">The modifier, eg "hover".</param>
		/// <returns>True if any changes were made.</returns>
		public bool SetModifier(string modifier){
			
			// All possible selectors have "tag"+"class"+"ID" possibilities:
			
			bool changed=false;
			
			// ID:
			if(SetModifier(SelectorType.ID,IDSelector,modifier)){
				changed=true;
			}
			
			// TAG:
			if(SetModifier(SelectorType.Tag,TagSelector,modifier)){
				changed=true;
			}
			
			// Class:
			if(SetModifier(SelectorType.Class,ClassSelector,modifier)){
				changed=true;
			}
			
			return changed;
		}
		
		/// <summary>Removes a modifier.</summary>
		/// <param name="modifier">The modifier to remove.</param>
		public void UnsetModifier(string modifier){
			UnsetModifier(SelectorType.ID,IDSelector,modifier);
			UnsetModifier(SelectorType.Tag,TagSelector,modifier);
			UnsetModifier(SelectorType.Class,ClassSelector,modifier);
		}
		
		/// <summary>Determines if there is currently any use of the given modifier.</summary>
		/// <param name="modifier">The thing to check for, e.g. "hover".</param>
		/// <returns>True if the modifier is in use.</returns>
		public bool HasModifier(string modifier){
			if(TagSelector!=null && TagSelector.Contains(":"+modifier)){ return true; }
			if(ClassSelector!=null && ClassSelector.Contains(":"+modifier)){ return true; }
			if(IDSelector!=null && IDSelector.Contains(":"+modifier)){ return true; }
			return false;
		}
		
		/// <summary>Attempts to set the modifier for a given selector. Returns false if there was no new style to apply.</summary>
		/// <param name="type">The selector type</param>
		/// <param name="selector">The selector, eg "#myid" or ".whatever"</param>
		/// <param name="modifier">The modifier, e.g. "hover".</param>
		/// <returns>True if any changes have been made</returns>
		private bool SetModifier(SelectorType type,string selector,string modifier){
			
			if(selector==null){
				return false;
			}
			
			// Check the document for available ".class:hover" types:
			SelectorStyle sStyle=Element.Document.getStyleBySelector(selector+":"+modifier);
			
			if(sStyle==null){
				return false;
			}
			
			// Use the hover selector:
			SetSelector(type,selector+":"+modifier);
			
			return true;
		}
		
		/// <summary>Attempts to unset the modifier for a given selector. Returns false if there was nothing to unset.</summary>
		/// <param name="type">The selector type</param>
		/// <param name="selector">The selector, eg "#myid" or ".whatever"</param>
		/// <param name="modifier">The modifier, e.g. "hover".</param>
		private void UnsetModifier(SelectorType type,string selector,string modifier){
			
			if(selector==null || !selector.Contains(":"+modifier)){
				return;
			}
			
			selector=selector.Substring(0,selector.LastIndexOf(":"));
			SetSelector(type,selector);
		}
		
		/// <summary>Refresh the given selector type.</summary>
		/// <param name="type">The type of selector to refresh.</param>
		public void RefreshSelector(SelectorType type){
			
			string selector=null;
			
			// Grab the current value and null it:
			if(type==SelectorType.Tag){
				selector=TagSelector;
				TagSelector=null;
			}else if(type==SelectorType.Class){
				selector=ClassSelector;
				ClassSelector=null;
			}else if(type==SelectorType.ID){
				selector=IDSelector;
				IDSelector=null;
			}
			
			// No selector so we're done here:
			if(selector==null){
				return;
			}
			
			// Set it again. This will trigger an actual style update:
			SetSelector(type,selector);
			
		}
		
		/// <summary>Removes properties of the given style on this element.</summary>
		/// <param name="style">The old style object. If this is null, the function exits immediately.</param>
		/// <param name="type">The selector type of the style.</param>
		public void RemoveStyle(Style style,SelectorType type){
			
			if(style==null){
				return;
			}
			
			// Update all properties and give it null:
			// Note that we do not edit the private selector style's properties yet. That's done UpdateIDs/TAG/Class and we don't want to destroy values!
			if(type==SelectorType.ID){
				foreach(KeyValuePair<string,Value> kvp in style.Properties){
					ChangeIDProperty(kvp.Key,null);
				}
			}else if(type==SelectorType.Tag){
				foreach(KeyValuePair<string,Value> kvp in style.Properties){
					ChangeTagProperty(kvp.Key,null);
				}
			}else{
				foreach(KeyValuePair<string,Value> kvp in style.Properties){
					ChangeClassProperty(kvp.Key,null);
				}
			}
		}
		
		/// <summary>Adds properties of the given style on this element.</summary>
		/// <param name="style">The new style object. If this is null, the function exits immediately.</param>
		/// <param name="type">The selector type of the style.</param>
		public void AddStyle(Style style,SelectorType type){
			
			if(style==null){
				return;
			}
			
			// Update all properties:
			// Note that we do not edit the private selector style's properties yet. That's done UpdateIDs/TAG/Class and we don't want to destroy values!
			if(type==SelectorType.ID){
				foreach(KeyValuePair<string,Value> kvp in style.Properties){
					ChangeIDProperty(kvp.Key,kvp.Value);
				}
			}else if(type==SelectorType.Tag){
				foreach(KeyValuePair<string,Value> kvp in style.Properties){
					ChangeTagProperty(kvp.Key,kvp.Value);
				}
			}else{
				foreach(KeyValuePair<string,Value> kvp in style.Properties){
					ChangeClassProperty(kvp.Key,kvp.Value);
				}
			}
		}
		
		/// <summary>Sets the given selector to the given value.</summary>
		/// <param name="type">The selector type.</param>
		/// <param name="value">The selector.</param>
		public void SetSelector(SelectorType type,string value){
			
			if(value==string.Empty){
				value=null;
			}
			
			bool splitNew=false;
			bool splitOld=false;
			string selector=null;
			
			// Update the string reference on this style:
			if(type==SelectorType.ID){
				if(value==IDSelector){
					return;
				}
				
				// Get the old style:
				selector=IDSelector;
				IDSelector=value;
				
			}else if(type==SelectorType.Tag){
				
				if(value==TagSelector){
					return;
				}
				
				// Get the old style:
				selector=TagSelector;
				TagSelector=value;
				
			}else{
				
				if(value==ClassSelector){
					return;
				}
				
				// Get the old style:
				selector=ClassSelector;
				ClassSelector=value;
				
				// If the value contains any spaces then it's multiple classes:
				splitNew=(value!=null && value.Contains(" "));
				splitOld=(selector!=null && selector.Contains(" "));
				
			}
			
			// Remove styles from the old selector:
			if(selector!=null){
				
				// Is it a bunch of classes?
				if(splitOld){
					
					string[] parts=selector.Split(new char[]{' '});
					
					for(int i=0;i<parts.Length;i++){
						
						string currentPart=parts[i];
						
						if(currentPart==string.Empty){
							continue;
						}
						
						if(i!=0){
							currentPart="."+currentPart;
						}
						
						SelectorStyle style=Element.Document.getStyleBySelector(currentPart);
						RemoveStyle(style,type);
					}
					
				}else{
					
					// Get the old style:
					SelectorStyle style=Element.Document.getStyleBySelector(selector);
					RemoveStyle(style,type);
				}
			}
			
			// Add in the new selector properties:
			if(splitNew){
				
				string[] parts=value.Split(new char[]{' '});
						
				for(int i=0;i<parts.Length;i++){
					
					string currentPart=parts[i];
						
					if(currentPart==string.Empty){
						continue;
					}
					
					if(i!=0){
						currentPart="."+currentPart;
					}
					
					SelectorStyle style=Element.Document.getStyleBySelector(currentPart);
					AddStyle(style,type);
				}
				
			}else{
			
				// Set the new selector:
				SelectorStyle style=Element.Document.getStyleBySelector(value);
				AddStyle(style,type);
			}
		}
		
		/// <summary>Changes a property on this style. Only ever called due to a parent changing.</summary>
		/// <param name="property">Property name to change.</param>
		/// <param name="newValue">New value.</param>
		public void ChangeParentProperty(string property,Value newValue){
			
			if(Element.Handler.IsIsolated && property!="width" && property!="height"){
				// Don't update this property (as it would have changed anyway).
				return;
			}
			
			Value local=this[property];
			
			if(local==null){
				return;
			}
			
			// Check the availability of inherit. This will inherit either from the ID or Class. Tag is superceded.
			if(local.Type==ValueType.Inherit){
				
				// Do the inherit.
				// Note that the value passed in here might well be null (e.g. inherit ut where UT isn't there anymore). That's fine.
				// The style below is still like 'inherit', but it's every property.
				
				local.InheritFrom(newValue);
				ChangeProperty(property,local);
				
			}
		}
		
		/// <summary>Triggered when a tag property has changed.</summary>
		/// <param name="property">Property name to change.</param>
		/// <param name="newValue">New value.</param>
		public void ChangeTagProperty(string property,Value newValue){
			
			// Get class value:
			Value classProp=GetClassStyle(property);
			
			if(classProp!=null){
			
				// Class was found.
				
				// Only tag style is available (not in class) - set it.
				if(newValue==null || !newValue.Important || classProp.Important){
					// Either doesn't exist ((null==null, class takes presedence) or doesn't have priority! We're done here.
					return;
				}
			}
			
			// Either there wasn't a class, or it's using !important. In either case, tell it about the new value:
			ChangeClassProperty(property,newValue);
		}
		
		/// <summary>Triggered when a class property has changed.</summary>
		/// <param name="property">Property name to change.</param>
		/// <param name="newValue">New value.</param>
		public void ChangeClassProperty(string property,Value newValue){
			
			Value idProp=GetIDStyle(property);
			
			if(idProp!=null){
			
				// ID was found.
				
				// Only class style is available (not in ID) - set it.
				if(newValue==null || !newValue.Important || idProp.Important){
					// Either doesn't exist ((null==null), ID takes presedence) or doesn't have priority! We're done here.
					return;
				}
			}
			
			// Either there wasn't an ID, or it's using !important. In either case, tell it about the new value:
			ChangeIDProperty(property,newValue);
		}
		
		/// <summary>Gets a class property value.</summary>
		/// <param name="property">Property name to get.</param>
		/// <returns>The value found.</returns>
		public Value GetClassStyle(string property){
			
			if(!string.IsNullOrEmpty(ClassSelector)){
				
				SelectorStyle classStyle=Element.Document.getStyleBySelector(ClassSelector);
				
				if(classStyle!=null){
					return classStyle[property];
				}
			}
			
			return null;
		}
		
		
		/// <summary>Gets an ID property value.</summary>
		/// <param name="property">Property name to get.</param>
		/// <returns>The value found.</returns>
		public Value GetIDStyle(string property){
			
			if(!string.IsNullOrEmpty(IDSelector)){
				
				SelectorStyle idStyle=Element.Document.getStyleBySelector(IDSelector);
				
				if(idStyle!=null){
					return idStyle[property];
				}
			}
			
			return null;
		}
		
		/// <summary>Gets the local property value.</summary>
		/// <param name="property">Property name to get.</param>
		/// <returns>The value found.</returns>
		public Value GetLocalStyle(string property){
			return Element.style[property];
		}
		
		/// <summary>Triggered when an id property has changed.</summary>
		/// <param name="property">Property name to change.</param>
		/// <param name="newValue">New value.</param>
		public void ChangeIDProperty(string property,Value newValue){
			
			Value localProp=Element.style[property];
			
			if(localProp!=null){
				// The element has its own value. If the new value is !important, set it, otherwise use the element value.
				
				if(newValue==null || !newValue.Important || localProp.Important){
					return;
				}
			}
			
			// Tell the style it's changed:
			ChangeProperty(property,newValue);
		}
		
		/// <summary>Changes a style property on this style only.</summary>
		public void ChangeProperty(string property,Value newValue){
			
			Value oldValue=this[property];
			
			if(newValue==null && oldValue==null){
				return;
			}
			
			if(newValue!=oldValue){
				if(newValue!=null && !newValue.IsAbsolute()){
					// Relative, so we "bake the px" - set a fixed value using a clone:
					newValue=newValue.Copy();
					newValue.MakeAbsolute(property,Element);
				}
				
				if(newValue!=null && oldValue!=null && newValue.Equals(oldValue)){
					// Both values are the same. No space saving (or indeed getting) needed. We're done here!
					return;
				}
				
				this[property]=newValue;
			}
			
			// Update CssProperty object if there is one:
			CssProperty cp=CssProperties.Get(property);
			
			if(cp!=null){
				cp.Apply(this,newValue);
			}
			
			// Update inherited properties.
			
			List<Element> children=Element.childNodes;
			
			if(children!=null){
				for(int i=0;i<children.Count;i++){
					children[i].Style.Computed.ChangeParentProperty(property,newValue);
				}
			}
		}
		
		/// <summary>Enforces this element to render in the right place.</summary>
		public void EnforceNoInline(){
			
			if(Border==null && BGColour==null && BGImage==null){
				return;
			}
			
			if(Display==DisplayType.Inline){
				Display=DisplayType.InlineBlock;
			}
			
		}
		
		/// <summary>Sets the transform matrix up.</summary>
		/// <param name="newValue">New transform matrix.</param>
		public bool SetupTransform(Value newValue){
			
			if(Transform==null){
				
				if(newValue==null){
					// Do nothing.
					return false;
				}
				
				Transform=new Transformation();
			}
			
			return true;
		}
		
		private bool NeedsScrollbar(OverflowType type){
			
			if(type==OverflowType.Auto || type==OverflowType.Scroll){
				return true;
			}
			
			return false;
		}
		
		private InputTag MakeScrollbar(bool horizontal){
			
			string type=horizontal?"h":"v";
			
			// Add the element:
			Element scrollbar=new Element("<input type='"+type+"scroll'>",Element);
			
			return (InputTag)scrollbar.Handler;
		}
		
		/// <summary>Sets up scrollbars if needed. Will request a layout.</summary>
		public void ResetScrollbars(){
			
			// Get current state:
			bool hasH=(Element.HorizontalScrollbar!=null);
			bool hasV=(Element.VerticalScrollbar!=null);
			
			// Do we need them?
			bool needsH=NeedsScrollbar(OverflowX);
			bool needsV=NeedsScrollbar(OverflowY);
			
			if(hasH==needsH && hasV==needsV){
				// Completely unchanged. Exit!
				return;
			}
			
			// Horizontal:
			if(!needsH){
				Element.HScrollbar=false;
				Element.HorizontalScrollbar=null;
			}else{
				Element.HorizontalScrollbar=MakeScrollbar(true);
				Element.HScrollbar=true;
			}
			
			// Vertical:
			if(!needsV){
				Element.VScrollbar=false;
				Element.VerticalScrollbar=null;
			}else{
				Element.VerticalScrollbar=MakeScrollbar(false);
				Element.VScrollbar=true;
			}
			
			// Request layout for both these changes:
			RequestLayout();
		}
		
		/// <summary>Calculates element widths when padding is changed.</summary>
		public void SetPixelWidth(bool tellHandler){
			
			switch(Display){
				
				case DisplayType.Block:
					
					if(!FixedWidth){
						// Wind the size back for block:
						Element parent=Element.parentNode;
						
						if(parent==null){
							InnerWidth=0;
						}else{
							InnerWidth=parent.Style.Computed.InnerWidth;
						}
						
						// Some of that parent InnerWidth is given up by padding, and styles such as borders:
						InnerWidth+=-PaddingLeft-PaddingRight;
						
						if(Border!=null){
							InnerWidth-=(Border.WidthLeft+Border.WidthRight);
						}
					}
					
				break;
				
			}
			
			// Max/Min width:
			if(InnerWidth > MaximumWidth){
				InnerWidth = MaximumWidth;
			}
			
			if(InnerWidth < MinimumWidth){
				InnerWidth = MinimumWidth;
			}
			
			// First add on padding so that backgrounds can be big by default:
			PaddedWidth=InnerWidth + PaddingRight;
			
			PixelWidth=PaddedWidth+StyleOffsetLeft+MarginRight+MarginLeft;
			
			// Add on padding on the left:
			PaddedWidth+=PaddingLeft;
			
			// Note that pixel widths don't contain borders. Though the renderer should allow for a bit "around" for borders incase.
			if(Border!=null){
				PixelWidth+=Border.WidthRight;
			}
			
			// The full dimension literally reflects how large it's drawing in the browser:
			FullWidth=PaddedWidth;

			if(Border!=null){
				FullWidth+=Border.WidthLeft+Border.WidthRight;
			}
			
			if(tellHandler){
			
				// Update it on the element:
				Element.Handler.WidthChanged();
				
			}
			
		}
		
		/// <summary>Calculates element heights when padding is changed.</summary>
		public void SetPixelHeight(bool tellHandler){
			
			if(InnerHeight > MaximumHeight){
				InnerHeight = MaximumHeight;
			}
			
			if(InnerHeight < MinimumHeight){
				InnerHeight = MinimumHeight;
			}
			
			// First add on padding so that backgrounds can be big by default:
			PaddedHeight=InnerHeight + PaddingBottom;
			PixelHeight=PaddedHeight+StyleOffsetTop+MarginBottom+MarginTop;
			
			// Add on padding on the top:
			PaddedHeight+=PaddingTop;
			
			if(Border!=null){
				PixelHeight+=Border.WidthBottom;
			}
			
			// The full dimension literally reflects how large it's drawing in the browser:
			FullHeight=PaddedHeight;

			if(Border!=null){
				FullHeight+=Border.WidthTop+Border.WidthBottom;
			}
			
			if(tellHandler){
			
				// Update it on the element:
				Element.Handler.HeightChanged();
			
			}
		}
		
		/// <summary>Called when the size of this element changes.</summary>
		public void SetSize(){
			
			if(Border!=null){
				BorderTop=Border.WidthTop;
				BorderLeft=Border.WidthLeft;
			}else{
				BorderTop=BorderLeft=0;
			}
			
			StyleOffsetTop=PaddingTop+BorderTop;
			StyleOffsetLeft=PaddingLeft+BorderLeft;
			
			// Set width and height:
			SetPixelWidth(true);
			SetPixelHeight(true);
			
			// Scroll offsets:
			StyleOffsetTop-=ScrollTop;
			StyleOffsetLeft-=ScrollLeft;
			
		}
		
		/// <summary>Called when this elements transformation needs to be reapplied.</summary>
		public void RequestTransform(){
			Element.Document.Renderer.RequestPaint(Element.Style);
		}
		
		/// <summary>Called when this elements dimensions for areas to fill need to be recalculated.</summary>
		public void RequestLayout(){
			Element.Document.Renderer.RequestLayout();
		}
		
		/// <summary>Call this whenever parent style width or height changes AND this style is specified in % of the parent.</summary>
		public void SetParentDimension(int dimension,bool isWidth,ComputedStyle parent){
			
			// If this style has % properties, they need to be converted to px using this.
			// For example, % background positioning is determined by the dimension int here.
			
			// Remove padding so % properties use the available art only:
			if(isWidth){
				dimension-=PaddingLeft+PaddingRight;
			}else{
				dimension-=PaddingTop+PaddingBottom;
			}
			
			// Grab this styles properties:
			foreach(KeyValuePair<string,Value> kvp in Properties){
				Value value=kvp.Value;
				
				if(value==null){
					continue;
				}
				
				string propertyName=kvp.Key;
				
				if(value.Type==ValueType.Inherit){
					// Ignore inherit properties. [They're handled in ChangeParentProperty].
					continue;
				}else if(value.IsAbsolute()){
					// No need to edit at this level (it's on a different object).
					continue;
				}else if(value.Type==ValueType.Percentage){
					// Attach this value to this style, and get the absolute value.
					
					if(Value.IsXProperty(propertyName)){
						if(!isWidth){
							// X properties don't affect this dimension:
							continue;
						}
					}else if(isWidth){
						// Y properties don't affect this dimension
						continue;
					}
					
					value.BakePX(dimension);
					
					// Update this style:
					ChangeProperty(propertyName,value);
				
				}else if(value.InnerValues!=null){
					
					
					// Only check relevent inner values:
					int start=isWidth?0:1;
					
					for(int i=start;i<value.InnerValues.Length;i+=2){
					
						// Get the value:
						Value innerVal=value.InnerValues[i];
						
						if(innerVal.Type==ValueType.Percentage){
							// Attach to this style, and get the absolute value.
							innerVal.BakePX(dimension);
						}
					
					}
					
					ChangeProperty(kvp.Key,value);
					
				}
			}
			
			// If it's width that was changed, contract/expand the pixel width:
			if(isWidth){
				
				if(!FixedWidth){
				
					if(Display==DisplayType.Block){
						SetPixelWidth(true);
						
						// Update children after we've edited this:
						Element.SetWidthForKids(this);
					}else{
						// It's going to pass on its parent width as it's own - it has no direct maximum horizontal space:
						Element.SetWidthForKids(parent);
					}
					
				}
				
			}else if(!FixedHeight){
				// Pass this elements parent on as it still has no direct max vertical space:
				Element.SetHeightForKids(parent);
			}
			
		}
		
		/// <summary>Renders this style.</summary>
		public void Repaint(){
			
			if(Display==DisplayType.None || Visibility==VisibilityType.Hidden){
				// Clear blocks:
				ClearBlocks();
				return;
			}
			
			// Paint in z order:
			
			if(BGColour!=null){
				BGColour.Paint();
			}
			
			if(Border!=null){
				Border.Paint();
			}
			
			if(BGImage!=null){
				BGImage.Paint();
			}
			
			if(Text!=null){
				Text.Paint();
			}
			
			if(Transform!=null && Transform.Changed){
				ApplyTransform();
			}
			
		}
		
		protected void ApplyTransform(){
			
			if(Transform!=null){
				Transform.RecalculateMatrix(this);
			}
			
			// Apply to whatever property renderers (that can/do) exist:
			if(BGColour!=null){
				BGColour.ApplyTransform();
			}
			
			if(Border!=null){
				Border.ApplyTransform();
			}
			
			if(BGImage!=null){
				BGImage.ApplyTransform();
			}
			
			if(Text!=null){
				Text.ApplyTransform();
			}
			
			// Propagate it through kids:
			List<Element> children=Element.childNodes;
			
			if(children!=null){
				for(int i=0;i<children.Count;i++){
					children[i].Style.Computed.ApplyTransform();
				}
			}
			
		}
		
		/// <summary>Clears blocks once this element has been removed from the DOM.</summary>
		public void ClearBlocks(){
			
			if(BGColour!=null){
				BGColour.ClearBlocks();
			}
			
			if(Border!=null){
				Border.ClearBlocks();
			}
			
			if(BGImage!=null){
				BGImage.ClearBlocks();
			}
			
			if(Text!=null){
				Text.ClearBlocks();
			}
			
		}
		
		/// <summary>Populates vertices, UVs and indices arrays.</summary>
		public void Render(){
			
			if(Display==DisplayType.None || Visibility==VisibilityType.Hidden){
				return;
			}
			
			// Forward an onLayout event to the element.
			// This is a slightly odd location, but its also the right one as the contents are now in the right place.
			Element.Handler.OnLayout();
			
			// Get the current transform:
			Transformation current=Element.Document.Renderer.Transformations.Last;
			
			if(BGColour!=null){
				BGColour.Render();
				
				// Transform it:
				BGColour.Transform(current);
			}
			
			if(Border!=null){
				Border.Render();
				
				// Transform it:
				Border.Transform(current);
			}
			
			if(BGImage!=null){
				BGImage.Render();
				
				// Transform it:
				BGImage.Transform(current);
			}
			
			if(Text!=null){
				Text.Render();
				
				// Transform it:
				Text.Transform(current);
			}
			
		}
		
	}
	
}
