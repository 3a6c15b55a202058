/*
 * Extension methods that sum the levels of a level table into score, clear and perfect figures,
 * and reset each level's record. A level counts as cleared when its best record is above zero.
 * Only ResetRecord checks levels for null; the other methods read it directly.
 */
using UnityEngine;

namespace Data {
	public static class LevelTablesExtentions {
		public static void ResetRecord( this LevelTables _this ) {
			if ( _this.levels != null ) {
				foreach ( Level level in _this.levels ) {
					level.ResetRecord();
				}
			}
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Gives each level one point, so 8 levels give 8.0.
		/// </summary>
		public static float ScoreTotal( this LevelTables _this ) {
			return _this.levels.Length * 1.0f;
		}
		
		
		
		
		public static float ScoreCurrent( this LevelTables _this ) {
			float score = 0.0f;
			foreach ( Level level in _this.levels ) {
				if ( level.record.best <= 0 ) {
					continue;
				}
				// Every cleared level adds one point, whether or not it is perfect.
				score += ( level.IsPerfect() ) ? 1.0f : 1.0f;
			}
			return score;
		}
		
		
		
		
		public static int CountClear( this LevelTables _this ) {
			int count = 0;
			foreach ( Level level in _this.levels ) {
				if ( level.record.best <= 0 ) {
					continue;
				}
				++count;
			}
			return count;
		}
		
		
		
		
		public static bool IsClear( this LevelTables _this ) {
			// True when every level is cleared. An empty table has 0 == 0, so it also counts as
			// clear.
			return _this.CountClear() == _this.levels.Length;
		}
		
		
		
		
		/// <summary>
		/// A level counts here only when it is both cleared and perfect.
		/// </summary>
		public static int CountPerfect( this LevelTables _this ) {
			int count = 0;
			foreach ( Level level in _this.levels ) {
				if ( level.record.best <= 0 ) {
					continue;
				}
				if ( !level.IsPerfect() ) {
					continue;
				}
				++count;
			}
			return count;
		}
		
		
		
		
		public static bool IsPerfect( this LevelTables _this ) {
			return _this.CountPerfect() == _this.levels.Length;
		}
	}
}
