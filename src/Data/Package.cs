using System.Xml.Serialization;

namespace Data
{
	/// <summary>
	/// A package of levels; header packages (a series' invalidatePackageNames) hold none and start a
	/// group. Trial packages hold the time attacks played on their levels.
	/// </summary>
	public class Package : ContextHolder<Package.Record>
	{
		public class Record
		{
			public int page;
			public float scoreCurrent;
			public float scoreTotal;
			public int countClear;
			public int countPerfect;
			public bool isClear;
			public bool isPerfect;
			public bool isShowObjective;
		}

		[XmlAttribute]
		public int num, count;
		[XmlAttribute]
		public string name, display, description;
		[XmlAttribute]
		public string iapNew, packageSetId, packageSetName;
		[XmlAttribute]
		public string clear, perfect;

		public LevelTables levelTables = new LevelTables();
		[XmlArrayItem("timeAttack")]
		public TimeAttack[] timeAttack = new TimeAttack[0];

		[XmlIgnore]
		public TimeAttack currentTimeAttack;
	}

	/// <summary>
	/// One time limit of a trial package; a record count of -1 means never played.
	/// </summary>
	public class TimeAttack : ContextHolder<TimeAttack.Record>
	{
		public class Record
		{
			public string name;
			public int count = -1;
		}

		[XmlAttribute]
		public int time;
		[XmlAttribute]
		public string title;
	}
}
