/*
 * Clears a time-attack entry's stored name and count when they differ from a fresh default record.
 */
using UnityEngine;

namespace Data {
	public static class TimeAttackExtentions {
		private static TimeAttack.Record defaultRecord = new TimeAttack.Record();
		public static bool Equals( this TimeAttack.Record _this, TimeAttack.Record obj ) {
			if ( _this.name != obj.name ) {
				return false;
			}
			if ( _this.count != obj.count ) {
				return false;
			}
			return true;
		}
		
		public static void ResetRecord( this TimeAttack _this ) {
			// An unchanged record leaves PlayerPrefs alone and keeps the current record object.
			if ( _this.record.Equals( defaultRecord ) ) {
				return;
			}
			PlayerPrefs.DeleteKey( _this.key );
			_this.record = new TimeAttack.Record();
		}
	}
}
