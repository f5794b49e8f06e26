/*
 * Unlocks a crafting recipe identified by a type number and a code whose meaning depends on that
 * type. Type 0 reads the code as a weapon, type 1 as an armor set and type 2 as a unit.
 * GetSprites, GetItemTitle and GetItemMessage each branch on these three values. Convert copies
 * the pair unchanged into the new loot set, and Apply records the recipe as discovered in the
 * player's crafting data. The pair is serialized as two integers, type first.
 */
using UnityEngine;

/// <summary>
/// Reward that would unlock an item to the crafting center
/// </summary>
public class LootRecipe : ILoot {
    /// <summary>
    /// Only 0, 1 and 2 are handled by the display methods; any other value gives a null extra icon
    /// and the text "Error".
    /// </summary>
    public int recipeType;
    public int recipeCode;

    public LootRecipe(int recipeType,  int recipeCode) {
        this.recipeType = recipeType;
        this.recipeCode = recipeCode;
    }

    public LootType GetLootType()
    {
        return LootType.Recipe;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        var rd = new LootDef();
        rd.Init(GetLootType(), new int[] { recipeType, recipeCode });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        var type = from.intValues[0];
        var code = from.intValues[1];
        var reward = new LootRecipe(type,code);

        return reward;
    }

    public void Apply()
    {
        // Passes both values to DiscoverRecipe; no check against recipes the player already knows
        // is made here.
        Secure.PlayerProfile.Instance.crafting.DiscoverRecipe(recipeType, recipeCode);
    }

    public bool Merge(ILoot combine)
    {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddRecipe(recipeType, recipeCode);
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.Recipe.Name", null);
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        // The three layouts pair with the three sprites from GetSprites in order: background,
        // recipe badge, then the item's own icon.
        return new LootItemSpriteLayout[]
        {
            LootItemSpriteLayout.RecipeBg,
            LootItemSpriteLayout.RecipeIcon,
            LootItemSpriteLayout.Icon,
        };
    }

    public Sprite[] GetSprites()
    {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        var loot = this;
        Sprite extraIcon = null;
        if (loot.recipeType == 0)//weapon
        {
            // For example, recipeType 0 casts recipeCode to a WeaponCode and shows that weapon's
            // icon on top of the recipe badge.
            extraIcon = DataAsset.Instance.def.GetWeapon((WeaponCode)loot.recipeCode).icon;
        }
        else if (loot.recipeType == 1)
        {
            extraIcon = DataAsset.Instance.def.GetArmorSet((ArmorSetCode)loot.recipeCode).icon;
        }
        else if (loot.recipeType == 2) {
            extraIcon = DataAsset.Instance.def.GetUnit((UnitCode)loot.recipeCode).icon;
        }

        return new Sprite[]
        {
         assets.recipeBg,assets.recipeIcon,extraIcon
        };
    }

    public string GetItemTitle() {
        if (recipeType == 0) {
            return Localization.Instance.GetText("LootItem.Recipe.WeaponTitle", null);
        } else if (recipeType == 1) {
            return Localization.Instance.GetText("LootItem.Recipe.ArmorTitle", null);
        } else if (recipeType == 2) {
            return Localization.Instance.GetText("LootItem.Recipe.MachineTitle", null);
        }

        return "Error";
    }

    public string GetItemMessage() {
        if (recipeType == 0) {
            return DataAsset.Instance.def.GetWeapon((WeaponCode)recipeCode).WeaponName;
        } else if (recipeType == 1) {
            return DataAsset.Instance.def.GetArmorSet((ArmorSetCode)recipeCode).ArmorSetName;
        } else if (recipeType == 2) {
            return DataAsset.Instance.def.GetUnit((UnitCode)recipeCode).UnitName;
        }

        return "Error";
    }

    public string GetItemDescription() {
        return string.Empty;
    }
}
