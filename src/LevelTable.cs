/*
 * XML shape of one level: size, path and fill rate as attributes, plus a flows list of Flow
 * entries that each carry a path. name is not serialized and is filled in by
 * LevelRecords.Normalize. A new table defaults to 5×5 with no flows.
 */
using System ;
using System.Collections.Generic ;
using System.Xml ;
using System.Xml.Serialization ;

using UnityEngine ;

[System.Xml.Serialization.XmlRoot("item")]
public class LevelTable
{
	[System.Xml.Serialization.XmlIgnore()]
	public string name;
	[System.Xml.Serialization.XmlAttribute("num")]
	public int num { get; set; }
	[System.Xml.Serialization.XmlAttribute("width")]
	public int width { get; set; }
	[System.Xml.Serialization.XmlAttribute("height")]
	public int height { get; set; }
	[System.Xml.Serialization.XmlAttribute("path")]
	public string path { get; set; }
	[System.Xml.Serialization.XmlAttribute("fillRate")]
    public float fillRate { get; set; }

	public LevelTable () {
		this.width = 5;
		this.height = 5;
		this.path = String.Empty;
        this.fillRate = 0;
		this.list = new List<Flow> ();
	}

	[System.Xml.Serialization.XmlRoot("flow")]
	public class Flow
	{
		public Flow () {
		}

		[System.Xml.Serialization.XmlAttribute("path")]
		public string path { get; set; }
	}

	[System.Xml.Serialization.XmlArray("flows")]
	[System.Xml.Serialization.XmlArrayItem("flow")]
	public List<Flow> list { get; set; }	
}
