/*
 * Keeps one saved count per time-attack entry, serialized as an item with name and count
 * attributes. refer links the matching table entry and must be set before Normalize, which copies
 * its name.
 */
using PriveLio.Diagnostics;
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("item")]
public class TimeAttackRecord
{
	public static Action<TimeAttackRecord> onChange = null;
		
	[XmlAttribute("name")] 	public string 	name {get;set;}
	[XmlAttribute("count")]	public int 		count {get;set;}
	
	[XmlIgnore] 				public TimeAttackTable refer{ get; set; }		
	
	
	public TimeAttackRecord()
	{
		name = string.Empty;
		count = 0;
		
		refer = null;
	}
	
	public void Init()
	{
		count = 0;
	}
	
	public void Normalize()
	{
		name = refer.name;
	}
	
	public void dump()
	{
		Debug.Log(string.Format("Dump TimeAttackRecord : name({0}), count({1})", name, count));
		
	}
}
