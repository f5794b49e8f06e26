/*
 * Holds one monster reward, either fully specified or left partly open for Convert to resolve. A
 * monster code of None makes Convert roll a monster for the adventure level. A level of zero or
 * less makes it roll a drop level for the given monster; otherwise both values are copied as they
 * are. Apply adds the stored monster and level straight to the profile, and Merge always refuses.
 * The LootDef form stores the code and then the level.
 */
using UnityEngine;

public class LootMonster : ILoot {
    public UnitCode monsterCode;
    public int monsterLevel;

    public LootMonster(UnitCode monsterCode, int monsterLevel) {
        this.monsterCode = monsterCode;
        this.monsterLevel = monsterLevel;
    }

    public UnitAsset GetMonster() {
        return DataAsset.Instance.def.GetUnit(monsterCode);
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.Monster;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), (int)monsterCode, monsterLevel);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        UnitCode monsterCode = (UnitCode)from.intValues[0];
        int level = from.intValues[1];
        LootMonster instance = new LootMonster(monsterCode, level);
        return instance;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.AddMonster(GetMonster(), monsterLevel);
    }

    public bool Merge(ILoot combine) {
        //Not merge what's already given
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        // The config level is capped by cappedLootAdventureLevel; for example, a config level of
        // 40 with a cap of 30 rolls at 30.
        int adventureLevel = Mathf.Min(config.adventureLevel, DataAsset.Instance.def.loot.cappedLootAdventureLevel);
        if (monsterCode == UnitCode.None) {
            // A missing level only logs an error, and rolling still goes ahead.
            if(config.adventureLevel <= 0) {
                Debug.LogError("Adventure level required");
            }
            LootFormulaDef loot = DataAsset.Instance.def.loot;
            UnitAsset unitAsset = loot.RollMonster(adventureLevel);

            // When no monster can be rolled, the reward turns into one random adventure loot drop
            // instead.
            if (unitAsset == null) {
                LootRandomAdventureLootDrop reward = new LootRandomAdventureLootDrop(1);
                reward.Convert(newRS, config);
                return;
            }

            // The drop level is derived from the adventure level, within the rolled monster's own
            // minimum and maximum levels.
            int unitLevel = loot.GetUnitDropLevel(adventureLevel, unitAsset.minLevel, unitAsset.maxLevel);

            newRS.AddMonster(unitAsset.unitCode, unitLevel);
        } else if (monsterLevel <= 0) {
            if (adventureLevel <= 0) {
                Debug.LogError("Adventure level required");
            }
            UnitAsset monster = DataAsset.Instance.def.GetUnit(monsterCode);
            // An unknown monster code logs an error and adds nothing.
            if (monster == null) {
                Debug.LogError("Monster with unitcode:" + monsterCode + " doesnt exist");
                return;
            }

            LootFormulaDef loot = DataAsset.Instance.def.loot;
            int unitLevel = loot.GetUnitDropLevel(adventureLevel, monster.minLevel, monster.maxLevel);
            newRS.AddMonster(monsterCode, unitLevel);
        } else {
            // A positive level is used unchanged, without checking it against the monster's range.
            newRS.AddMonster(monsterCode, monsterLevel);
        }
    }

    public int GetQuantity() {
        return 1;
    }

    public string GetName() {
        return GetMonster().UnitName;
    }

    public int GetLevel() {
        return monsterLevel;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        LootItemSpriteLayout[] ret = {
            LootItemSpriteLayout.Bg,
            LootItemSpriteLayout.Icon,
            LootItemSpriteLayout.Border
        };
        return ret;
    }

    public Sprite[] GetSprites() {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        UnitAsset unitAsset = GetMonster();
        
        GlobalAssets GA = DataAsset.Instance.def.globalAssets;
        // Layers the rarity background, the monster icon and the rarity border, matching the
        // three-entry order of GetLayouts.
        Sprite[] ret = {
            GA.rarityIconBGSprites[(int)unitAsset.rarity],
            unitAsset.icon,
            GA.rarityIconBorders[(int)unitAsset.rarity]
        };
        return ret;
    }

    public string GetItemTitle() {
        return Localization.Instance.GetText("LootItem.Monster.Title");
    }

    public string GetItemMessage() {
        UnitAsset unitAsset = GetMonster();
        return Localization.Instance.GetFormatedText("LootItem.Monster.Message", new string[] { "Level", "UnitName" }, new string[] { monsterLevel.ToString(), unitAsset.UnitName });        
    }

    public string GetItemDescription() {
        return string.Empty;
    }
    #endregion ILoot
}
