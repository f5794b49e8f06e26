/*
 * Gives soul stones for one hero, or for a hero picked at conversion time when the code is None.
 * Convert settles which hero gets the stones. If the player lacks that hero, the first stone
 * becomes the hero itself, and stones beyond what the hero can still use are turned into gold.
 * Apply adds the stored quantity straight to the profile without those checks, and Merge sums
 * quantities only for the same hero. ToRewardDef writes the hero and the quantity, and
 * FromRewardDef also accepts a form with one value, which means a quantity of 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward that would give soul stones, for a specific hero
/// </summary>
public class LootSoulStone : ILoot {
    public UnitCode heroCode;
    public int qty;

    public LootSoulStone(UnitCode heroCode, int qty) {
        this.heroCode = heroCode;
        this.qty = qty;
    }

    public UnitAsset GetHero() {
        return DataAsset.Instance.def.GetUnit(heroCode);
    }

    /// <summary>
    /// This method is virtual and ToRewardDef calls it, so an override changes the type written
    /// into the definition.
    /// </summary>
    public virtual LootType GetLootType() {
        return LootType.SoulStone;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef() {
        var rd = new LootDef();
        rd.Init(GetLootType(), new int[] { (int)heroCode, qty });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from) {
        UnitCode heroCode = UnitCode.None;
        int qty = 1;
        // A definition holding only the hero code is read as a single stone.
        if (from.intValues.Length == 1) {
            heroCode = (UnitCode)from.intValues[0];
            qty = 1;
        }
        else {
            heroCode = (UnitCode)from.intValues[0];
            qty = from.intValues[1];
        }

        var reward = new LootSoulStone(heroCode, qty);
        return reward;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.AddSoulStone(heroCode, qty);
    }

    public bool Merge(ILoot combine) {
        var reward = (LootSoulStone)combine;
        // Stones for different heroes are not combined, and that includes None against a set code.
        if (reward.heroCode == this.heroCode) {
            this.qty += reward.qty;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        var hCode = heroCode;
        // The float version of Random.Range includes both ends. Values below 0.7 take the
        // owned-hero branch, which is about 70% of rolls.
        if (hCode == UnitCode.None) {

            //70% chance the loot will be for an acquaintance hero if possible
            if (UnityEngine.Random.Range(0f, 1f) < 70f / 100f) {
                List<Hero> playerHeroes = new List<Hero>();
                foreach (var playerHero in Secure.PlayerProfile.Instance.heroes) {
                    if (playerHero.IsMaxSoulLevel() == false) {
                        playerHeroes.Add(playerHero);
                    }
                }

                //No heroe to give the souls to!! Giving gold instead.
                if (playerHeroes.Count == 0) {
                    var sellValue = SoulStoneDef.GetSoulStoneSellValue(Rarity.Rare);
                    // When no owned hero is below max soul level, the stones become gold at the
                    // Rare sell value; 4 stones give four times that value.
                    newRS.AddGold(sellValue * qty, 0);
                    return;
                }
                var rolledHero = playerHeroes[UnityEngine.Random.Range(0, playerHeroes.Count)];
                hCode = rolledHero.unitCode;
            }
            else {
                //Normal random
                List<UnitAsset> heroesAssets = DataAsset.Instance.def.GetRollableHeroes();
                var l = new List<UnitAsset>();

                foreach (var heroI in heroesAssets) {
                    var h = Secure.PlayerProfile.Instance.GetHero(heroI.unitCode);
                    // Heroes the player does not own are kept because they can still receive
                    // stones, while owned heroes already at max soul level are dropped.
                    if (h == null || h.IsMaxSoulLevel() == false) {
                        l.Add(heroI);
                    }
                }

                //No heroe to give the souls to!! Giving gold instead.
                if (l.Count == 0) {
                    var sellValue = SoulStoneDef.GetSoulStoneSellValue(Rarity.Rare);
                    newRS.AddGold(sellValue * qty, 0);
                    return;
                }

                var rolled = l[UnityEngine.Random.Range(0, l.Count)];
                hCode = rolled.unitCode;
            }
        }

        if (!Secure.PlayerProfile.Instance.HasHero(hCode)) {
            bool hasHeroLoot = false;
            // If the new set already grants this hero, no second hero entry is added and all
            // stones go to that hero.
            foreach (var lt in newRS.loot) {
                if (lt.GetLootType() == LootType.Hero) {
                    if (((LootHero)lt).heroCode == hCode) {
                        hasHeroLoot = true;
                        break;
                    }
                }
            }

            if (!hasHeroLoot) {
                // The first stone becomes the hero: 5 stones give the hero plus 4 stones, and a
                // single stone gives only the hero.
                newRS.AddHero(hCode);
                if (this.qty > 1) {
                    newRS.AddSoulStone(hCode, this.qty - 1);
                }
                return;
            }
            newRS.AddSoulStone(hCode, this.qty); // the hero comes with this loot: the stones are its
            return;
        }

        var heroCodeToConvertTo = hCode;
        //Can't add extra souls. Exchange for gold
        var hero = Secure.PlayerProfile.Instance.GetHero(heroCodeToConvertTo);
        var maxSoulLevel = DataAsset.Instance.def.formulas.soulStone.MaxSoulLevel;
        var soulsRequiredForMaxSoulLevel = DataAsset.Instance.def.formulas.soulStone.GetSoulStonesToGetToSoulLevel(maxSoulLevel);

        // Counts the stones already invested: the formula's count for the current soul level plus
        // the soul experience and the unspent stones the hero holds.
        var currentHeroSoulStoneQty = (DataAsset.Instance.def.formulas.soulStone.GetSoulStonesToGetToSoulLevel((int)hero.soulLevel) +
                                        hero.soulExperience + hero.soulStones);
        var soulStonesUntilMax = soulsRequiredForMaxSoulLevel - currentHeroSoulStoneQty;

        // For example, with 100 needed for max, 90 already invested and 15 offered, 10 remain
        // until max, so 5 become gold and 10 stay as stones.
        if (qty > soulStonesUntilMax) {
            if (soulStonesUntilMax < 0) {
                // A hero already past the total has a negative gap. Clamping it to zero turns
                // every stone into gold and adds a stone entry of zero.
                soulStonesUntilMax = 0;
            }


            var heroAsset = DataAsset.Instance.def.GetUnit(heroCodeToConvertTo);
            var qtyForGold = qty - soulStonesUntilMax;
            // Here the sell value follows the hero's own rarity, unlike the Rare value used when
            // no hero could be found.
            var sellValue = SoulStoneDef.GetSoulStoneSellValue(heroAsset.rarity);
            newRS.AddGold(sellValue * qtyForGold, 0);
            newRS.AddSoulStone(heroCodeToConvertTo, soulStonesUntilMax); //will give the remaining stone to reach max
        }
        else {
            newRS.AddSoulStone(heroCodeToConvertTo, qty);
        }
    }

    public int GetQuantity() {
        return qty;
    }

    public string GetName() {
        var asset = GetHero();
        // A None or unknown code gives no asset, so a generic name is shown and GetSprites leaves
        // the hero icon null.
        if (asset == null) {
            return Localization.Instance.GetText("LootItem.SoulStone.UnknownName", null);
        }
        return Localization.Instance.GetFormatedText("LootItem.SoulStone.Name", "UnitName", asset.UnitName);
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
             LootItemSpriteLayout.SoulStone,
             LootItemSpriteLayout.HeroIcon
        };
    }

    public Sprite[] GetSprites() {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        var unit = GetHero();
        return new Sprite[]
        {
         assets.soulStone,unit != null ? unit.smallIcon : null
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
