/*
 * Grants a hero at a given soul level, with its early skills unlocked and assigned. Convert passes
 * the hero and level through unchanged, and all the work happens in Apply. Apply either upgrades a
 * hero the player already owns, or adds a new one and opens the new-hero dialog. Both branches
 * index the hero's skills at positions 1, 2, 5 and 6, so the list must hold at least seven
 * entries.
 */
using UnityEngine;

public class LootStarterHero : ILoot {
    public UnitCode heroCode;
    public int soulLevel;

    public LootStarterHero(UnitCode heroCode, int soulLevel) {
        this.heroCode = heroCode;
        this.soulLevel = soulLevel;
    }

    public UnitAsset GetHero() {
        return DataAsset.Instance.def.GetUnit(heroCode);
    }

    public LootType GetLootType() {
        return LootType.StarterHero;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef() {
        var rd = new LootDef();
        rd.Init(GetLootType(), new int[] { (int)heroCode, soulLevel });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from) {
        var heroCode = (UnitCode)from.intValues[0];
        var soulLevel = from.intValues[1];
        LootStarterHero reward = new LootStarterHero(heroCode, soulLevel);

        return reward;
    }

    public void Apply() {
        if (Secure.PlayerProfile.Instance.HasHero(heroCode)) {
            //Current player already has this hero. Give him fragments
            var hero = Secure.PlayerProfile.Instance.GetHero(heroCode);
            // An owned hero receives soul experience equal to the formula's stone count for the
            // target soul level.
            var souls = DataAsset.Instance.def.formulas.soulStone.GetSoulStonesToGetToSoulLevel(soulLevel);
            hero.AddSoulExperience(souls);

            if (soulLevel > hero.soulLevel) {
                // This only ever raises the level. A hero at soul level 2 given level 4 gets two
                // level-ups, and a hero already at or above the target gets none.
                var levelUp = soulLevel - hero.soulLevel;
                for (int i = 0; i < levelUp; i++) {
                    hero.SoulLevelUp(false);
                }
            }

            // For an owned hero, skills 1, 2 and 5 are raised to at least level 1 whatever the
            // target soul level is; skill 6 is raised only from level 4.
            if (hero.skills[1].level < 1) {
                hero.skills[1].level = 1;
            }
            if (hero.skills[2].level < 1) {
                hero.skills[2].level = 1;
            }
            if (hero.skills[5].level < 1) {
                hero.skills[5].level = 1;
            }

            if (soulLevel >= 4) {
                if (hero.skills[6].level < 1) {
                    hero.skills[6].level = 1;
                }
            }
        }
        else {
            var hero = Secure.PlayerProfile.Instance.AddHero(heroCode, false);
            // A new hero has its soul level set directly, without going through SoulLevelUp.
            hero.soulLevel = soulLevel;

            //Add all active and passive skill granted at soul level 3
            if (soulLevel >= 3) {
                hero.skills[1].level = 1;
            }

            if (soulLevel >= 3) {
                hero.skills[2].level = 1;
            }

            if (soulLevel >= 3) {
                hero.skills[5].level = 1;
            }

            if (soulLevel >= 4) {
                hero.skills[6].level = 1;
            }

            if (soulLevel >= 2) {
                // Slot assignment starts at soul level 2 while skill levels are set from 3, so at
                // level 2 skills 1 and 2 are assigned without this code setting their level.
                hero.AssignSkill(AssignedSlot.active2, hero.skills[1].skillCode);
            }
            if (soulLevel >= 2) {
                hero.AssignSkill(AssignedSlot.active3, hero.skills[2].skillCode);
            }
            if (soulLevel >= 3) {
                hero.AssignSkill(AssignedSlot.passive1, hero.skills[5].skillCode);
            }

            if (soulLevel >= 4) {
                hero.AssignSkill(AssignedSlot.passive2, hero.skills[6].skillCode);
            }


            // The unlock dialog opens only for a newly added hero, never in the owned branch.
            Menus.Instance.newHeroUnlockedDialog.Open(hero);
        }
    }

    public bool Merge(ILoot combine) {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        // Conversion copies the entry unchanged and leaves every check to Apply.
        newRS.AddStarterHero(heroCode, soulLevel);
    }

    public int GetQuantity() {
        return 1;
    }

    public string GetName() {
        return Localization.Instance.GetFormatedText("LootItem.StarterHero.Name", "UnitName", GetHero().UnitName);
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
        var gAssets = DataAsset.Instance.def.globalAssets;
        var hero = GetHero();
        return new Sprite[]
        {
            DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)hero.rarity],
           hero.icon,
            DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)hero.rarity],
        };
    }

    public string GetItemTitle() {
        return Localization.Instance.GetText("LootItem.StarterHero.Title", null);
    }

    public string GetItemMessage() {
        return GetHero().UnitName;
    }

    public string GetItemDescription() {
        return string.Empty;
    }
}
