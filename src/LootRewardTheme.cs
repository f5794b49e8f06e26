using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites reward items show for each kind of loot, and the layout of each sprite slot.
/// </summary>
[System.Serializable]
public class LootRewardTheme
{
    public Sprite goldSprite;
    public Sprite foodSprite;
    public Sprite platinumSprite;
    public Sprite trainingPointsSprite;
    public Sprite artisanPointsSprite;
    public Sprite skillPointsSprite;
    public Sprite heroPortalSprite;
    public Sprite goldHeroPortalSprite;
    public Sprite catacombMapSprite;
    public Sprite randomLootDropSprite;
    public Sprite randomSkillScrollSprite;
    public Sprite randomAncientSkillScrollSprite;
    public Sprite skillScrollNormalSprite;
    public Sprite skillScrollNormalBgSprite;
    public Sprite skillScrollAncientSprite;
    public Sprite skillScrollAncientBgSprite;
    public Sprite randomWeapon;
    public Sprite randomArmor;
    public Sprite randomDefense;
    public Sprite randomMonster;
    public Sprite commonBattleChest;
    public Sprite rareBattleChest;
    public Sprite epicBattleChest;
    public Sprite battleKey;
    public Sprite dungeonKeys;
    public Sprite eventPoints;
    public Sprite wizardTowerTickets;
    public Sprite keeperXP;
    public Sprite prestige;
    public Sprite valar;
    public Sprite guildMarks;
    public Sprite guildShopResourcesPack;
    public Sprite dailyGemsPack;
    public Sprite soulStone;
    public Sprite mysteryPotion;
    public Sprite recipeBg;
    public Sprite recipeIcon;
    public Sprite skillTome;
    public Sprite towerTrophies;

    public List<LootRewardItemThemeSpriteLayout> rewardItemLayouts = new List<LootRewardItemThemeSpriteLayout>();

    public LootRewardItemThemeSpriteLayout GetRewardItemLayout(LootItemSpriteLayout layout)
    {
        return rewardItemLayouts.Find((l) => { return l.layout == layout; });
    }

    /// <summary>
    /// The reward's main picture: the sprite in its icon slot, else its first sprite.
    /// </summary>
    public Sprite GetSprite(ILoot reward)
    {
        LootItemSpriteLayout[] layouts = reward.GetLayouts();
        Sprite[] sprites = reward.GetSprites();
        for (int i = 0; i < layouts.Length && i < sprites.Length; i++)
        {
            if (layouts[i] == LootItemSpriteLayout.Icon || layouts[i] == LootItemSpriteLayout.HeroIcon)
            {
                return sprites[i];
            }
        }
        return sprites.Length > 0 ? sprites[0] : null;
    }
}
