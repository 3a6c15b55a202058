/*
 * Looks up packages by name and resets all saved progress under a package table. The reset goes
 * through regular packages, trial packages and achievements, then clears the table's own record.
 * Each collection may be null and is then skipped.
 */
using UnityEngine;

namespace Data {
	public static class PackageTablesExtentions {
		private static PackageTables.Record defaultRecord = new PackageTables.Record();
		public static bool Equals( this PackageTables.Record _this, PackageTables.Record obj ) {
			if ( _this.page != obj.page ) {
				return false;
			}
			if ( _this.pageMore != obj.pageMore ) {
				return false;
			}
			if ( _this.trialPackage != obj.trialPackage ) {
				return false;
			}
			return true;
		}
		
		public static Package GetPackageByName( this PackageTables _this, string id ) {
			if ( _this.packages != null ) {
				foreach ( Package package in _this.packages ) {
					// Returns the first package whose name matches, or null when there is no match
					// or no list.
					if ( package.name == id ) {
						return package;
					}
				}
			}
			return null;
		}
		
		public static Package GetTrialPackageByName( this PackageTables _this, string id ) {
			if ( _this.trialPackages != null ) {
				foreach ( Package package in _this.trialPackages ) {
					if ( package.name == id ) {
						return package;
					}
				}
			}
			return null;
		}
		public static void ResetRecord( this PackageTables _this ) {
			if ( _this.packages != null ) {
				foreach ( Package package in _this.packages ) {
					package.ResetRecord();
				}
			}
			if ( _this.trialPackages != null ) {
				foreach ( Package package in _this.trialPackages ) {
					package.ResetRecord();
				}
			}
			if ( _this.achievements != null ) {
				foreach ( PackageAchievement packageAchievement in _this.achievements ) {
					packageAchievement.ResetRecord();
				}
			}
			// Children are reset first, so their keys are cleared even when this table's own
			// record is already default.
			if ( _this.record.Equals( defaultRecord ) ) {
				return;
			}
			PlayerPrefs.DeleteKey( _this.key );
			_this.record = new PackageTables.Record();
		}
	}
}
