/*
 * A serializable list of time-attack records plus a lookup by name. Normalize rebuilds the list to
 * follow the tables, with one record per table entry in table order.
 */
using PriveLio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;


[XmlRoot("records")]
public class TimeAttackRecords
{
	[XmlArray("record")]
	[XmlArrayItem("item")]	public List<TimeAttackRecord>	list{ get; set; }
		
	private Hashtable table = new Hashtable();
	
	public TimeAttackRecords()
	{
		list 	= new List<TimeAttackRecord>(); 
	}

	
	public TimeAttackRecord this[int nIndex]
	{
		get{ return list[nIndex]; }
	}
	
	/// <summary>
	/// Returns null for a null or unknown name; only Normalize fills the lookup, so before it every
	/// name is unknown.
	/// </summary>
	public TimeAttackRecord this[string name]
	{
		get
		{
			if(null == name)
			{
				return null;
			}
			if(false == table.ContainsKey(name))
			{
				return null;
			}
			return table[name] as TimeAttackRecord; 
		}
	}
		
	
	public void Normalize(TimeAttackTables tables)
	{
		table.Clear();
		
		TimeAttackRecords cloned = new TimeAttackRecords();
		// Example: records [b, x] with tables [a, b] become [new a, b]; x is dropped and a starts
		// with count 0.
		for(int tableIndex = 0; tableIndex < tables.list.Count; ++tableIndex)
		{
			TimeAttackTable timeAttackTable = tables.list[tableIndex];

			
			TimeAttackRecord record = list.Find (
				delegate(TimeAttackRecord item) 
			{
				if(null == item)
				{
					return false;
				}		
				return timeAttackTable.name == item.name;
			}
			);
			
			if(null == record)
			{
				record = new TimeAttackRecord();
			}
			
			record.refer = timeAttackTable;
			record.Normalize();			


			cloned.list.Add(record);			
			// Hashtable.Add throws on a duplicate key, so two table entries with the same name
			// make Normalize fail.
			this.table.Add(record.name, record);
		}	
		
		list.Clear();
		list.AddRange(cloned.list);
		cloned.list.Clear();
	}
	
	public void Release()
	{
		list.Clear(); 
	}
	
	public void dump()
	{
		Debug.Log(string.Format("Dump TimeAttackRecords : list({0})", list.Count));		
		for(int i = 0; i < list.Count; ++i)
		{
			list[i].dump();
		}
	}
	
	
	
	public void Save(string fileName)
	{
		// Writes to a file with backup and encryption, not to PlayerPrefs as
		// TimeAttackContainer.Save does.
		TableRecord.SaveRecord<TimeAttackRecords>(fileName, this, true, true);
	}
}
