/*
 * One time-attack entry read from XML with name, title and time attributes; records match it by
 * name.
 */
using PriveLio.Diagnostics;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("item")]
public class TimeAttackTable
{
	[XmlAttribute("name")] 	public string	name{ get; set; }
	[XmlAttribute("title")]	public string	title{ get; set; }
	[XmlAttribute("time")]	public int 		time{ get; set; }

	
	public void dump()
	{
		Debug.Log(string.Format("Dump TimeAttackTable : name({0})", name));
	}

}
