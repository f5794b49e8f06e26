/*
 * Holds qty item boosters of one combine menu type, rarity and level. The LootDef form stores
 * type, rarity, level and qty in that order. Convert copies all four into another LootSet, and
 * Apply adds one booster to the profile per unit of qty. Merge always refuses, so boosters stay
 * apart even when every field matches. The display layers a rarity background, a booster sprite
 * chosen by type and rarity, and a rarity border; the message fills level, rarity and booster name
 * into a localized or built-in template.
 */
using UnityEngine;

public class LootItemBooster : ILoot {
    public CombineMenuType combineType;
    public Rarity rarity;
    public int level;
    public int qty;

    public LootItemBooster(CombineMenuType combineType, Rarity rarity, int level, int qty) {
        this.combineType = combineType;
        this.rarity = rarity;
        this.level = level;
        this.qty = qty;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.ItemBooster;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), (int)combineType, (int)rarity, level, qty);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        CombineMenuType combineType = (CombineMenuType)from.intValues[0];
        Rarity rarity = (Rarity)from.intValues[1];
        int level = from.intValues[2];
        int qty = 1;
        // A def with only three values reads as a single booster.
        if (from.intValues.Length >= 4) {
            qty = from.intValues[3];
        }
        LootItemBooster instance = new LootItemBooster(combineType, rarity, level, qty);
        return instance;
    }

    public void Apply() {
        // Boosters are added one at a time, so a qty of 0 or less adds none.
        for (int i = 0; i < qty; i++) {
            Secure.PlayerProfile.Instance.AddItemBooster(combineType, rarity, level);
        }    
    }

    public bool Merge(ILoot combine) {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {        
        newRS.AddItemBooster(combineType, rarity, level, qty);
    }

    public int GetQuantity() {
        return qty;
    }

    public string GetName() {
        switch(combineType) {
            case CombineMenuType.Armor:
                return Localization.Instance.GetText("LootItem.ItemBooster.Armor.Name");
            case CombineMenuType.Weapons:
                return Localization.Instance.GetText("LootItem.ItemBooster.Weapon.Name");
            case CombineMenuType.Monsters:
                return Localization.Instance.GetText("LootItem.ItemBooster.Monster.Name");
            case CombineMenuType.Defenses:
                return Localization.Instance.GetText("LootItem.ItemBooster.Defense.Name");
        }
        // Combine types without a case get an empty name, which also empties the title and the
        // BoosterType part of the message.
        return string.Empty;
    }

    public int GetLevel() {
        return level;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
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
        GlobalAssets GA = DataAsset.Instance.def.globalAssets;
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        // Both rarity arrays are indexed by the rarity's int value, so every rarity used needs an
        // entry in each array.
        Sprite[] ret = {
            GA.rarityIconBGSprites[(int)rarity],
            DataAsset.Instance.def.globalAssets.GetBoosterSprite(combineType, rarity),
            GA.rarityIconBorders[(int)rarity]
        };
        return ret;
    }

    /// <summary>
    /// The title repeats the booster's name, whereas most loot types here return an empty title.
    /// </summary>
    public string GetItemTitle() {
        return GetName();
    }

    //Level [Level] [Rarity] [BoosterType]
    //Nivel [Level] [Rarity] de [BoosterType]
    public string GetItemMessage() {
       // Uses the localized template when the key exists; otherwise the built-in English template
       // below is filled with the same three values.
       if(Localization.Instance.HasKey("LootItem.ItemBooster.MessagePopup")) {
            return Localization.Instance.GetFormatedText("LootItem.ItemBooster.MessagePopup", new string[] { "Level", "Rarity", "BoosterType" }, new string[] { GetLevel().ToString(), RarityParser.ToString(rarity), GetName() });
       } else {
            //NOTE: Due to [Rarity] being an already unpopulated Loc string, its impossible check them individually for TestFormatedText and remove the others Loc missing text warning
            return Localization.Instance.TestFormatedText("Level [Level] [Rarity] [BoosterType]", new string[] { "Level", "Rarity", "BoosterType" }, new string[] { GetLevel().ToString(), RarityParser.ToString(rarity), GetName() });
       }
    }

    public string GetItemDescription() {
        return string.Empty;
    }
    #endregion ILoot
}
