/*
 * Serializable set of lifetime hero counters, kept as plain int fields with no logic of their own.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class HeroStats
{
	public int kills;
	public int biggestHit;
	public int biggestHeal;
	public int totalDamageDealt;
	public int totalDamageReceived;
	public int totalDamageHealed;
	public int campaignsCompleted;
	public int campaignsWon;
	public int heroBattlesCompleted;
	public int heroBattlesWon;
	public int towerAttacksCompleted;
	public int towerAttacksWon;
}
