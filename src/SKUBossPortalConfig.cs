/*
 * Holds boss portal tuning defaults in obscured numeric types from the anti-cheat library.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class SKUBossPortalConfig {	
	public ObscuredFloat RefreshAttacksTime = 8;
	public ObscuredInt MaxAttacks = 3;
	
	public ObscuredInt RefreshAttackCost = 100;
	
	public ObscuredInt BossLifePercent = 100;
}
