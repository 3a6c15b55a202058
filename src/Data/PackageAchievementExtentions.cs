/*
 * Resets a package achievement's stored clear and perfect flags, comparing the record with a
 * freshly built default one.
 */
using UnityEngine;

namespace Data {
	public static class PackageAchievementExtentions {
		private static PackageAchievement.Record defaultRecord = new PackageAchievement.Record();
		public static bool Equals( this PackageAchievement.Record _this, PackageAchievement.Record obj ) {
			if ( _this.isClear != obj.isClear ) {
				return false;
			}
			if ( _this.isPerfect != obj.isPerfect ) {
				return false;
			}
			return true;
		}
		
		public static void ResetRecord( this PackageAchievement _this ) {
			// If the record already matches a default record, nothing is deleted and the object is
			// not replaced.
			if ( _this.record.Equals( defaultRecord ) ) {
				return;
			}
			PlayerPrefs.DeleteKey( _this.key );
			_this.record = new PackageAchievement.Record();
		}
	}
}
