using System;

namespace Secure
{
	/// <summary>
	/// A tower match this player has attacked; TowerPVPData keeps it until expireDate so the match
	/// is left out of the next searches.
	/// </summary>
	[Serializable]
	public class TowerPVPAttackHistory
	{
		public string matchID;
		public DateTime expireDate;
	}
}
