/*
 * Holds a loot entry in plain form: a LootType and an int array whose meaning each loot class
 * defines. ToTypedReward dispatches on the type to that class's FromRewardDef, the reverse of its
 * ToRewardDef, and LootSet copies entries through this round trip. Clone copies the array deeply.
 * Write and Read use a compact binary layout that must stay in step between the two.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Lets Unity's serializer store the two public fields.
/// </summary>
[System.Serializable]
public class LootDef {
    public LootType
        type;
    public int[] intValues;

    public LootDef() {}

    /// <summary>
    /// With params, callers can pass values inline, as LootArmorSet does with code and level. An
    /// existing array passed in is stored by reference, not copied, so later changes to it show
    /// through here.
    /// </summary>
    public void Init( LootType type, params int[] intValues ) {
        this.type = type;
        this.intValues = intValues;
    }

    /// <summary>
    /// Each case hands this def to the class that owns the int layout for that type, so a new
    /// LootType needs a case here to round-trip. A type without a case is logged and null is
    /// returned. Callers such as the LootSet constructor add whatever comes back.
    /// </summary>
    public ILoot ToTypedReward() {
        switch (type) {
            case LootType.FixedSkillScroll:
                return LootFixedSkillScroll.FromRewardDef( this );
            case LootType.RandomSkillScroll:
                return LootRandomSkillScroll.FromRewardDef( this );
            case LootType.HeroRandomSkillScroll:
                return LootHeroRandomSkillScroll.FromRewardDef( this );
            case LootType.SkillPoints:
                return LootSkillPoints.FromRewardDef( this );
            case LootType.RawWeapon:
                return LootRawWeapon.FromRewardDef( this );
            case LootType.Weapon:
                return LootWeapon.FromRewardDef( this );
            case LootType.Gold:
                return LootGold.FromRewardDef( this );
            case LootType.HeroPortal:
                return LootHeroPortal.FromRewardDef( this );
            case LootType.TrainingPoints:
                return LootTrainingPoints.FromRewardDef( this );
            case LootType.ArtisanTrainingPoints:
                return LootArtisanTrainingPoints.FromRewardDef( this );
            case LootType.DungeonKeys:
                return LootDungeonKeys.FromRewardDef( this );
            case LootType.GuildMarks:
                return LootGuildMarks.FromRewardDef( this );
            case LootType.RandomAdventureLootDrop:
                return LootRandomAdventureLootDrop.FromRewardDef( this );
            case LootType.EventPoints:
                return LootEventPoints.FromRewardDef( this );
            case LootType.WizardTowerTickets:
                return LootWizardTowerTickets.FromRewardDef( this );
            case LootType.ArmorSet:
                return LootArmorSet.FromRewardDef( this );
            case LootType.Component:
                return LootComponent.FromRewardDef( this );
            case LootType.Defense:
                return LootDefense.FromRewardDef( this );
            case LootType.Food:
                return LootFood.FromRewardDef( this );
            case LootType.Hero:
                return LootHero.FromRewardDef( this );
            case LootType.StarterHero:
                return LootStarterHero.FromRewardDef( this );
            case LootType.Monster:
                return LootMonster.FromRewardDef( this );
            case LootType.Platinum:
                return LootPlatinum.FromRewardDef( this );
            case LootType.SoulStone:
                return LootSoulStone.FromRewardDef( this );
            case LootType.HeroicMissionSoulStone:
                return LootHeroicMissionSoulStone.FromRewardDef( this );
            case LootType.GoldMultiplier:
                return LootGoldMultiplier.FromRewardDef( this );
            case LootType.ArtisanPointsMultiplier:
                return LootArtisanMultiplier.FromRewardDef( this );
            case LootType.TrainingPointsMultiplier:
                return LootTrainingPointsMultiplier.FromRewardDef( this );
            case LootType.FoodMultiplier:
                return LootFoodMultiplier.FromRewardDef( this );
            case LootType.SkillPointsMultiplier:
                return LootSkillPointsMultiplier.FromRewardDef( this );
            case LootType.KeeperXP:
                return LootKeeperXP.FromRewardDef( this );
            case LootType.BattleKey:
                return LootBattleKeys.FromRewardDef( this );
            case LootType.SkillTome:
                return LootSkillTome.FromRewardDef( this );
            case LootType.GuildShopResourcesPack:
                return LootGuildShopResourcesPack.FromRewardDef( this );
            case LootType.BattleChest:
                return LootBattleChest.FromRewardDef( this );
            case LootType.Recipe:
                return LootRecipe.FromRewardDef( this );
            case LootType.TowerTrophies:
                return LootTowerTrophies.FromRewardDef( this );
            case LootType.Valor:
                return LootValor.FromRewardDef( this );
            case LootType.Prestige:
                return LootPrestige.FromRewardDef( this );
            case LootType.CatacombMap:
                return LootCatacombMap.FromRewardDef( this );
            case LootType.Skin:
                return LootSkin.FromRewardDef( this );
            case LootType.ItemBooster:
                return LootItemBooster.FromRewardDef( this );
            case LootType.DailyGemsPack:
                return LootDailyGemsPack.FromRewardDef( this );
            case LootType.Potion:
                return LootPotion.FromRewardDef( this );
            case LootType.MysteryPotion:
                return LootMysteryPotion.FromRewardDef( this );
            case LootType.RandomWeapon:
                return LootRandomWeapon.FromRewardDef( this );
            case LootType.RandomArmor:
                return LootRandomArmor.FromRewardDef( this );
            case LootType.RandomDefense:
                return LootRandomDefense.FromRewardDef( this );
            case LootType.RandomMonster:
                return LootRandomMonster.FromRewardDef( this );
            default:
                Debug.LogError( "Unknown type " + type );
                return null;
        }
    }

    /// <summary>
    /// Copies the array element by element so the clone and the original can change independently;
    /// a null intValues throws here.
    /// </summary>
    public LootDef Clone() {
        LootDef nue = new LootDef();
        nue.type = type;
        nue.intValues = new int[intValues.Length];

        for (int i = 0; i < intValues.Length; i++) {
            nue.intValues[i] = intValues[i];
        }

        return nue;
    }

    /// <summary>
    /// Layout is the type as a 16-bit value, the count as one byte, then each value as a 32-bit
    /// int. Because the count is a single byte, a def must hold at most 255 values to be read back
    /// intact.
    /// </summary>
    public void Write( BinaryWriter writer ) {
        writer.Write( (short) type );

        writer.Write( (byte) intValues.Length );

        foreach (int intValue in intValues) {
            writer.Write( intValue );
        }
    }

    /// <summary>
    /// Mirrors Write field for field, so the reader must sit at the start of a def written by
    /// Write. intValues is replaced with a new array of the stored length.
    /// </summary>
    public void Read( BinaryReader reader, int version ) {
        type = (LootType) reader.ReadInt16();

        int len = reader.ReadByte();

        intValues = new int[len];

        for (int i = 0; i < len; i++) {
            intValues[i] = reader.ReadInt32();
        }
    }
}
