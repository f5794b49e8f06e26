/*
 * Stands for a number of random adventure drops that are resolved only on conversion. Convert runs
 * one RollRandomLoot per unit. Each roll picks a loot category, rerolling categories the player
 * has not unlocked, or forces skill scrolls below a set lord level. RollLoot then fills a
 * temporary loot set with that category's reward. Every entry of the temporary set is converted
 * into the caller's set through its own Convert.
 */
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootRandomAdventureLootDrop : ILoot
{
    public int qty;

    public LootRandomAdventureLootDrop(int qty)
    {
        this.qty = qty;
    }
    #region ILoot methods

    public LootType GetLootType()
    {
        return LootType.RandomAdventureLootDrop;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef lootDef = new LootDef();
        lootDef.Init(GetLootType(), new int[] { qty });
        return lootDef;
    }
    public static ILoot FromRewardDef(LootDef from)
    {
        int quantity = from.intValues[0];
        LootRandomAdventureLootDrop loot = new LootRandomAdventureLootDrop(quantity);
        return loot;
    }

    /// <summary>
    /// Nothing is granted here; Convert must replace this entry with concrete loot first.
    /// </summary>
    public void Apply()
    {
        Debug.LogError("Can't apply random loot drop");
    }

    public bool Merge(ILoot combine)
    {
        // The cast requires the other entry to be of this same type. The quantities add, so drops
        // of 2 and 3 become one drop of 5.
        LootRandomAdventureLootDrop lootRandomAdventureLootDrop = (LootRandomAdventureLootDrop)combine;
        qty += lootRandomAdventureLootDrop.qty;
        return true;
    }

    /// <summary>
    /// Recipe drops unlock once the configured adventure is complete on Normal, Hard or Extreme.
    /// Each later difficulty is checked only when the earlier ones are not complete.
    /// </summary>
    private bool RecipeEnabled()
    {
        int adventureID = GameConstantsDef.Instance.startRecipeDropAfterAdventureID;
        bool unlocked = PlayerProfile.Instance.IsAdventureModeComplete(adventureID, Difficulty.Normal);

        if (!unlocked)
        {
            unlocked = PlayerProfile.Instance.IsAdventureModeComplete(adventureID, Difficulty.Hard);
        }

        if (!unlocked)
        {
            unlocked = PlayerProfile.Instance.IsAdventureModeComplete(adventureID, Difficulty.Extreme);
        }

        return unlocked;
    }

    private LootRollType RollValidLootType(LootSetConvertConfig config)
    {
        LootFormulaDef lootDef = DataAsset.Instance.def.loot;

        // Rolls a category for the adventure level, then rerolls by recursion until the player can
        // receive it. Recipes need RecipeEnabled, and monsters or defenses need the configured
        // lord level.
        LootRollType lootType = lootDef.RollLootType(config.adventureLevel);

        // Handle invalid loot types
        if (lootType == LootRollType.EquipmentRecipe && !RecipeEnabled())
        {
            return RollValidLootType(config);
        }

        if (lootType == LootRollType.Monster || lootType == LootRollType.Defenses)
        {
            if (PlayerProfile.Instance.lordLevel < GameConstantsDef.Instance.startMonsterDefenseLootDropLordLevel)
            {
                return RollValidLootType(config);
            }
        }

        return lootType;
    }

    public bool AddWeaponReward(LootSet newLS, LootSetConvertConfig config, bool isSpecial)
    {
        // The adventure level is capped before rolling: with a cap of 30, an adventure level of 40
        // rolls as 30. A null weapon returns false, and RollLoot then falls back to a fresh random
        // roll.
        int adventureLevel = Mathf.Min(config.adventureLevel, DataAsset.Instance.def.loot.cappedLootAdventureLevel);
        LootFormulaDef lootDef = DataAsset.Instance.def.loot;
        WeaponAsset weapon = lootDef.RollDropableWeapon(DataAsset.Instance, adventureLevel, isSpecial);
        if (weapon == null)
        {
            return false;
        }
        // This value is rolled from the capped adventure level and the weapon's min and max level,
        // and is passed to AddWeapon as its second argument.
        int qty = lootDef.RollEquipmentLevel(adventureLevel, weapon.minLevel, weapon.maxLevel);
        newLS.AddWeapon(weapon.code, qty);
        return true;
    }

    public bool AddArmorSetReward(LootSet newLS, LootSetConvertConfig config, bool isSpecial)
    {
        // Uses the same capping and null fallback as AddWeaponReward, but for armor sets.
        int adventureLevel = Mathf.Min(config.adventureLevel, DataAsset.Instance.def.loot.cappedLootAdventureLevel);
        LootFormulaDef lootDef = DataAsset.Instance.def.loot;
        ArmorSetAsset armorSet = lootDef.RollDropableArmorSet(DataAsset.Instance, adventureLevel, isSpecial);
        if (armorSet == null)
        {
            return false;
        }
        int qty = lootDef.RollEquipmentLevel(adventureLevel, armorSet.minLevel, armorSet.maxLevel);
        newLS.AddArmorSet(armorSet.code, qty);
        return true;
    }

    public void RollLoot(LootSet newLS2, LootSetConvertConfig config, LootRollType lootType)
    {
        LootFormulaDef lootDef = DataAsset.Instance.def.loot;
        

        // Rewards first go into a fresh LootSet built with the caller's loot source. They reach
        // newLS2 only through the conversion loop at the end.
        LootSet newLS = new LootSet(true, newLS2.lootSource);
        int adventureLevel = config.adventureLevel;

        switch (lootType)
        {
            case LootRollType.SkillScroll:
                {
                    newLS.AddRandomSkillScroll(SkillScrollType.None, 1);
                    break;
                }
            case LootRollType.EquipmentRecipe:
                {
                    // Recipes are not rolled here; the error is logged and a new random roll takes
                    // this roll's place.
                    Debug.LogError("Can't roll equipment recipe");
                    RollRandomLoot(newLS, config);
                    break;
                }
            case LootRollType.Equipment:
            {
                    EquipmentRollType equipmentRollType = lootDef.RollEquipmentType();
                    switch (equipmentRollType)
                    {
                        case EquipmentRollType.BaseArmorSet:
                        {
                            bool success = AddArmorSetReward(newLS, config, false);
                            // When no matching item is available, a fresh random roll writes into
                            // the temporary set. The final loop then converts that result again
                            // into newLS2.
                            if(!success) { RollRandomLoot(newLS, config); }
                            break;
                        }
                        case EquipmentRollType.SpecialArmorSet:
                        {
                            bool success = AddArmorSetReward(newLS, config, true);
                            if(!success) { RollRandomLoot(newLS, config); }
                            break;
                        }
                        case EquipmentRollType.BaseWeapon:
                        {
                            bool success = AddWeaponReward(newLS, config, false);
                            if(!success) { RollRandomLoot(newLS, config); }
                            break;
                        }
                        case EquipmentRollType.SpecialWeapon:
                        {
                            bool success = AddWeaponReward(newLS, config, true);
                            if(!success) { RollRandomLoot(newLS, config); }
                            break;
                        }
                        default:
                        {
                            Debug.LogError("Unknown roll type? " + equipmentRollType);
                            break;
                        }
                    }
                    break;
                }
            case LootRollType.Component:
                {
                    ComponentWeight componentWeight = lootDef.RollComponent(config.adventureLevel);
                    newLS.AddComponent(componentWeight.component, componentWeight.GetQty(config.adventureLevel));
                    break;
                }
            case LootRollType.SoulStone:
                {
                    newLS.AddSoulStone(UnitCode.None, 1);
                    break;
                }
            case LootRollType.Monster:
                {
                    newLS.AddMonster(UnitCode.None, 0);
                    break;
                }
            case LootRollType.Defenses:
                {
                    DefenseRollType defensesRollType = lootDef.RollDefenseType();
                    newLS.AddDefense(UnitCode.None, 0);
                    break;
                }
            case LootRollType.SkillPoints:
                {
                    // Uses the uncapped adventure level. Random.Range with int bounds excludes the
                    // upper bound, so the bonus is 1 to 6; at level 10 the amount is 31 to 36.
                    int amount = adventureLevel * 3 + UnityEngine.Random.Range(1, 7);
                    newLS.AddSkillPoints(amount);
                    break;
                }
            case LootRollType.ArtisanPoints:
                {
                    int amount = DataAsset.Instance.def.loot.RollArtisanPoints(adventureLevel);
                    newLS.AddArtisanTrainingPoints(amount, 0);
                    break;
                }
            default:
                {
                    Debug.LogError("Invalid loot type " + lootType);
                    break;
                }
        }

        // Each entry added above is converted into the caller's set. Nothing in the temporary set
        // reaches newLS2 any other way.
        foreach (ILoot loot in newLS.loot)
        {
            loot.Convert(newLS2, config);
        }
    }

    private void RollRandomLoot(LootSet newLS, LootSetConvertConfig config)
    {
        LootRollType lootType = RollValidLootType(config);

        // At or below this lord level the category is forced to SkillScroll. This happens after
        // RollValidLootType has already run and rerolled.
        if (PlayerProfile.Instance.lordLevel <= DataAsset.Instance.def.loot.alwaysRollSkillScrollForPartyBeforeLordLevel)
        {
            lootType = LootRollType.SkillScroll;
        }

        RollLoot(newLS, config, lootType);
    }

    public void Convert(LootSet newLS, LootSetConvertConfig config)
    {
        // Each unit is an independent roll: qty 0 adds nothing, and qty 3 can yield three
        // different categories.
        for (int i = 0; i < qty; i++)
        {
            RollRandomLoot(newLS, config);
        }
    }
    public int GetQuantity()
    {
        return qty;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.RandomLootDrops.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }
    #endregion

    #region Ui
    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[1];
    }
    public Sprite[] GetSprites()
    {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[] { lootRewardTheme.randomLootDropSprite };
    }

    public string GetItemTitle()
    {
        return string.Empty;
    }

    public string GetItemMessage()
    {
        return Localization.Instance.GetText("LootItem.RandomLootDrops.Name");
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
    #endregion
}
