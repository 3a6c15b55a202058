/*
 * Extension helpers on the data root that find a default level, reset records and keep a star
 * total cached in PlayerPrefs.
 */
using UnityEngine;

namespace Data
{
	public static class RootExtentions
	{
		public static void ResetRecord( this Root _this )
		{
			_this.packageTables.ResetRecord();
			
			PlayerPrefs.DeleteKey( "totalStars" );
		}
		
		public static Level GetDefaultLevel( this Root _this )
		{
			Level level = null;
			
			foreach ( Package package in _this.packageTables.packages )
			{
				if ( package.name == "all_packages" )
					continue;
				
				level = package.levelTables.levels[0];
				break;
			}
			
			return level;
		}
		
		/// <summary>
		/// A cached value of 0 or less triggers a recount, which is returned but not written back.
		/// Aggregate and original packages are skipped. Stars are counted up to the first uncleared
		/// level, except in the bonus package, where uncleared levels are passed over.
		/// </summary>
		public static int GetTotalStars( this Root _this )
		{
			int totalStars = PlayerPrefs.GetInt("totalStars", 0);

			if ( totalStars <= 0 )
			{
				foreach ( Package package in _this.packageTables.packages )
				{
					if ( package.name.Contains("_packages") || package.name.Contains("original_") )
						continue;
					
					foreach ( Level level in package.levelTables.levels )
					{
						if( level.record.best <= 0 && !package.name.Equals("bonus") )
						{
							break;
						}
						if( level.record.best > 0 )
							totalStars += level.CountStar(level.record.best);
					}
				}
			}
			
			return totalStars;
		}
		
		public static void SetTotalStars( this Root _this, int totalStars )
		{
			PlayerPrefs.SetInt("totalStars", totalStars);
			PlayerPrefs.Save ();
		}
	}
}
