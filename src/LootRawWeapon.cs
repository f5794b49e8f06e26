/*
 * Gives one specific weapon whose level is settled only when the loot is converted. Convert looks
 * up the weapon, rolls a level from the adventure level within the weapon's own min and max, and
 * lets the convert config adjust that level. It then adds the result to the new loot set, but when
 * the max-level flag is set a fixed level replaces the roll. Apply only logs an error, so this
 * loot must go through Convert.
 */
using UnityEngine;

/// <summary>
/// Loot that contain a weapon 
/// Item will only be equiped if there is a free slot. Else it will be stored
/// </summary>
public class LootRawWeapon : ILoot
{
    public WeaponCode weaponCode;
    /// <summary>
    /// Converts the weapon to max level and special material
    /// </summary>
    public bool isMaxLevelSuperWeapon;

    public LootRawWeapon(WeaponCode weaponCode, bool isMaxLevelSuperWeapon)
    {
        this.weaponCode = weaponCode;
        this.isMaxLevelSuperWeapon = isMaxLevelSuperWeapon;
    }

    public WeaponAsset GetWeapon() {
        return DataAsset.Instance.def.GetWeapon(weaponCode);
    }

    public LootType GetLootType()
    {
        return LootType.RawWeapon;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        var rd = new LootDef();
        // The flag is stored as 1 or 0 in the second slot, and FromRewardDef treats only the value
        // 1 as set.
        rd.Init(GetLootType(), new int[] { (int)weaponCode, isMaxLevelSuperWeapon ? 1 : 0 });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        var code = (WeaponCode)from.intValues[0];
        var isSuper = from.intValues[1] == 1;
        var reward = new LootRawWeapon(code, isSuper);

        return reward;
    }

    public void Apply()
    {
        Debug.LogError("Cannot apply RewardRawWeapon");
    }

    public bool Merge(ILoot combine)
    {
        return false;
    }


    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        var weapon = DataAsset.Instance.def.GetWeapon(weaponCode);
        if (weapon == null)
        {
            // An unknown weapon code adds nothing to the new set.
            return;
        }

        var level = DataAsset.Instance.def.loot.RollEquipmentLevel(config.adventureLevel, weapon.minLevel, weapon.maxLevel);
        level = config.ModifyLootDropLevel(level);

        if (isMaxLevelSuperWeapon) {
            // This is set after the config adjustment, so the flag always overrides both the roll
            // and the modifier.
            level = 50;
        }

        newRS.AddWeapon(weaponCode, level);
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return GetWeapon().WeaponName;
    }

    public int GetLevel()
    {
        // Returns zero because the level is only decided in Convert.
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[]
        {
           default(LootItemSpriteLayout)
        };
    }

    public Sprite[] GetSprites()
    {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;

        return new Sprite[]
        {
         GetWeapon().icon,
        };
    }

    public string GetItemTitle() {
        return string.Empty;
    }

    public string GetItemMessage() {
        return GetName();
    }

    public string GetItemDescription() {
        return string.Empty;
    }
}
