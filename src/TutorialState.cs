/// <summary>
/// Current Tutorial State. Only pops one at a time.
/// </summary>
public enum TutorialState
{
    /// <summary>
    /// Player haven't gone into the combat yet. This is when player is being taught to play the basic combat.
    /// </summary>
    CombatTutorial, // 0

    /// <summary>
    /// Player haven't discovered skill scrolls. Skill scroll tutorial also shows up when player discovered skill scrolls.
    /// After which, this will be the only tutorial left which shows every single time.
    /// </summary>
    SkillScrollsTutorial, // 1

    /// <summary>
    /// Player haven't discovered training points.
    /// </summary>
    TrainingPointsTutorial, // 2

    /// <summary>
    /// A tutorial system for multiple purpose - Skillpoints, PowerSouls, and stats.
    /// </summary>
    HeroTutorial, // 3

    /// <summary>
    /// A tutorial for multiple purpose - Battle, Herolevels, Battle Achievements, and Dark Woods.
    /// </summary>
    AdventureTutorial, //4

    /// <summary>
    /// icon change as they add power souls this will simulate the process
    /// </summary>
    FighterCanUseSoulSkill, //5

    /// <summary>
    /// barbarian has been unlocked but not recruited yet
    /// should be shown as they activate the next arena
    /// </summary>
    BarbarianUnlock, //6

    /// <summary>
    /// Shown when we can tell the player how to craft.
    /// </summary>
    CraftingTutorial, //7

    /// <summary>
    /// Barbarian won, not recruited yet. Should show up after the battle (post battle hero details).
    /// </summary>
    BarbarianRecruited, //8

    /// <summary>
    /// Story is displayed to unlock Dark Woods Hard.
    /// </summary>
    UnlockDarkWoodsHard, //9

    /// <summary>
    /// Loot button moved to the first hero (audi) so that player can view the learnt skill via loot. Shows once.
    /// </summary>
    HeroLootUnlocked, //10

    /// <summary>
    /// Shows up right after tutorial 10. Highlights the combine menu.
    /// </summary>
    CombineMenuUnlocked, //11

    /// <summary>
    /// Fast forward/skip tutorial.
    /// </summary>
    FastFowardTutorial, //12

    /// <summary>
    /// Catch the player trying to tap back row player during first kracken fight.
    /// </summary>
    TapBackRowEnemyFirstTime, //13

    /// <summary>
    /// Gets shown right after Dark Woods Story.
    /// </summary>
    PostDarkWoodsStory, //14

    /// <summary>
    /// Gets shown right after Roadside Ambush. Is connected to the Wishing Well feature unlock.
    /// </summary>
    PostRoadsideAmbush, //15
    
}
