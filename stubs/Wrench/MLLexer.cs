// Stands in for PowerUI's Wrench text readers (StringReader, MLLexer) and its TypeData helper.
using System;

namespace Wrench{
	
	/// <summary>Reads a string one character at a time; NULL past its end.</summary>
	public class StringReader{
		
		public const char NULL='\0';
		public string Text;
		public int Position;
		
		public StringReader(string text){
			Text=text ?? string.Empty;
		}
		
		/// <summary>The character delta places after the current one, or NULL.</summary>
		public virtual char Peek(int delta){
			int at=Position+delta;
			return at<Text.Length ? Text[at] : NULL;
		}
		
		public char Peek(){
			return Peek(0);
		}
		
		public virtual char Read(){
			char c=Peek(0);
			if(Position<Text.Length){
				Position++;
			}
			return c;
		}
		
	}
	
	/// <summary>
	/// Markup lexer. Outside literal mode tabs and newlines (\t, \n, \r) are dropped, as if not written;
	/// in literal mode characters read exactly as written.
	/// </summary>
	public class MLLexer:StringReader{
		
		public bool Literal;
		
		public MLLexer(string text):base(text){}
		
		public override char Peek(int delta){
			int at=Skip(Position);
			for(;delta>0;delta--){
				at=Skip(at+1);
			}
			return at<Text.Length ? Text[at] : NULL;
		}
		
		public override char Read(){
			char c=Peek(0);
			Position=Math.Min(Skip(Position)+1,Text.Length);
			return c;
		}
		
		/// <summary>The first place from at whose character this mode reads.</summary>
		int Skip(int at){
			while(!Literal && at<Text.Length && (Text[at]=='\t' || Text[at]=='\n' || Text[at]=='\r')){
				at++;
			}
			return at;
		}
		
	}
	
	public static class TypeData{
		
		public static bool IsSubclassOf(Type type,Type baseType){
			return type.IsSubclassOf(baseType);
		}
		
	}
	
}
