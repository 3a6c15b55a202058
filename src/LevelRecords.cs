/*
 * Serializable per-level results (best, locked) and the level page and table lists, with
 * LevelRecords keeping them aligned to the tables. LevelRecords.Normalize rebuilds its list in
 * table order, naming each level from its index, reusing saved records whose names match and
 * creating the rest. It fills a name-keyed Hashtable for the string indexer. The count and score
 * methods then read best across the list.
 */
using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Xml ;
using System.Xml.Serialization ;

using UnityEngine ;

[System.Xml.Serialization.XmlRoot("item")]
public class LevelRecord
{
	[System.Xml.Serialization.XmlAttribute("name")]
	public string name { get; set; }
	[System.Xml.Serialization.XmlAttribute("best")]
	public int best { get; set; }
	[System.Xml.Serialization.XmlAttribute("locked")]
	public bool locked { get; set; }
	[System.Xml.Serialization.XmlIgnore()]
	public LevelTable refer { get; set; }
    public static System.Action<LevelContainer, LevelRecord> onChange;	
	
	public LevelRecord () {
		this.name = String.Empty;
		this.best = 0;
		this.locked = true;
		this.refer = null;
	}

	public void Init () {
		this.best = 0;
		this.locked = true;
	}
	
	/// <summary>
	/// refer must already be set. A best above zero always unlocks the level, whatever the saved
	/// locked flag says.
	/// </summary>
	public void Normalize () {
		this.name = refer.name;
		if (this.best > 0) {
			this.locked = false;
		}
	}

	public void dump ()
	{
	}

    /// <summary>
    /// True when best is from 1 up to the number of flows in the referenced table: with 3 flows,
    /// best 3 is perfect and best 4 is not.
    /// </summary>
    public bool IsPerfect ()
    {
        if (this.best == 0) return false;
        if (this.best > this.refer.list.Count) return false;
        return true;
    }
}

[System.Xml.Serialization.XmlRoot("page")]
public class LevelPage
{
	[System.Xml.Serialization.XmlAttribute("num")]
	public int num { get; set; }
	[System.Xml.Serialization.XmlAttribute("title")]
	public string title { get; set; }
	[System.Xml.Serialization.XmlAttribute("comment")]
	public string comment { get; set; }
	
	public LevelPage () {
		this.num = 0;
		this.title = String.Empty;
		this.comment = String.Empty;
	}
}

[System.Xml.Serialization.XmlRoot("tables")]
public class LevelTables
{
	[System.Xml.Serialization.XmlArray("page")]
	[System.Xml.Serialization.XmlArrayItem("page")]
	public List<LevelPage> page { get; set; }
	[System.Xml.Serialization.XmlArray("table")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<LevelTable> list { get; set; }

	public LevelTables () {
		this.page = new List<LevelPage> ();
		this.list = new List<LevelTable> ();
	}
	
	/// <summary>
	/// Renumbers pages and tables by position, replacing whatever num the XML held.
	/// </summary>
	public void Normalize () {
		for (var i = 0; i < this.page.Count; ++i) {
			this.page [i].num = i;
		}
		
		for (var i = 0; i < this.list.Count; ++i) {
			this.list [i].num = i;
		}
	}
}

[System.Xml.Serialization.XmlRoot("records")]
public class LevelRecords
{
	[System.Xml.Serialization.XmlArray("record")]
	[System.Xml.Serialization.XmlArrayItem("item")]
	public List<LevelRecord> list { get; set; }
    public static System.Action<LevelRecords> onChange;	
    private Hashtable table = new Hashtable ();

	public LevelRecord this [int nIndex] {
		get {
            return list[nIndex];
		}
	}
	/// <summary>
	/// Returns null for an unknown name. It is only filled by Normalize, so it is empty until that
	/// runs.
	/// </summary>
	public LevelRecord this [string name] {
		get {
            if( this.table.ContainsKey(name) ) return (LevelRecord)this.table[name];
            return null;
		}
	}

	public LevelRecords () {
		this.list = new List<LevelRecord> ();
	}
	
	/// <summary>
	/// Saved records whose names match no table are dropped, and every table gets exactly one
	/// record.
	/// </summary>
	public void Normalize (LevelTables tables) {
		this.table.Clear ();
		LevelRecords records = new LevelRecords ();
		for (int i = 0; i < tables.list.Count; ++i) {
			LevelTable table = tables.list [i];
			table.num = i;
			// Names encode 25 levels per block of 1000: index 3 gives "3", and index 27 gives 2 +
			// 1000 = "1002". Names stay unique per index, so the Hashtable.Add below never sees a
			// duplicate.
			table.name = ((i % 25) + (i / 25 * 1000)).ToString ();
			LevelRecord record = this.list.Find (delegate(LevelRecord item) {
				return item.name == table.name;
			});
			if (record == null) {
				record = new LevelRecord ();
			}
			record.refer = table;
			record.Normalize ();
			records.list.Add (record);
            this.table.Add (record.name, record);
		}
		// The built list is copied into this.list, and the temporary list is then emptied.
		this.list.Clear ();
		this.list.AddRange (records.list);
        records.list.Clear();
	}
	
	public void Release () {
		this.list.Clear ();
	}
	
	public void dump () {
		Debug.Log (String.Format ("Dump LevelRecords : list({0})", this.list.Count));
		for (int i = 0; i < this.list.Count; ++i) {
			this.list [i].dump ();
		}
	}

    public void Save(string fileName)
    {
        TableRecord.SaveRecord<LevelRecords>(fileName, this, encrypt: true);
    }

    /// <summary>
    /// One point per level, so the total equals the level count.
    /// </summary>
    public float ScoreTotal()
    {
        return (float)this.list.Count * (1);
    }
    public float ScoreCurrent()
    {
        float current = 0;
        for (int i = 0; i < this.list.Count; ++i)
        {
            if (this.list[i].best <= 0) continue;
			// Both branches add 1, so every level with a best above zero counts once, perfect or
			// not.
			current += this.list[i].IsPerfect() ? 1 : 1;
        }
        return current;
    }

    public int CountClear()
    {
        int current = 0;
        for (int i = 0; i < this.list.Count; ++i)
        {
            if (this.list[i].best <= 0) continue;
            current++;
        }
        return current;
    }
    public bool IsClear()
    {
        // An empty list counts as cleared, because 0 equals 0. The same holds for IsPerfect.
        return this.CountClear() == this.list.Count;
    }

    public int CountPerfect()
    {
        int current = 0;
        for (int i = 0; i < this.list.Count; ++i)
        {
            if (this.list[i].best <= 0) continue;
            if (!this.list[i].IsPerfect()) continue;
            current++;
        }
        return current;
    }
    public bool IsPerfect()
    {
        return this.CountPerfect() == this.list.Count;
    }

}
