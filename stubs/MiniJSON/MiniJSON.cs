// Stands in for MiniJSON: JSON to ArrayList/Hashtable/double/string/bool/null and back, through System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON{
	
	/// <summary>The value of a JSON text; null when the text is not JSON.</summary>
	public static object jsonDecode(string json){
		try{
			using(JsonDocument document=JsonDocument.Parse(json)){
				return Decode(document.RootElement);
			}
		}catch(Exception e) when (e is JsonException || e is ArgumentNullException){
			return null;
		}
	}
	
	static object Decode(JsonElement element){
		switch(element.ValueKind){
			case JsonValueKind.Object:
				Hashtable table=new Hashtable();
				foreach(JsonProperty property in element.EnumerateObject()){
					table[property.Name]=Decode(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list=new ArrayList();
				foreach(JsonElement item in element.EnumerateArray()){
					list.Add(Decode(item));
				}
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
	
	/// <summary>JSON text of dictionaries, lists, strings, numbers, bools and null; null for anything else.</summary>
	public static string jsonEncode(object value){
		MemoryStream stream=new MemoryStream();
		try{
			using(Utf8JsonWriter writer=new Utf8JsonWriter(stream,new JsonWriterOptions{Encoder=JavaScriptEncoder.UnsafeRelaxedJsonEscaping})){
				Encode(writer,value);
			}
		}catch(NotSupportedException){
			return null;
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}
	
	static void Encode(Utf8JsonWriter writer,object value){
		if(value==null){
			writer.WriteNullValue();
		}else if(value is string || value is char){
			writer.WriteStringValue(value.ToString());
		}else if(value is bool){
			writer.WriteBooleanValue((bool)value);
		}else if(value is IDictionary){
			writer.WriteStartObject();
			foreach(DictionaryEntry entry in (IDictionary)value){
				writer.WritePropertyName(entry.Key.ToString());
				Encode(writer,entry.Value);
			}
			writer.WriteEndObject();
		}else if(value is IList){
			writer.WriteStartArray();
			foreach(object item in (IList)value){
				Encode(writer,item);
			}
			writer.WriteEndArray();
		}else if(value is IConvertible && !(value is DateTime) && !(value is Enum)){
			writer.WriteNumberValue(Convert.ToDouble(value));
		}else{
			throw new NotSupportedException();
		}
	}
	
}
