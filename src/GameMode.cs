/// <summary>
/// Game modes by fixed number; NumberOfGameModes counts modes 0 to 10 and is not itself a mode.
/// </summary>
public enum GameMode
{
	None 				= -1,
	Adventure			= 0,
	AttackTower			= 1,
	TestTower			= 2,
	WizardsTower		= 3,
	Catacombs 			= 4,
	Tutorial 			= 5,
	HeroBattleParty1 	= 6,
	HeroBattleParty2 	= 7,
	HeroBattleParty3 	= 8,
	DynamicCampaign 	= 9,
	BossPortal			= 10,

	NumberOfGameModes	= 11
}
