/*
 * Loot for one weapon, given by code and level. It is stored in a LootDef as [weaponCode, level].
 * A level of zero or below means the level is rolled when Convert runs, based on the adventure
 * level and the weapon's own level range. The display methods look up the WeaponAsset for the code
 * to get its name, icon and rarity art.
 */
using System;
using UnityEngine;

public class LootWeapon : ILoot
{
    public WeaponCode weaponCode;
    public int level;

    public LootWeapon(WeaponCode weaponCode, int level)
    {
        this.weaponCode = weaponCode;
        this.level = level;
    }

    public WeaponAsset GetWeapon()
    {
        return DataAsset.Instance.def.GetWeapon(weaponCode);
    }

    public LootType GetLootType()
    {
        return LootType.Weapon;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();

        def.Init(
            GetLootType(),
            (int)weaponCode,
            level
        );

        return def;
    }

    /// <summary>
    /// Reads the values in the same order ToRewardDef writes them: code first, then level.
    /// </summary>
    public static ILoot FromRewardDef(LootDef from)
    {
        WeaponCode weaponCode = (WeaponCode)from.intValues[0];
        int level = from.intValues[1];

        LootWeapon result = new LootWeapon(weaponCode, level);

        return result;
    }

    public void Apply()
    {
        Secure.PlayerProfile.Instance.AddWeapon(weaponCode, level);
    }

    /// <summary>
    /// Never combines entries: each weapon stays a separate reward.
    /// </summary>
    public bool Merge(ILoot combine)
    {

        return false;
    }

    /// <summary>
    /// A None code logs an error and adds nothing to the new set.
    /// </summary>
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        if (weaponCode == WeaponCode.None)
        {
            Debug.LogError("Invalid weaponCode code: None");
            return;
        }

        // The rolled level is written back to this.level, so a later Convert reuses it instead of
        // rolling again. The roll uses the weapon's minLevel and maxLevel, and then the config may
        // adjust the result.
        if (level <= 0)
        {
            WeaponAsset weaponAsset = DataAsset.Instance.def.GetWeapon(weaponCode);
            level = DataAsset.Instance.def.loot.RollEquipmentLevel(config.adventureLevel, weaponAsset.minLevel, weaponAsset.maxLevel);
            level = config.ModifyLootDropLevel(level);
        }

        newRS.AddWeapon(weaponCode, level);
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        // Only the name has a "None" fallback; the title, message and sprites all look the weapon
        // up directly.
        if (weaponCode == WeaponCode.None)
        {
            return "None";
        }

        return this.GetWeapon().WeaponName;
    }

    public int GetLevel()
    {
        return level;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[]
        {
            LootItemSpriteLayout.Bg,
            LootItemSpriteLayout.Icon,
            LootItemSpriteLayout.Border,
        };
    }

    /// <summary>
    /// The rarity value indexes both rarity arrays. The array order must match GetLayouts:
    /// background, icon, border.
    /// </summary>
    public Sprite[] GetSprites()
    {
        GlobalAssets globalAssets = DataAsset.Instance.def.globalAssets;

        WeaponAsset weaponAsset = this.GetWeapon();
        return new Sprite[]
        {
            globalAssets.rarityIconBGSprites[(int)weaponAsset.rarity],
            weaponAsset.icon,
            globalAssets.rarityIconBorders[(int)weaponAsset.rarity],
        };
    }

    public string GetItemTitle()
    {
        return this.GetWeapon().WeaponName;
    }

    public string GetItemMessage()
    {
        // Fills the Level and WeaponName placeholders of the localized message.
        return Localization.Instance.GetFormatedText("LootItem.Weapon.Message", new string[] { "Level", "WeaponName" }, new string[] { this.GetLevel().ToString(), this.GetWeapon().WeaponName });
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }

}
