/*
 * Serializable list of player actions that earn heroic points, each with a fixed number so stored
 * values keep their meaning.
 */
using System;

[Serializable]
public enum HeroicPointsType
{
    WinCampaignMission          = 0,
    DefeatWizardTowerFloor      = 1,
    WinCatacombsBattle          = 2,
    DefeatOpponentsTowerFloor   = 3,
    LevelUpHero                 = 4,
    LevelUpSkill                = 5,
    PromoteAhero                = 6,
    CraftAnItem                 = 7,
    CompleteFeast               = 8
}
