/*
 * Keeps a package's saved record in step with its level table and resets the package's stored
 * progress. ResetRecord first resets the level table and each time attack, then clears the
 * package's own PlayerPrefs key, but only when the record differs from a default one.
 * SyncStatistics recomputes the four level figures, writes back only the ones that changed, and
 * saves once if any did.
 */
using UnityEngine;

namespace Data {
	public static class PackageExtentions {
		private static Package.Record defaultRecord = new Package.Record();
		/// <summary>
		/// Equal only when all seven fields match.
		/// </summary>
		public static bool Equals( this Package.Record _this, Package.Record obj ) {
			if ( _this.page != obj.page ) {
				return false;
			}
			if ( _this.scoreCurrent != obj.scoreCurrent ) {
				return false;
			}
			if ( _this.scoreTotal != obj.scoreTotal ) {
				return false;
			}
			if ( _this.countClear != obj.countClear ) {
				return false;
			}
			if ( _this.countPerfect != obj.countPerfect ) {
				return false;
			}
			if ( _this.isClear != obj.isClear ) {
				return false;
			}
			if ( _this.isPerfect != obj.isPerfect ) {
				return false;
			}
			return true;
		}
		public static void ResetRecord( this Package _this ) {
			if ( _this.levelTables != null ) {
				_this.levelTables.ResetRecord();
			}
			if ( _this.timeAttack != null ) {
				foreach ( TimeAttack timeAttack in _this.timeAttack ) {
					timeAttack.ResetRecord();
				}
			}
			if ( _this.record.Equals( defaultRecord ) ) {
				return;
			}
			PlayerPrefs.DeleteKey( _this.key );
			_this.record = new Package.Record();
		}
		public static bool IsClearAll( this Package _this ) {
			// Compares float scores exactly; with 10 levels and all 10 cleared, this is 10.0 ==
			// 10.0.
			return _this.record.scoreCurrent == _this.record.scoreTotal ? true : false;
		}
		/// <summary>
		/// Needs levelTables to be non-null. It does not touch isClear or isPerfect, and it returns
		/// whether SaveContext was called.
		/// </summary>
		public static bool SyncStatistics( this Package _this ) {
			LevelTables levelTables = _this.levelTables;
			bool hasModified = false;
			
			float scoreTotal = levelTables.ScoreTotal();
			if ( _this.record.scoreTotal != scoreTotal ) {
				_this.record.scoreTotal = scoreTotal;
				hasModified = true;
			}
			
			float scoreCurrent = levelTables.ScoreCurrent();
			if ( _this.record.scoreCurrent != scoreCurrent ) {
				_this.record.scoreCurrent = scoreCurrent;
				hasModified = true;
			}
			
			int countClear = levelTables.CountClear();
			if ( _this.record.countClear != countClear ) {
				_this.record.countClear = countClear;
				hasModified = true;
			}
			int countPerfect = levelTables.CountPerfect();
			if ( _this.record.countPerfect != countPerfect ) {
				_this.record.countPerfect = countPerfect;
				hasModified = true;
			}
			
			if ( hasModified ) {
				_this.SaveContext();
			}
			return hasModified;
		}
	}
}
