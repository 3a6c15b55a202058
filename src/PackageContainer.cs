/*
 * XML types for the package list, package results and achievements, plus the singleton that loads
 * them. PackageContainer reads package_tables and package_records.xml, then
 * PackageRecords.Normalize gives each table exactly one record and links the two both ways through
 * refer. A PackageTable creates and loads its level and time-attack containers the first time they
 * are read. When refer is already linked, it copies the level scores into its record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

[System.Xml.Serialization.XmlRoot("item")]
public class PackageTable
{
	[System.Xml.Serialization.XmlAttribute("num")]
	public int num { get; set; }
	[System.Xml.Serialization.XmlAttribute("name")]
	public string name { get; set; }
	[System.Xml.Serialization.XmlAttribute("display")]
	public string display { get; set; }
	[System.Xml.Serialization.XmlAttribute("description")]
	public string description { get; set; }
	[System.Xml.Serialization.XmlAttribute("width")]
	public int width { get; set; }
	[System.Xml.Serialization.XmlAttribute("height")]
	public int height { get; set; }
	[System.Xml.Serialization.XmlAttribute("type")]
	public int type { get; set; }
	/// <summary>
	/// In the table, clear and perfect are strings. PackageRecord keeps its own clear and perfect
	/// as bools.
	/// </summary>
	[System.Xml.Serialization.XmlAttribute("clear")]
	public string clear { get; set; }
	[System.Xml.Serialization.XmlAttribute("perfect")]
	public string perfect { get; set; }
	[System.Xml.Serialization.XmlAttribute("color_r")]
	public int color_r { get; set; }
	[System.Xml.Serialization.XmlAttribute("color_g")]
	public int color_g { get; set; }
	[System.Xml.Serialization.XmlAttribute("color_b")]
	public int color_b { get; set; }
	[System.Xml.Serialization.XmlAttribute("iap")]
	public string iap { get; set; }
	[System.Xml.Serialization.XmlIgnore()]
	public PackageRecord refer { get; set; }
	[System.Xml.Serialization.XmlIgnore()]
	public bool isIAP
	{
	    get 
		{ 
			return this.iap != null && this.iap.Length > 0;
		}
	}
	
	public PackageTable ()
	{
		this.color_r = 255;
		this.color_g = 255;
		this.color_b = 255;
		this.clear = String.Empty;
		this.perfect = String.Empty;
	}
	
	/// <summary>
	/// Created on first read, and only when name is non-empty; a null name throws here. The scores
	/// are copied only if PackageRecords.Normalize has already set refer.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public LevelContainer levelContainer {
		get {
			if (this._levelContainer == null && this.name.Length > 0) {
				this._levelContainer = new LevelContainer ();
				this._levelContainer.Load (this.name);
				this._levelContainer.package = this;
				if (this.refer != null) {
					// scoreTotal is the level count. scoreCurrent is the number of levels with a
					// best above zero.
					this.refer.scoreTotal = this._levelContainer.records.ScoreTotal ();
					this.refer.scoreCurrent = this._levelContainer.records.ScoreCurrent ();
				}
			}
			return this._levelContainer;
		}
		set { this._levelContainer = value; }
	}
	private LevelContainer _levelContainer;
	
	[System.Xml.Serialization.XmlIgnore()]
	public TimeAttackContainer timeAttackContainer {
		get {
			// Loads from a time_ prefix on the package name, the same file naming the time-attack
			// migration reads.
			if (this._timeAttackContainer == null && this.name.Length > 0) {
				this._timeAttackContainer = new TimeAttackContainer ();
				this._timeAttackContainer.Load ("time_" + this.name);
			}
			return this._timeAttackContainer;
		}
		set { this._timeAttackContainer = value; }
	}
	private TimeAttackContainer _timeAttackContainer;
	
	public string displayName
	{
		// Falls back to name when display is null or empty.
		get { return (this.display != null && this.display.Length > 0) ? this.display : this.name; }
	}
	
	public static Action<PackageTable> onChange;
}

[System.Xml.Serialization.XmlRoot("item")]
public class PackageRecord
{
	[System.Xml.Serialization.XmlAttribute("name")]
	public string name { get; set; }
	
	[System.Xml.Serialization.XmlAttribute("page")]
	public int page { get; set; }
	[System.Xml.Serialization.XmlAttribute("scoreCurrent")]
	public float scoreCurrent { get; set; }
	[System.Xml.Serialization.XmlAttribute("scoreTotal")]
	public float scoreTotal { get; set; }

	[System.Xml.Serialization.XmlAttribute("countClear")]
	public int countClear { get; set; }
	[System.Xml.Serialization.XmlAttribute("countPerfect")]
	public int countPerfect { get; set; }

	[System.Xml.Serialization.XmlAttribute("clear")]
	public bool clear { get; set; }
	[System.Xml.Serialization.XmlAttribute("perfect")]
	public bool perfect { get; set; }

	[System.Xml.Serialization.XmlIgnore()]
	public PackageTable refer { get; set; }

	/// <summary>
	/// refer must be set first. The record takes its table's name, which is how a new empty record
	/// gets its key.
	/// </summary>
	public void Normalize ()
	{
		name = refer.name;
	}
	
	public void dump ()
	{
	}
}

[System.Xml.Serialization.XmlRoot("item")]
public class PackageAchievementTable
{
	[System.Xml.Serialization.XmlAttribute("count")]
	public int count { get; set; }
	[System.Xml.Serialization.XmlAttribute("clear")]
	public string clear  { get; set; }
	[System.Xml.Serialization.XmlAttribute("perfect")]
	public string perfect  { get; set; }
}

[System.Xml.Serialization.XmlRoot("item")]
public class PackageAchievementRecord
{
	[System.Xml.Serialization.XmlAttribute("count")]
	public int count { get; set; }
	[System.Xml.Serialization.XmlAttribute("clear")]
	public bool clear { get; set; }
	[System.Xml.Serialization.XmlAttribute("perfect")]
	public bool perfect { get; set; }
	public PackageAchievementRecord()
	{
		this.clear = false;
		this.perfect = false;
	}
}

[System.Xml.Serialization.XmlRoot("tables")]
public class PackageTables
{
	[System.Xml.Serialization.XmlArray("table")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<PackageTable> list { get; set; }
	[System.Xml.Serialization.XmlArray("trial")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<PackageTable> trial { get; set; }
	[System.Xml.Serialization.XmlArray("achievement")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<PackageAchievementTable> listAchievement { get; set; }
	
	public PackageTables ()
	{
		this.list = new List<PackageTable> ();
		this.trial = new List<PackageTable> ();
		this.listAchievement = new List<PackageAchievementTable> ();
	}
}

[System.Xml.Serialization.XmlRoot("records")]
public class PackageRecords
{
	[System.Xml.Serialization.XmlArray("record")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<PackageRecord> list { get; set; }
	[System.Xml.Serialization.XmlAttribute("page")]
	public int page { get; set; }
	[System.Xml.Serialization.XmlAttribute("page_more")]
	public int pageMore { get; set; }
	[System.Xml.Serialization.XmlAttribute("trialPackage")]
	public int trialPackage { get; set; }
	[System.Xml.Serialization.XmlArray("achievement")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<PackageAchievementRecord> listAchievement { get; set; }
	
	private Hashtable table = new Hashtable ();
	public static Action<PackageRecords> onChange;
	
	/// <summary>
	/// Throws for an index out of range, while the string indexer returns null for an unknown name.
	/// </summary>
	public PackageRecord this[int nIndex] {
		get { return this.list[nIndex]; }
	}
	public PackageRecord this[string name] {
		get
		{
			if( this.table.ContainsKey(name) ) { return (PackageRecord)this.table[name]; }
		    
            return null;
		}
	}

	public PackageRecords () {
		this.page = 0;
		this.pageMore = 0;
		this.trialPackage = 0;
		this.list = new List<PackageRecord> ();
		this.listAchievement = new List<PackageAchievementRecord> ();
	}
	
	/// <summary>
	/// Records whose names match no table are discarded, and the list is rebuilt in table order.
	/// </summary>
	public void Normalize (PackageTables tables) {
		this.table.Clear ();
		
		PackageRecords records = new PackageRecords ();

		for (int i = 0; i < tables.list.Count; ++i) {
			PackageTable table = tables.list [i];
			PackageRecord record = this.list.Find (delegate(PackageRecord item) {
				// Null entries in the loaded list are skipped rather than matched.
				if (item == null) return false;
				return table.name == item.name;
			});
			if (record == null) {
				record = new PackageRecord ();
			}
			record.refer = table;
			table.refer = record;
			record.Normalize ();
			
			records.list.Add (record);
			
			// Hashtable.Add throws if two tables share a name, which stops the rest of the records
			// from loading.
			this.table.Add (record.name, record);
		}

		this.list.Clear ();
		this.list.AddRange (records.list);

		records.list.Clear ();
	}

	public void Release ()
	{
		this.list.Clear();
	}

	public void dump ()
	{
		Debug.Log(String.Format("Dump PackageRecords : list({0})", this.list.Count));
		for (int i = 0; i < this.list.Count; ++i)
		{
			 this.list[i].dump();
		}
	}

	public void Save (string fileName)
	{
	    TableRecord.SaveRecord<PackageRecords>(fileName, this, encrypt: true);
	}
	
	/// <summary>
	/// Finds the achievement record by count. On a miss it creates one with clear and perfect false
	/// and appends it, so later calls return that same record.
	/// </summary>
	public PackageAchievementRecord GetPackageAchievementRecord (PackageAchievementTable achievementTable)
	{
		PackageAchievementRecord record = this.listAchievement.Find (delegate(PackageAchievementRecord item) {
			return item.count == achievementTable.count; });
		if (record == null) {
			record = new PackageAchievementRecord ();
			record.count = achievementTable.count;
			this.listAchievement.Add (record);
		}
		return record;
	}
}

public class PackageContainer : Singleton<PackageContainer>
{
	public PackageTables tables;
	public PackageRecords records;
	public string fileName = "package";
	
	/// <summary>
	/// Loading happens in the constructor, so the singleton has tables and records from the first
	/// use on.
	/// </summary>
	public PackageContainer ()
	{ 
		this.Load ();
	}
	
	/// <summary>
	/// Empty, unlike LevelContainer, which unlocks its first level after loading.
	/// </summary>
	private void LoadPost () {}
	
	public void Load ()
	{
		this.tables = TableRecord.LoadTable<PackageTables> (this.fileName + "_tables");
		
		string recordPath = Application.persistentDataPath + "//" + this.fileName + "_records.xml";
		this.records = TableRecord.LoadRecord<PackageRecords> (recordPath, true, true, true);
		// A read that sets lastException is retried once with the last flag false.
		if (TableRecord.lastException) { this.records = TableRecord.LoadRecord<PackageRecords> (recordPath, true, true, false); }
			
		this.Normalize ();

		this.LoadPost ();
	}
	
	public void Save ()
	{
		TableRecord.SaveRecord<PackageRecords> (Application.persistentDataPath + "//" + this.fileName + "_records.xml", records, true, true, true);
	}

	private void Normalize ()
	{
		this.records.Normalize (this.tables);
	}

	public void dump ()
	{
	}
}
