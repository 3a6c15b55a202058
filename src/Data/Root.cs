/*
 * Data model for the app's root data: package tables with normal, trial and tutorial packages and
 * achievements, the player options, and shared constants. Fields marked XmlIgnore hold the
 * player's current selection; they are neither read from the data nor given record keys. Each
 * ContextHolder subclass keeps its per-player state in its nested Record.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Data
{
	/// <summary>
	/// The app's data file (Resources "Root"), plus what the player is on right now.
	/// </summary>
	public class Root
	{
		public PackageTables packageTables = new PackageTables();
		public Options options = new Options();

		[XmlIgnore]
		public Package currentPackage;
		[XmlIgnore]
		public Level currentLevel;
		[XmlIgnore]
		public Level currentTimeAttackLevel;

		/// <summary>
		/// Private, so it is neither serialized nor bound to a key.
		/// </summary>
		Package timeAttackPackage;

		/// <summary>
		/// Until one is chosen, the trial package saved in the package tables' record.
		/// </summary>
		[XmlIgnore]
		public Package currentTimeAttackPacakge
		{
			get
			{
				// On first read, the saved index picks the trial package; a value set afterwards
				// takes over until null is set again.
				if (timeAttackPackage == null)
					timeAttackPackage = packageTables.trialPackages[packageTables.record.trialPackage];
				return timeAttackPackage;
			}
			set { timeAttackPackage = value; }
		}

		public int GetTotalStars()
		{
			return RootExtentions.GetTotalStars(this);
		}
	}

	public class PackageTables : ContextHolder<PackageTables.Record>
	{
		public class Record
		{
			public int page;
			public int pageMore;
			public int trialPackage;
		}

		[XmlArrayItem("package")]
		public Package[] packages = new Package[0];
		[XmlArrayItem("package")]
		public Package[] trialPackages = new Package[0];
		[XmlArrayItem("achievement")]
		public PackageAchievement[] achievements = new PackageAchievement[0];
		public Package tutorialPackage;
	}

	/// <summary>
	/// A global achievement: clear and perfect are reached at count packages.
	/// </summary>
	public class PackageAchievement : ContextHolder<PackageAchievement.Record>
	{
		public class Record
		{
			public bool isClear;
			public bool isPerfect;
		}

		[XmlAttribute]
		public int count;
		[XmlAttribute]
		public string clear, perfect;
	}

	public class Options : ContextHolder<Options.Record>
	{
		public class Record
		{
			/// <summary>
			/// These defaults apply while no record has been saved.
			/// </summary>
			public bool isFirstLaunch = true;
			public bool isFirstPackage = true;
			public bool isFirstTimeAttack = true;
			public bool isTurnMode;
			public bool sfx = true;
			public bool label;
			public bool blink = true;
		}
	}

	public static class Const
	{
		public const int MAX_STAR_COUNT = 3;
		public const string iapAllPackages = "all_packages";

		/// <summary>
		/// A flow's index in this array also gives its letter in the console board view.
		/// </summary>
		public static readonly Color[] FlowColors = new Color[]
		{
			new Color(1.00f, 0.00f, 0.00f), new Color(0.00f, 0.55f, 0.00f), new Color(0.00f, 0.00f, 1.00f),
			new Color(0.93f, 0.93f, 0.00f), new Color(0.55f, 0.00f, 0.00f), new Color(0.00f, 0.93f, 0.93f),
			new Color(1.00f, 0.55f, 0.00f), new Color(0.93f, 0.00f, 0.93f), new Color(0.50f, 0.00f, 0.50f),
			new Color(1.00f, 1.00f, 1.00f), new Color(0.65f, 0.65f, 0.65f), new Color(0.00f, 1.00f, 0.00f),
			new Color(0.74f, 0.72f, 0.42f), new Color(0.00f, 0.00f, 0.55f), new Color(0.00f, 0.50f, 0.50f),
			new Color(1.00f, 0.08f, 0.58f),
		};
	}
}
