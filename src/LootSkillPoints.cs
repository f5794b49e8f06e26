/*
 * Grants a fixed number of skill points to the player's profile. Apply adds sp directly, Convert
 * copies it unchanged into the new loot set, and Merge joins two entries into one by summing their
 * points.
 */
using UnityEngine;

/// <summary>
/// Reward that would give Skill Points
/// </summary>
public class LootSkillPoints : ILoot
{
    public int sp;
    public int min;
    public int max;

    public LootSkillPoints(int sp)
    {
        this.sp = sp;
    }

    public LootType GetLootType()
    {
        return LootType.SkillPoints;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        var rd = new LootDef();
        // Only sp is written to the definition; min and max are not serialized.
        rd.Init(GetLootType(), new int[] { sp });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        var sp = from.intValues[0];
        var reward = new LootSkillPoints(sp);


        return reward;
    }

    public void Apply()
    {
        Secure.PlayerProfile.Instance.AddSkillPoints(sp);
    }

    public bool Merge(ILoot combine)
    {
        // The cast requires combine to be a LootSkillPoints. Merging 30 into 20 leaves this entry
        // with 50 and returns true.
        var reward = (LootSkillPoints)combine;
        this.sp = this.sp + reward.sp;
        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddSkillPoints(sp);
    }

    public int GetQuantity()
    {
        // The point count doubles as the quantity reported to callers.
        return sp;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.SkillPoints.Name", null);
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return true;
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
           assets.skillPointsSprite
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
