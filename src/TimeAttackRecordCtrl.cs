using UnityEngine;

using PriveLio;
using Data;

/// <summary>
/// Fills one list row with a time attack's title and best clear count. Refresh does nothing until
/// SetData supplies a time attack.
/// </summary>
public class TimeAttackRecordCtrl : MonoBehaviour {
    public tk2dUIItem btn;
    public tk2dTextMesh textTitle;
    public tk2dTextMesh textRecord;
    public tk2dTextMesh textClear;

	[System.NonSerialized] public TimeAttack timeAttack;
    void Awake() {
    }
    
    void Start()
	{
	}
	
	void OnChangeRecord(TimeAttack record) {
		if(this.timeAttack != record) return;
		Refresh();
	}
	
	void Update () {
	}
	
	public void SetData(TimeAttack timeAttack)
	{
		this.timeAttack = timeAttack;

	    textTitle.text = timeAttack.title;
		textTitle.Commit();

        Refresh();
	}

	private void Refresh() {
		if(this.timeAttack == null) return;
		
		int count = this.timeAttack.record.count;
        
		string text = string.Empty;
        // A negative count, the -1 of a never-started time attack, shows "-" and a blank record. A
        // count of 0 shows "0" with "Clear".
        if(count >= 0) {
            text = string.Format("{0}", count);
		    textClear.text = "Clear";
        } else {
            text = string.Empty;
		    textClear.text = "-";
        }

		// Both labels are committed only when the record text differs from what is shown.
		if(textRecord.text != text)
		{
			textRecord.text = text;
			textRecord.Commit();
			textClear.Commit();
		}
	}
}
