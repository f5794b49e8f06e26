/*
 * Holds a tower's owner name, trophies, stage line-ups and lord level as a serializable record
 * with no behaviour.
 */
using System;
using System.Collections.Generic;
using Renromex.Framework.Storage;
using Renromex.Game.Battle;
using Renromex.Game.Utils;

namespace Secure
{
	[Serializable]
	public class TowerStorageData 
	{
		public string hostName;
		public int towerTrophies;
		public List<StageDef> stages;
		public int lordLevel;

		public TowerStorageData()
		{

		}
	}
}
