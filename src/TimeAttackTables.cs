/*
 * Time-attack entries deserialized from a tables root whose table element holds item children,
 * with access by index and lookup by name.
 */
using PriveLio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


[XmlRoot("tables")]
public class TimeAttackTables
{
	[XmlArray("table")]
	[XmlArrayItem("item")]	public List<TimeAttackTable>	list{ get; set; }
		
	public TimeAttackTables()
	{
		list 	= new List<TimeAttackTable>(); 
	}
	
	
	public TimeAttackTable this[int nIndex]
	{
		get{ return list[nIndex]; }
	}
		
	
	public void dump()
	{
		Debug.Log(string.Format("Dump TimeAttackTables : list({0})", list.Count));		
		for(int i = 0; i < list.Count; ++i)
		{
			list[i].dump();
		}
	}
	
	
	/// <summary>
	/// Returns the first entry whose name equals the given one, skipping null entries, or null when
	/// none matches.
	/// </summary>
	public TimeAttackTable Find(string name)
	{
		return list.Find (
			delegate(TimeAttackTable item) 
			{
				if(null == item)
				{
					return false;
				}		
				return name == item.name;
			}
		);
	}
}
