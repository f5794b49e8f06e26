using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The rules the battles rest on, on the game's combat model without a view (each turn applied at once, as
/// the battle screen does without its animations).</summary>
public class BattleRulesTests
{
    public BattleRulesTests() { GameStart.ToMainMenu(); }

    /// <summary>A new unit: its first skill and its soul skill, at the level given.</summary>
    static TeamMemberDef Unit(UnitCode code, int level, int row, int column)
    {
        UnitAsset unit = DataAsset.Instance.def.GetUnit(code);
        List<SkillCode> skills = new List<SkillCode> { unit.skillDefs[0].skillAsset.skillCode };
        if (unit.soulSkillDef.skillAsset != null) skills.Add(unit.soulSkillDef.skillAsset.skillCode);
        return TeamMemberDef.CreateTestUnit(code, level, skills.ToArray(), row, column);
    }

    static BCombatModel Combat(int seed, TeamMemberDef[] left, TeamMemberDef[] right)
    {
        StageDef p1 = new StageDef(), p2 = new StageDef();
        p1.Init(); p1.units.AddRange(left);
        p2.Init(); p2.units.AddRange(right);
        BCombatModel combat = new BCombatModel();
        combat.Setup(false, false, new List<StageDef> { p1 }, new List<StageDef> { p2 }, true, false);
        combat.random.SetRandomSeed(seed);
        combat.OnStartTurn += turn => turn.ApplyAll();
        combat.StartNextStage();
        return combat;
    }

    /// <summary>The damage the fighter's strike does to the ogre, the two set up as given first.</summary>
    static int Strike(Action<BUnitModel, BUnitModel> setup)
    {
        BCombatModel combat = Combat(7, new[] { Unit(UnitCode.Fighter, 5, 0, 1) }, new[] { Unit(UnitCode.Ogre, 5, 0, 1) });
        BUnitModel fighter = combat.p1Team.units[0], ogre = combat.p2Team.units[0];
        setup(fighter, ogre);
        int hp = ogre.hp;
        combat.turnBuilder.BuildFromSkillModel(fighter.activeSkills[0]).ApplyAll();
        return hp - ogre.hp;
    }

    /// <summary>Applies a potion's skill, as the potion user would drink it.</summary>
    static void Drink(BCombatModel combat, PotionType potion, Rarity rarity, BUnitModel target = null)
    {
        SkillAsset skill = DataAsset.Instance.def.GetSkill(PotionInventory.GetSkillCode(potion, rarity));
        BUnitModel user = combat.p1Team.units.First(unit => unit.unitCode == UnitCode.PotionUser);
        combat.p1Team.SelectedAllyUnit = target;
        combat.turnBuilder.BuildFromSkillModel(user.soulSkill).ApplyAll();
        Assert.Equal(skill, user.soulSkill.skillAsset);
    }

    static TeamMemberDef PotionUser(PotionType potion, Rarity rarity)
    {
        TeamMemberDef user = TeamMemberDef.CreateTeamMember(UnitCode.PotionUser, 2, 0, 0);
        user.AddSkill(PotionInventory.GetSkillCode(potion, rarity), 1);
        return user;
    }

    [Fact]
    public void AHitIsDodgedWhollyUnlessTheTargetIsStunned_ACritMultipliesIt_AndDefenceLessensIt()
    {
        int hit = Strike((fighter, ogre) => { });
        Assert.True(hit > 0);
        Assert.Equal(0, Strike((fighter, ogre) => ogre.stats.dodgeChance = 1f));
        Assert.Equal(hit, Strike((fighter, ogre) => { ogre.stats.dodgeChance = 1f; new BStunCommand().Apply(ogre); }));
        int crit = Strike((fighter, ogre) => fighter.stats.critChance = 1f);
        Assert.InRange(crit, hit * 2 - 1, hit * 2 + 1); // critDamageMultiplier 2
        Assert.True(Strike((fighter, ogre) => ogre.stats.defense += 100) < hit);

        // with the profile's hero behind the unit, as the battle screen puts it, the hero's lifetime stats count the hit
        Hero hero = Secure.PlayerProfile.Instance.GetHero(UnitCode.Fighter);
        int dealt = Strike((fighter, ogre) => fighter.hero = hero);
        Assert.Equal(dealt, hero.lifetimeStats.totalDamageDealt);
        Assert.Equal(dealt, hero.lifetimeStats.biggestHit);
        Assert.Equal(0, hero.lifetimeStats.totalDamageReceived);
    }

    [Fact]
    public void AStunnedUnitTakesNoTurnUntilItsStunWearsOff()
    {
        BCombatModel combat = Combat(3, new[] { Unit(UnitCode.Fighter, 1, 0, 1) }, new[] { Unit(UnitCode.Ogre, 10, 0, 1) });
        BUnitModel ogre = combat.p2Team.units[0];
        BStunCommand stun = new BStunCommand();
        stun.Init(BStunType.Physical);
        BDurationCommand lasting = new BDurationCommand();
        lasting.Init(ogre, stun, 6f);
        lasting.Apply(ogre);

        List<BUnitModel> owners = new List<BUnitModel>();
        combat.OnStartTurn += turn => owners.Add(turn.owner);
        while (ogre.IsStunned()) combat.StartNextTurn();
        Assert.True(owners.Count > 1);
        Assert.DoesNotContain(ogre, owners);
        for (int i = 0; i < 6 && !owners.Contains(ogre); i++) combat.StartNextTurn();
        Assert.Contains(ogre, owners);
    }

    [Fact]
    public void AnImmunityPotionAbsorbsItsNumberOfHits_AndARageRaisesTheNextAttack()
    {
        BCombatModel combat = Combat(5, new[] { Unit(UnitCode.Fighter, 5, 0, 1), PotionUser(PotionType.Immune, Rarity.Epic) }, new[] { Unit(UnitCode.Ogre, 5, 0, 1) });
        BUnitModel fighter = combat.p1Team.units[0], ogre = combat.p2Team.units[0];
        fighter.stats.dodgeChance = 0f;
        Drink(combat, PotionType.Immune, Rarity.Epic); // three hits
        BSkillModel club = ogre.activeSkills[0];
        for (int i = 0; i < 3; i++)
        {
            combat.turnBuilder.BuildFromSkillModel(club).ApplyAll();
            Assert.Equal(fighter.maxHP, fighter.hp);
        }
        combat.turnBuilder.BuildFromSkillModel(club).ApplyAll();
        Assert.True(fighter.hp < fighter.maxHP);

        int plain = Strike((f, o) => { });
        int raged = Strike((f, o) => { BIncreaseAttackDamageForTurnsCommand rage = new BIncreaseAttackDamageForTurnsCommand(); rage.Init(1, 0.5f); rage.Apply(f); });
        Assert.True(raged > plain);
    }

    [Fact]
    public void AMeleeAttackTakesTheFrontRow_AHiddenPotionUserIsNeverATarget_AndAResurrectionBringsBackOnlyAFallenAlly()
    {
        BCombatModel combat = Combat(9,
            new[] { Unit(UnitCode.Fighter, 5, 0, 1), Unit(UnitCode.Mage, 5, 1, 1), PotionUser(PotionType.Resurrect, Rarity.Common) },
            new[] { Unit(UnitCode.Kobold, 5, 0, 1), Unit(UnitCode.BanditArcher, 5, 1, 1) });
        BUnitModel fighter = combat.p1Team.units[0], mage = combat.p1Team.units[1], kobold = combat.p2Team.units[0];
        BApplySkillModel claw = combat.turnBuilder.BuildFromSkillModel(kobold.activeSkills[0]);
        Assert.Equal(new[] { fighter }, claw.applyToSet[0].unitActions.Select(action => action.unitModel));

        BUnitModel user = combat.p1Team.units[2];
        Assert.Null(combat.turnBuilder.BuildFromSkillModel(user.soulSkill)); // nobody has fallen: no target for it
        mage.hp = 0;
        Assert.False(mage.IsAlive());
        Drink(combat, PotionType.Resurrect, Rarity.Common, mage);
        Assert.True(mage.IsAlive());
        Assert.Equal(UnityEngine.Mathf.CeilToInt(mage.maxHP * 0.3f), mage.hp);

        fighter.hp = 0;
        mage.hp = 0;
        Assert.False(combat.p1Team.IsAlive()); // only the hidden potion user is left: the side has fallen
    }

    [Fact]
    public void APoisonHurtsItsTargetEachTurnForItsDuration_ThenWearsOff()
    {
        BCombatModel combat = Combat(4, new[] { Unit(UnitCode.Fighter, 10, 0, 1) },
            new[] { TeamMemberDef.CreateTestUnit(UnitCode.Kobold, 1, new[] { SkillCode.Shared_Poison }, 0, 1) });
        BUnitModel fighter = combat.p1Team.units[0], kobold = combat.p2Team.units[0];
        fighter.stats.dodgeChance = 0f;
        kobold.stats.dodgeChance = 1f; // the fight lasts
        combat.turnBuilder.BuildFromSkillModel(kobold.activeSkills[0]).ApplyAll();
        BDOTCommand poison = fighter.turn.repeatTurnCommands.OfType<BDOTCommand>().Single();

        for (int turn = 0; turn < 10 && fighter.turn.repeatTurnCommands.Contains(poison); turn++) combat.StartNextTurn();
        Assert.DoesNotContain(poison, fighter.turn.repeatTurnCommands);
        Assert.Equal(3, poison.repeatCount); // its duration
        Assert.Equal(poison.repeatCount, poison.damage.Count);
        Assert.All(poison.damage, damage => Assert.True(damage > 0));
    }

    [Fact]
    public void TheSameSeedFightsTheSameBattleTwice_UntilOneSideFalls()
    {
        List<string> Fight(int seed)
        {
            BCombatModel combat = Combat(seed,
                new[] { Unit(UnitCode.Fighter, 3, 0, 1), Unit(UnitCode.Cleric, 3, 1, 1) },
                new[] { Unit(UnitCode.Bandit, 3, 0, 1), Unit(UnitCode.BanditArcher, 3, 1, 0) });
            List<string> log = new List<string>();
            BApplySkillModel turn;
            while ((turn = combat.StartNextTurn()) != null)
                log.Add(turn.owner.name + " " + turn.skillCode + " " + combat.p1Team.GetTotalHPMsg() + " " + combat.p2Team.GetTotalHPMsg());
            Assert.True(combat.p1Team.IsAlive() != combat.p2Team.IsAlive());
            return log;
        }
        List<string> first = Fight(11);
        Assert.True(first.Count > 3);
        Assert.Equal(first, Fight(11));
        Assert.NotEqual(first, Fight(12));
    }
}
