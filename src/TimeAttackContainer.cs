/*
 * Holds the time-attack tables and records for one file name. Load reads the tables from resources
 * and the records from PlayerPrefs, then from the file if that read set lastException, and aligns
 * the records to the tables. Save writes the records back to PlayerPrefs.
 */
using PriveLio.Diagnostics;
using System;
using UnityEngine;

public class TimeAttackContainer
{
    public static Action onChangeCount = null;

    public TimeAttackTables tables;
    public TimeAttackRecords records;
	
    private string fileName = string.Empty;
	
    public TimeAttackContainer()
    {
    }
    
    private void LoadPost()
    {
		
    }

    public void Reset()
    {
        // Zeroes every count in memory only; nothing is stored until Save is called.
        for(int i = 0; i < records.list.Count; ++i)
        {
            records.list[i].Init();
        }
    }

    public void Load(string fileName)
    {
        // Loading the same name again is skipped, so a reload needs a different name.
        if(this.fileName == fileName) { return; }
        this.fileName = fileName;
        Load();
    }

    private void Load()
    {
        // An empty name loads nothing, and tables and records keep their current values.
        if(fileName == string.Empty) { return; }

        tables = TableRecord.LoadTable<TimeAttackTables>(fileName + "_tables");					
        string path = Application.persistentDataPath + "//" + fileName + "_records.xml";
		
        records = TableRecord.LoadRecord<TimeAttackRecords>(path, true, true, true);    // 우선 playerpref 로드
        if(TableRecord.lastException)
        {
            records = TableRecord.LoadRecord<TimeAttackRecords>(path, true, true, false);   // 실패시 xml 로드
        }	
        // Normalize needs both tables and records, so it runs after both loads.
        Normalize();				
        LoadPost();
    }

    public void Save()
    {
        string path = Application.persistentDataPath + "//" + fileName + "_records.xml";				
        TableRecord.SaveRecord<TimeAttackRecords>(path, records, true, true, true);
    }

    private void Normalize()
    {
        records.Normalize(tables);
    }
	
	
    public void dump()
    {
        tables.dump();
        records.dump();
    }
}
