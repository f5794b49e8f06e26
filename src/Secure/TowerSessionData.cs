/*
 * Carries a hosted tower's match identity, owner details, trophies and stage line-ups. IsValid
 * requires a positive lordLevel and no SetNull call, and GetTotalUnitLevels sums unit levels
 * across all stages.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Xml.Serialization;
using Renromex.Game.Battle;

namespace Secure
{
	// Payload that gets stored on the server
	[Serializable]
	public class TowerSessionData 
	{
		public string hostID;
		public string matchID;
		public string hostName;
		public int towerTrophies;
		public List<StageDef> stages;
		public int lordLevel;

		public bool isValid = true;

		public TowerSessionData()
		{
		}

		public bool IsValid()
		{
			return ( lordLevel > 0 && isValid == true );
		}
		public void SetNull()
		{
			isValid = false;
		}
		public int GetTotalUnitLevels()
		{
			int levels = 0;
			// stages must be non-null here; an empty list gives 0.
			foreach (StageDef s in stages)
			{
				foreach (TeamMemberDef m in s.units)
				{
					levels += m.level;
				}
			}
			return levels;
		}
	}
}
