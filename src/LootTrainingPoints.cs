/*
 * Gives training points split into a base amount and a bonus amount. Apply adds the sum to the
 * profile, Convert carries both parts into the new loot set, and Merge sums each part separately.
 * GetQuantity reports the base and GetBonusQuantity reports the bonus.
 */
using UnityEngine;

/// <summary>
/// Reward that would give training points
/// </summary>
public class LootTrainingPoints : ILoot
{
    public int tp;
    public int bonusTP;
    public int min;
    public int max;

    public LootTrainingPoints(int tp, int bonusTP = 0)
    {
        this.tp = tp;
        this.bonusTP = bonusTP;
    }

    public LootType GetLootType()
    {
        return LootType.TrainingPoints;
    }

    public int GetBonusQuantity()
    {
        return bonusTP;
    }

    public LootDef ToRewardDef()
    {
        var rd = new LootDef();
        // Only tp is written, so a round trip through FromRewardDef comes back with bonusTP of 0;
        // min and max are not stored either.
        rd.Init(GetLootType(), new int[] { tp });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        var tp = from.intValues[0];
        var reward = new LootTrainingPoints(tp, 0);


        return reward;
    }

    /// <summary>
    /// Apply this reward to the global PlayerProfile
    /// </summary>
    public void Apply()
    {
        // For example, a base of 100 and a bonus of 20 add 120 points.
        Secure.PlayerProfile.Instance.AddTP(tp + bonusTP);
    }

    public bool Merge(ILoot combine)
    {
        // The cast requires combine to be a LootTrainingPoints. Merging 100 base and 20 bonus with
        // 50 base and 5 bonus gives 150 base and 25 bonus.
        var reward = (LootTrainingPoints)combine;
        this.tp = this.tp + reward.tp;
        this.bonusTP = this.bonusTP + reward.bonusTP;
        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddTrainingPoints(tp, bonusTP);
    }

    public int GetQuantity()
    {
        return tp;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.TrainingPoints.Name", null);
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
        return new LootItemSpriteLayout[]{
        default(LootItemSpriteLayout)
    };
    }

    public Sprite[] GetSprites()
    {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[]{
        assets.trainingPointsSprite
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
