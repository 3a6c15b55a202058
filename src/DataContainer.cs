using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Holds the app's data, read once from the Resources file named after T. Every record holder in
/// it gets its PlayerPrefs key, the path of fields leading to it (array items by their name, else
/// by index: "packageTables.packages.bonus.levelTables.levels.3"); its record is read from there.
/// </summary>
public class DataContainer<T> : MonoBehaviour where T : class, new()
{
	static T data;
	static DataContainer<T> owner;

	public static T Data
	{
		get
		{
			// A destroyed owner means a new world: read the data again.
			if (data == null || ((object)owner != null && owner == null))
			{
				owner = null;
				data = TableRecord.LoadTable<T>(typeof(T).Name);
				Bind(data, string.Empty);
			}
			return data;
		}
	}

	protected virtual void Awake()
	{
		if (Data != null)
			owner = this;
	}

	static void Bind(object o, string key)
	{
		IContextHolder holder = o as IContextHolder;
		if (holder != null)
			holder.LoadContext(key);

		foreach (FieldInfo field in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			object value = field.GetValue(o);
			if (value == null || type.Namespace != "Data" || field.IsDefined(typeof(XmlIgnoreAttribute), true))
				continue;

			string path = key.Length == 0 ? field.Name : key + "." + field.Name;
			Array items = value as Array;
			if (items == null)
			{
				Bind(value, path);
				continue;
			}
			for (int i = 0; i < items.Length; i++)
			{
				object item = items.GetValue(i);
				FieldInfo nameField = item.GetType().GetField("name");
				Bind(item, path + "." + (nameField != null ? nameField.GetValue(item) : i));
			}
		}
	}
}

interface IContextHolder
{
	void LoadContext(string key);
}

/// <summary>
/// A data entry with a record kept in PlayerPrefs under key, as XML.
/// </summary>
[XmlType(AnonymousType = true)]
public class ContextHolder<T> : IContextHolder where T : class, new()
{
	static XmlSerializer serializer;

	[XmlIgnore]
	public string key;
	T loaded;

	/// <summary>
	/// The record, read from its key when first used (after any move of the key at boot).
	/// </summary>
	[XmlIgnore]
	public T record
	{
		get
		{
			if (loaded == null)
			{
				loaded = new T();
				if (key != null && PlayerPrefs.HasKey(key))
					TableRecord.Load(PlayerPrefs.GetString(key), ref loaded);
			}
			return loaded;
		}
		set { loaded = value; }
	}

	public void SaveContext()
	{
		if (serializer == null)
			serializer = new XmlSerializer(typeof(T));

		XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
		namespaces.Add(string.Empty, string.Empty);
		StringWriter writer = new StringWriter();
		using (XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
			serializer.Serialize(xmlWriter, record, namespaces);

		PlayerPrefs.SetString(key, writer.ToString());
		PlayerPrefs.Save();
	}

	void IContextHolder.LoadContext(string _key)
	{
		key = _key;
	}
}

namespace DataBuilder
{
}
