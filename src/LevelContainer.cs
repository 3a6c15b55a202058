/*
 * Holds one package's level tables and records. The constructor's Load returns at once because
 * fileName is still empty, leaving empty lists until Load(name) is called. Loading reads
 * <name>_tables and the records file from the persistent data path, retries the records read with
 * the last flag false on failure, aligns the records to the tables and unlocks the first level.
 */
using System ;
using System.Xml.Serialization ;

using UnityEngine ;

public class LevelContainer
{
	public LevelTables tables;
	public LevelRecords records;

	public string fileName = String.Empty;
	
	public PackageTable package;
	
	public LevelContainer () {
		this.tables = new LevelTables ();
		this.records = new LevelRecords ();
		this.Load ();
	}
	
	/// <summary>
	/// Clears best and locks every level, but only in memory until Save runs.
	/// </summary>
	public void Reset () {
		for (int i = 0; i < this.records.list.Count; ++i) {
			this.records.list [i].Init ();
		}
	}

	public void Load (string fileName) {
		this.fileName = fileName;
		Debug.Log (String.Format ("LevelContainer::Load({0})", fileName));
		this.Load ();
	}
	private void Load () {
		if (this.fileName == String.Empty)
			return;
			
		this.tables = TableRecord.LoadTable<LevelTables> (fileName + "_tables");
		
		string recordPath = Application.persistentDataPath + "//" + fileName + "_records.xml";
		this.records = TableRecord.LoadRecord<LevelRecords> (recordPath, true, true, true);
		if (TableRecord.lastException) { this.records = TableRecord.LoadRecord<LevelRecords> (recordPath, true, true, false); }
			
		this.Normalize ();

		this.LoadPost ();
	}
	public void Save () {
		TableRecord.SaveRecord<LevelRecords> (Application.persistentDataPath + "//" + fileName + "_records.xml", this.records, true, true, true);
		
		this.SavePost();
	}
	
	private void Normalize () {
		this.records.Normalize (this.tables);
	}
	
	private void LoadPost () {
		if (this.records != null && this.records.list.Count > 0) {
			this.records.list[0].locked = false;
		}
	}
	
	/// <summary>
	/// Runs after the file is written, so unlocking the first level here changes only the in-memory
	/// records.
	/// </summary>
	private void SavePost () {
		if (this.records != null && this.records.list.Count > 0) {
			this.records.list[0].locked = false;
		}
	}
	
	public void dump () {
	}
}
