using UnityEngine;
using System.Xml.Serialization;

namespace Data
{
	public class LevelTables
	{
		public class Page
		{
			[XmlAttribute]
			public string title;
		}

		[XmlArrayItem("page")]
		public Page[] pages = new Page[0];
		[XmlArrayItem("level")]
		public Level[] levels = new Level[0];

		public bool IsClear()
		{
			return LevelTablesExtentions.IsClear(this);
		}

		public bool IsPerfect()
		{
			return LevelTablesExtentions.IsPerfect(this);
		}
	}

	/*
	 * <level num="0" width="5" height="5" path="0000000000000000000000000" fillRate="0">
	 *   <flows><flow path="0,1,2,3,4"/>...</flows></level>
	 * path: width*height digits, row-major from the top-left cell, each the Cell.eType value
	 * (0 NORMAL, 1 BLOCK, 2 CROSS, 3 BRIDGE, 4 BEND). flow path: comma-separated cell indices
	 * (y*width + x, y=0 is the top row) of that flow's solution, from one terminal to the other; its
	 * first and last cells are the flow's terminals. A cell ending several flows is a hub; bridge, cross
	 * and bend cells lie inside the paths, a bridge or cross cell on up to two of them.
	 */
	public class Level : ContextHolder<Level.Record>
	{
		public class Record
		{
			public int best;
			public bool locked = true;
			public bool solution;
		}

		public class Flow
		{
			[XmlAttribute]
			public string path;
		}

		[XmlAttribute]
		public int num;
		[XmlAttribute]
		public int width = 5, height = 5;
		[XmlAttribute]
		public string path;
		[XmlAttribute]
		public float fillRate;
		[XmlArrayItem("flow")]
		public Flow[] flows = new Flow[0];

		/// <summary>
		/// 3 stars up to one move a flow, 2 up to two, else 1.
		/// </summary>
		public int CountStar(int moves)
		{
			if (moves <= flows.Length)
				return Const.MAX_STAR_COUNT;
			return moves <= flows.Length * 2 ? 2 : 1;
		}

		public bool IsPerfect()
		{
			return record.best > 0 && CountStar(record.best) == Const.MAX_STAR_COUNT;
		}

		public void ResetRecord()
		{
			PlayerPrefs.DeleteKey(key);
			record = new Record();
		}
	}
}
