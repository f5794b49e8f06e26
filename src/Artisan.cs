/*
 * Holds one craftsman's level and experience, with thresholds and the cap read from the shared
 * formulas asset. AddExperience adds points and calls LevelUp once the next threshold is met,
 * carrying any surplus over. LevelUp then records analytics, advances quest training and notifies
 * listeners.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class Artisan
{
    public ArtisanType type;
    public ObscuredInt level = 1;
    public ObscuredInt experience = 0;

    public static int MaxLevel()
    {
        return DataAsset.Instance.def.formulas.MaxArtisanLevel();
    }

    public void AddExperience(int amount)
    {
        if (level >= MaxLevel())
        {
            Debug.LogWarning("Artisan: AddExperience() Adding experience to artisan even tho hes max level, please check your conditions.");
            return;
        }

        experience += amount;

        int max = GetExperienceForNextLevel();

        // Only one level is gained per call: with a threshold of 100 and experience reaching 250,
        // experience becomes 150 and level rises by one.
        if (experience >= max)
        {
            experience -= max;
            LevelUp();
        }
    }

    public delegate void LevelChangedEventHandler(int newLevel);
    public event LevelChangedEventHandler LevelChangedEvent;

    public void LevelUp()
    {
        level++;

        Singleton<AnalyticsManager>.singleton.levelUpArtisan(type.ToString(), level);
        Secure.PlayerProfile.Instance.quests.TrainArtisan(this);

        // The level-up sound plays only when at least one listener is subscribed.
        if (LevelChangedEvent != null)
        {
            SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP, 1.0f);
            LevelChangedEvent(level);
        }
    }

    public int GetExperienceForNextLevel()
    {
        return DataAsset.Instance.def.formulas.GetArtisanTrainingPoints(level + 1);
    }

    public int GetExperienceRemainingToLevel()
    {
        return GetExperienceForNextLevel() - experience;
    }

    /// <summary>
    /// Uses the current level's threshold, whereas GetExperienceForNextLevel uses level + 1.
    /// </summary>
    public int GetExperienceForLevel()
    {
        return DataAsset.Instance.def.formulas.GetArtisanTrainingPoints(level);
    }
}
