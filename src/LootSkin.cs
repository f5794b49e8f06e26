/*
 * Gives a particular skin for a particular hero. Convert copies the hero and skin codes into the
 * new loot set, and Apply gifts the skin to the player's own copy of that hero. The display
 * methods use the hero asset's rarity for the background and border, and the skin's own icon for
 * the middle layer.
 */
using UnityEngine;

public class LootSkin : ILoot {
    public UnitCode heroCode;
    public UnitSkin skinCode;

    public LootSkin(UnitCode heroCode, UnitSkin skinCode) {
        this.heroCode = heroCode;
        this.skinCode = skinCode;
    }

    public UnitAsset GetHero() {
        return DataAsset.Instance.def.GetUnit(heroCode);
    }

    public LootType GetLootType() {
        return LootType.Skin;
    }


    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef() {
        var rd = new LootDef();
        // The hero code goes first and the skin code second, which is the order FromRewardDef
        // reads them in.
        rd.Init(GetLootType(), new int[] { (int)heroCode,(int)skinCode});
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from) {
        var heroCode = (UnitCode)from.intValues[0];
        var skinCode = (UnitSkin)from.intValues[1];
        LootSkin reward = new LootSkin(heroCode, skinCode);

        return reward;
    }

    public void Apply() {
        var hero = Secure.PlayerProfile.Instance.GetHero(heroCode);
        // A player who does not own the hero gets nothing, and the skin is dropped without any
        // message.
        if (hero == null) {
            return;
        }
        hero.GiftSkin(skinCode);
    }

    public bool Merge(ILoot combine) {
        // Skins never merge, so each one stays a separate entry.
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddSkin(heroCode, skinCode);
    }

    public int GetQuantity() {
        return 1;
    }

    public string GetName() {
        return GetHero().UnitName;
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        return new LootItemSpriteLayout[]
        {
            LootItemSpriteLayout.Bg,
            LootItemSpriteLayout.Icon,
            LootItemSpriteLayout.Border,
        };
    }

    public Sprite[] GetSprites() {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        var hero = GetHero();
        var gAssets = DataAsset.Instance.def.globalAssets;
        // The hero's rarity is used as an index into the global background and border arrays, so
        // it must fall within both.
        return new Sprite[]
        {
            gAssets.rarityIconBGSprites[(int)hero.rarity],
            hero.GetIcon(skinCode),
            gAssets.rarityIconBorders[(int)hero.rarity],
        };
    }

    public string GetItemTitle() {
        return Localization.Instance.GetText("LootItem.HeroSkin.Title", null);
    }

    public string GetItemMessage() {
        var heroAsset = GetHero();
        // The UnitName and Skin keys are filled with the hero's name and the chosen skin's name.
        return Localization.Instance.GetFormatedText("LootItem.HeroSkin.Message",
            new string[] { "UnitName", "Skin" },
            new string[] { heroAsset.UnitName, heroAsset.GetSkinName(skinCode) });
    }

    public string GetItemDescription() {
        return string.Empty;
    }
}
