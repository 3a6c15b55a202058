using System;
using System.Collections.Generic;

using UnityEngine;
using Wrench;

namespace PowerUI.Css{
	/// <summary>
	/// A single .css file.
	/// </summary>
	
	public class StyleSheet{
		
		/// <summary>The document this stylesheet is working on.</summary>
		public Document Document;
		/// <summary>Unmodified selectors can't possibly target 2 objects at once so are faster.</summary>
		public Dictionary<string,SelectorStyle> Selectors=new Dictionary<string,SelectorStyle>();
		/// <summary>All the selectors which are modified. Format is TargetSelector=>[SelectorStyles].</summary>
		public Dictionary<string,List<SelectorStyle>> ModifiedSelectors;
		
		
		public StyleSheet(Document document){
			Document=document;
		}
		
		public StyleSheet(Document document,string text):this(document){
			ParseCss(text);
		}
		
		/// <summary>Gets the SelectorStyle for the given selector (Unmodified only).</summary>
		public SelectorStyle GetStyleBySelector(string selector){
			SelectorStyle ss;
			// TryGetValue leaves null when the key is missing, so unknown selectors return null.
			Selectors.TryGetValue(selector,out ss);
			return ss;
		}
		
		
		/// <summary>Adds a pseudo selector.</summary>
		public void AddModified(string selector,SelectorStyle style){
			
			// Created on first use; until then GetModifiers returns null.
			if(ModifiedSelectors==null){
				ModifiedSelectors=new Dictionary<string,List<SelectorStyle>>();
			}
			
			List<SelectorStyle> styles=GetModifiers(selector);
			
			if(styles==null){
				styles=new List<SelectorStyle>();
				ModifiedSelectors[selector]=styles;
			}
			
			styles.Add(style);
		}
		
		/// <summary>Gets a modifier selector list e.g. a:hover</summary>
		public List<SelectorStyle> GetModifiers(string selector){
			if(ModifiedSelectors==null){
				return null;
			}
			List<SelectorStyle> styles=null;
			ModifiedSelectors.TryGetValue(selector,out styles);
			return styles;
		}
		
		/// <summary>
		/// Attempts to read a block "/**/" comment.
		/// This method returns true if it parsed any comment and moves on the position of the lexer.
		/// Must be called when the current character is a / without any lexer.Reads performed.
		/// </summary>
		
		private bool TryReadBlockComment(MLLexer lexer,char currentCharacter){
			// Peek(1) looks one past the current '/', so a lone '/' stays for the caller.
			if(currentCharacter=='/' && lexer.Peek(1)=='*'){
				// read '/*'
				lexer.Read();//"/"
				lexer.Read();//"*"
				
				// Wait for the closing block tag:
				currentCharacter = lexer.Peek();
				
				// An unclosed comment consumes the rest of the text, and it still counts as a
				// comment read.
				while(currentCharacter!=StringReader.NULL){
					
					// Closing block comment char?
					if(currentCharacter=='*' && lexer.Peek(1)=='/'){
						// ok!
						lexer.Read();//"*"
						lexer.Read();//"/"
						break;
					}
					
					// read the next character:
					lexer.Read();
					
					// peek the new one like we did at the start:
					currentCharacter = lexer.Peek();
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>Starts a selector style or gets an existing one.</summary>
		public SelectorStyle StartSelector(string selector,string modifier){
			string modSelector = selector;
			
			bool modified=false;
			
			if(!string.IsNullOrEmpty(modifier)){
				modifier=modifier.ToLower();
				modSelector+=(":"+modifier);
				modified=true;
			}
			
			SelectorStyle style = null;
			
			// An existing style is returned as-is, so the inheritance steps below run only once
			// per key.
			if(!Selectors.TryGetValue(modSelector,out style)){
				// The key includes the lowercased modifier, so "a" with "Hover" is stored as
				// "a:hover", and a later rule for the same selector reuses and extends this style.
				Selectors[modSelector]=style=new SelectorStyle(this,selector,modifier);
				
				if(modified){
					AddModified(selector,style);
					
					SelectorStyle baseStyle=GetStyleBySelector(selector);
					
					
					if(baseStyle!=null){
						// A modified style starts from what its unmodified base holds at this
						// moment, so base properties written later in the sheet are not copied
						// here.
						baseStyle.CopyTo(style,true);
					}
				}
				
				// This isn't the default stylesheet, yet it exists:
				if(Document.DefaultStyleSheet!=null && Document.DefaultStyleSheet!=this){
					
					// Got em':
					SelectorStyle defaultStyle=Document.DefaultStyleSheet.GetStyleBySelector(modSelector);
					
					if(defaultStyle!=null){
						// Copy the old attributes over. We know they aren't apart of the modified ones;
						// they would already exist here (if they exist at all)
						defaultStyle.CopyTo(style,false);
						
					}
				}
				
				// The default sheet's universal rule goes only to plain selectors; html and *
				// itself are left out.
				if(!modified && Document.DefaultStyleSheet!=null && selector!="html" && selector!="*"){
					
					// Get the star style - this only gets applied if this isn't modified.
					SelectorStyle starStyle=Document.DefaultStyleSheet.GetStyleBySelector("*");
					
					if(starStyle!=null){
						starStyle.CopyTo(style,false);
						
					}
				}
				
			}
			
			return style;
		}

		
		/// <summary>
		/// Parses css text up to the end of the text or the first opening tag.
		/// </summary>
		public void ParseCss(string css){
		
			// Create a new lexer to parse the file:
			MLLexer lexer=new MLLexer(css);
			
			// Peek the current character
			char currentCharacter = lexer.Peek();
			
			// While not an opening tag:
			while(currentCharacter!='<' && currentCharacter!=StringReader.NULL){
				
				if(TryReadBlockComment(lexer,currentCharacter)){
					// Peek the new one:
					currentCharacter = lexer.Peek();
					continue;		
				}
				
				// Reset the selector & modifier buffer:
				string selector=string.Empty;
				string modifier=string.Empty;
				bool isModifier=false;
				
				List<Selector> extraSelectors=null;
				
				// While not the opening style bracker:
				while(currentCharacter!='{' && currentCharacter!='<' && currentCharacter!=StringReader.NULL){
					// Read the character:
					lexer.Read();
					
					// Spaces are dropped rather than splitting the selector, so the stored
					// selector text holds no whitespace.
					if(currentCharacter==' '){
						// Spaces are skipped.
					}else if(currentCharacter==','){
						// More things to select with the same style:
						
						if(selector!=string.Empty){
							
							if(extraSelectors==null){
								extraSelectors=new List<Selector>(1);
							}
							
							// Each comma-separated group gets its own selector; only the text
							// after the last comma goes through StartSelector as the main style.
							extraSelectors.Add(new Selector(this,selector,modifier));
							
							// Reset the selector/modifier:
							selector=string.Empty;
							modifier=string.Empty;
							isModifier=false;
						}
						
					}else if(currentCharacter==':'){
						// The next thing is a modifier:
						if(isModifier){
							// Append it to the first modifier segment, e.g. a:hover:visited
							selector+=(":"+modifier.ToLower());
							modifier=string.Empty;
						}
						isModifier=true;
					}else if(isModifier){
						modifier+=currentCharacter;
					}else{
						selector+=currentCharacter;
					}
					
					// Peek the new one:
					currentCharacter = lexer.Peek();
				}
				
				// Should be a style bracket or hitting the end of the css.
				// Read the character:
				if(currentCharacter=='{'){
					lexer.Read();
				}else{
					// Text that ends or reaches '<' before any '{' stops the parse without
					// creating a style.
					break;
				}
				
				// Gather the style/property information
				SelectorStyle style = StartSelector(selector,modifier);
				
				// the default state is isStyleName so we can skip this bit:
				bool isStyleName=true;
				
				string styleName=string.Empty;
				string styleValue=string.Empty;
				
				// Peek the new one:
				currentCharacter = lexer.Peek();
				
				while(currentCharacter!='}' && currentCharacter!='<' && currentCharacter!=StringReader.NULL){
					
					// Is it a name or a value?
					if(isStyleName){
					
						// Comments are only recognised while reading a property name; inside a
						// value they become part of the value text.
						if(TryReadBlockComment(lexer,currentCharacter)){
							// Peek the new one:
							currentCharacter = lexer.Peek();
							continue;		
						}
						
						if(currentCharacter==':'){
							// Literal mode is on only for the value; it is switched off at ';' and
							// again after the block.
							lexer.Literal=true;
							isStyleName=false;
						}else{
							styleName+=currentCharacter;
						}
					}else if(currentCharacter==';'){
						isStyleName=true;
						lexer.Literal=false;
						// A name/value pair is stored only once its ';' is read, on the main style
						// and every comma group.
						style.SetDirect(styleName,styleValue);
						
						if(extraSelectors!=null){
							// Copy to other selectors too:
							for(int i=extraSelectors.Count-1;i>=0;i--){
								extraSelectors[i].Style.SetDirect(styleName,styleValue);
							}
						}
						
						styleName=string.Empty;
						styleValue=string.Empty;
					}else{
						styleValue+=currentCharacter;
					}
					
					// Read the character so we can move on:
					lexer.Read();
					
					// Peek the new one:
					currentCharacter = lexer.Peek();
				}
				
				// It can now permit modifiers:
				style.BakeToModifiers();
				
				// Comma groups are baked too, once all their properties are set.
				if(extraSelectors!=null){
					// Copy to other selectors too:
					for(int i=extraSelectors.Count-1;i>=0;i--){
						extraSelectors[i].Style.BakeToModifiers();
					}
				}
				
				// Hit the closing bracket? Loop back around if so:
				if(currentCharacter=='}'){
					// Read the character:
					lexer.Read();
					currentCharacter = lexer.Peek();
				}else{
					break;
				}
				
				// Leave literal mode and loop around:
				lexer.Literal=false;
			}
		}
		
	}
	
}
