/*
 * The global art and sound asset (Resources "GlobalAssets", loaded by DataDefAsset.GetGlobalAssets):
 * sprite lists indexed by the number of an enum (rarity, currency, weapon and armour class, role,
 * feature, passive event), the sprites picked by kind and rarity (components, potions, boosters,
 * dialog icons, shop borders), the battle effect prefabs and boss art, the loot reward theme and the
 * audio library.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalAssets : ScriptableObject
{
    [System.Serializable]
    public class StunTypeEffect
    {
        public BStunType stunType;
        public Transform effectPrefab;
    }

    /// <summary>
    /// Battle effect prefabs and boss art.
    /// </summary>
    [System.Serializable]
    public class CombatAssets
    {
        public Transform agroPrefab;
        public Transform healthRegenPrefab;
        public Transform untargetablePrefab;
        public Transform bonusHealthPrefab;
        public Transform bonusHealthHitPrefab;
        public Transform bonusHealthBreakPrefab;
        public Transform reflectDamageEffectPrefab;
        public Transform poisonDOTEffectPrefab;
        public Transform shadowDOTEffectPrefab;
        public Transform endPolymorphPrefab;
        public Transform moveLeftPrefab;
        public Transform moveRightPrefab;
        public Transform fireOfRebirthPrefab;
        public Transform fireOfRebirthDeathPrefab;
        public Transform fireOfRebirthReviveHitPrefab;
        public Transform standardReviveHitPrefab;
        public Transform summonDragonMinionPrefab;
        public Transform summonCloudPrefab;
        public List<StunTypeEffect> stunTypeEffects = new List<StunTypeEffect>();
        public List<CombatBossDef> bossDefs = new List<CombatBossDef>();

        public StunTypeEffect GetStunTypeEffect(BStunType stunType)
        {
            return stunTypeEffects.Find((e) => { return e.stunType == stunType; });
        }

        /// <summary>
        /// Null for a boss without its own art.
        /// </summary>
        public CombatBossDef GetBossDef(UnitCode unitCode)
        {
            return bossDefs.Find((b) => { return b.unitCode == unitCode; });
        }
    }

    /// <summary>
    /// One sprite for each rarity (indexed by its number) of a potion type or booster kind.
    /// </summary>
    [System.Serializable]
    public class PotionSprites
    {
        public PotionType potionType;
        public Sprite[] raritySprites;
    }

    [System.Serializable]
    public class BoosterSprites
    {
        public CombineMenuType combineType;
        public Sprite[] raritySprites;
    }

    public AudioLibrary audioLibrary;
    public CombatAssets combat;
    public LootRewardTheme lootRewardTheme;

    public Color[] rarityColors;
    public Sprite[] rarityGemSprites;
    public Sprite[] rarityBannerSprites;
    public Sprite[] rarityIconBGSprites;
    public Sprite[] rarityIconBorders;
    public Sprite[] heroRaritySmallCircleSprites;
    public Sprite[] heroRarityLargeBorderSprites;
    public Sprite[] shopBorderSprites;
    public Sprite[] currencySprites;
    public Sprite[] weaponTypeSprites;
    public Sprite[] armorTypeSprites;
    public Sprite[] roleTypeSprites;
    public Sprite[] skillBGSprites;
    public Sprite[] mainMenuUnlockSprites;
    public Sprite[] passiveEventsIconSprites;
    public Sprite[] componentSprites;
    public Sprite[] dialogIconSprites;
    public Sprite selectPotionSprite;
    public Sprite selectPotionBgSprite;
    public List<PotionSprites> potionSprites = new List<PotionSprites>();
    public List<BoosterSprites> boosterSprites = new List<BoosterSprites>();

    public Sprite GetHeroRarityLargeBorderSprites(int rarity)
    {
        return heroRarityLargeBorderSprites[rarity];
    }

    public Sprite GetShopBorder(int rarity)
    {
        return shopBorderSprites[rarity];
    }

    public Sprite GetShopBorder(ShopBorderType borderType)
    {
        return GetShopBorder((int)borderType);
    }

    public Sprite GetComponentSprite(ComponentType componentType)
    {
        return componentSprites[(int)componentType];
    }

    public Sprite GetDialogIconSprite(BDialogIcon icon)
    {
        return dialogIconSprites[(int)icon];
    }

    public Sprite GetPotionSprite(PotionType potionType, Rarity rarity)
    {
        PotionSprites sprites = potionSprites.Find((p) => { return p.potionType == potionType; });
        return sprites == null ? null : sprites.raritySprites[(int)rarity];
    }

    public Sprite GetBoosterSprite(CombineMenuType combineType, Rarity rarity)
    {
        BoosterSprites sprites = boosterSprites.Find((b) => { return b.combineType == combineType; });
        return sprites == null ? null : sprites.raritySprites[(int)rarity];
    }
}
