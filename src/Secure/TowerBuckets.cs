/*
 * Builds bucket names by appending either a match bracket or a fixed suffix to the build version,
 * so each build version gets its own set of names. GetTowerBucketName returns one name for the
 * player, while GetBucketNames returns the player's bracket plus neighbouring brackets.
 */
using Renromex.Game.Settings;
using Renromex.Framework.Utils;
using System.Collections.Generic;

namespace Secure
{
	public class TowerBuckets
	{
		public TowerBuckets()
		{
		}

		private static string bucketPrefix
		{
			get
			{
				return BuildInfoSettings.Instance.BuildVersion;
			}
		}

		static public string GetTowerBucketName(bool canAttackTower)
		{
			if ( canAttackTower == false )
			{
				UnityEngine.Debug.LogError("canAttackTower == false");
				return bucketPrefix + "Hide";
			}

			bool useBuckets = Secure.PlayerProfile.Instance.tower.pvpData.debugUseBuckets2;

			if ( useBuckets )
			{
				int bracket = PlayerProfile.Instance.tower.CalcMatchBracket();
				return bucketPrefix + bracket;
			}

			return bucketPrefix + "TestTowerStaging";
		}
		static public string[] GetBucketNames(bool useBackets)
		{
			if ( useBackets )
			{
				int bracket = PlayerProfile.Instance.tower.CalcMatchBracket();
				int includeBrackets = (int)SKUSettings.Instance.towerSettings.includeBucketRange;
				List<string> bucketNames = new List<string>();

				bucketNames.Add( bucketPrefix + bracket );				

				int l = bracket - 1;
				int h = bracket + 1;
				// Higher brackets are always added, but lower ones stop at zero. With bracket 5
				// and a range of 2 the result is 5,4,6,3,7; with bracket 0 it is 0,1,2.
				for ( int i = 0; i < includeBrackets; ++i )
				{
					if ( l >= 0 )
					{
						bucketNames.Add( bucketPrefix + l );
						l--;
					}
					bucketNames.Add( bucketPrefix + h );
					h++;
				}
				return bucketNames.ToArray();
			}

			return new string[]{ bucketPrefix + "TestTowerStaging" };
		}

	}
}
