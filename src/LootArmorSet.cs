/*
 * Represents one armor set reward as an ILoot: a set code plus a level, stored in a LootDef as two
 * ints and rebuilt from it by FromRewardDef. Convert fills in a missing level before the entry is
 * added to a converted LootSet. Apply grants the set to the player profile. The other methods
 * supply names, sprites and text for display.
 */
using System;
using UnityEngine;
using Secure;

public class LootArmorSet : ILoot {
    public ArmorSetCode armorSetCode;
    public int level;

    public LootArmorSet( ArmorSetCode armorSetCode, int level ) {
        this.armorSetCode = armorSetCode;
        this.level = level;
    }

    public LootType GetLootType() {
        return LootType.ArmorSet;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef newRD = new LootDef();
        // The intValues layout is fixed: index 0 holds the set code and index 1 the level, the
        // same positions FromRewardDef reads.
        newRD.Init( GetLootType(), new int[] { (int) armorSetCode, level } );
        return newRD;
    }

    public static ILoot FromRewardDef( LootDef from ) {
        // Needs at least two values; a shorter array throws IndexOutOfRangeException.
        int level = from.intValues[1];
        ArmorSetCode armorSetCode = (ArmorSetCode) from.intValues[0];

        LootArmorSet nr = new LootArmorSet( armorSetCode, level );
        return nr;
    }

    public ArmorSetAsset GetArmorSet() {
        return DataAsset.Instance.def.GetArmorSet( armorSetCode );
    }

    public void Apply() {
        PlayerProfile.Instance.AddArmor( GetArmorSet().code, level );
    }

    /// <summary>
    /// Returning false keeps each armor set as its own entry when LootSet.Merge pairs entries of
    /// the same type.
    /// </summary>
    public bool Merge( ILoot combine ) {
        return false;
    }

    public void Convert( LootSet newRS, LootSetConvertConfig config ) {
        if (armorSetCode == ArmorSetCode.None) {
            Debug.LogError( "Invalid armorset code: None" );
            return;
        }

        // A level of zero or less means no level has been rolled yet. The roll is also stored on
        // this instance, so a second Convert reuses it. For example, a roll of 5 becomes 4 after
        // ModifyLootDropLevel, and a roll of 1 stays 1.
        if (level <= 0) {
            ArmorSetAsset armorSetAsset = DataAsset.Instance.def.GetArmorSet( armorSetCode );
            level = DataAsset.Instance.def.loot.RollEquipmentLevel( config.adventureLevel, armorSetAsset.minLevel, armorSetAsset.maxLevel );
            level = config.ModifyLootDropLevel( level );
        }

        newRS.AddArmorSet( armorSetCode, level );
    }

    public int GetQuantity() {
        return 1;
    }

    public string GetName() {
        if (armorSetCode == ArmorSetCode.None) {
            return "None";
        }
        return GetArmorSet().ArmorSetName;
    }

    public int GetLevel() {
        return level;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        return new LootItemSpriteLayout[] { LootItemSpriteLayout.Bg, LootItemSpriteLayout.Icon, LootItemSpriteLayout.Border };
    }

    public Sprite[] GetSprites() {
        ArmorSetAsset armorSetAsset = GetArmorSet();
        GlobalAssets globalAssets = DataAsset.Instance.def.globalAssets;
        // The order matches GetLayouts (background, icon, border), and both frames are picked by
        // the rarity's integer value.
        return new Sprite[] {
            globalAssets.rarityIconBGSprites[(int) armorSetAsset.rarity],
            armorSetAsset.icon,
            globalAssets.rarityIconBorders[(int) armorSetAsset.rarity]
        };
    }

    public string GetItemTitle() {
        return GetArmorSet().ArmorSetName;
    }

    public string GetItemMessage() {
        return Localization.Instance.GetFormatedText( "LootItem.ArmorSet.Message", new string[] { "Level", "ArmorSetName" }, new string[] { GetLevel().ToString(), GetArmorSet().ArmorSetName } );
    }

    public string GetItemDescription() {
        return string.Empty;
    }
}
