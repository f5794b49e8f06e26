/*
 * Owns every hero's HeroLoot and places each available one on a free adventure difficulty. Init
 * attaches the profile and data to the loaded loots and subscribes to HeroAddedEvent. Until the
 * HeroLoot feature unlocks, Init also subscribes to FeatureUnlockedEvent. Once the feature is
 * unlocked, CheckAllHeroesGotLoot creates a loot for each hero that lacks one and places available
 * loots that have no location. PickNewLocationForLoot gathers unoccupied modes from non-event
 * campaigns and prefers completed ones, chosen at random with a bias toward later entries;
 * otherwise it takes the lowest-level free spot.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

using Secure;

[Serializable]
public class HeroLoots
{ 
    [NonSerialized]
    [JsonIgnore]
    private PlayerProfile profile;

    public List<HeroLoot> heroLoots;

    public HeroLoots() { }

    /// <summary>
    /// Removes the handlers that Init added and drops the profile reference. It returns early if
    /// Init never ran or this has already run.
    /// </summary>
    void OnDestroy()
    {
        if (profile == null)
            return;

        profile.FeatureUnlockedEvent -= FeatureUnlocked;
        profile.HeroAddedEvent -= NewHeroAdded;
        profile = null;
    }

    public void Init(PlayerProfile profile, DataAsset data)
    {
        this.profile = profile;

        // Loaded data may lack the list.
        if (heroLoots == null)
        {
            heroLoots = new List<HeroLoot>();
        }

        FeatureUnlock featureUnlock = profile.GetFeatureUnlock(FeatureUnlockType.HeroLoot);
        // When the feature is already unlocked, loots are checked now. Otherwise the check waits
        // for the unlock event, and FeatureUnlocked unsubscribes after its first HeroLoot match.
        if (featureUnlock.unlocked)
            CheckAllHeroesGotLoot();
        else
            profile.FeatureUnlockedEvent += FeatureUnlocked;

        profile.HeroAddedEvent += NewHeroAdded;

        foreach (HeroLoot heroLoot in heroLoots)
        {
            // Covers loots loaded from a save; loots created just above are initialized again here
            // with this data.
            heroLoot.InitDataDef(profile, data);
        }
    }

    /// <summary>
    /// Heroes added before the unlock are ignored here, because the unlock check covers them later.
    /// </summary>
    void NewHeroAdded(Hero newHero)
    {
        FeatureUnlock featureUnlock = profile.GetFeatureUnlock(FeatureUnlockType.HeroLoot);
        if (featureUnlock.unlocked)
            CheckAllHeroesGotLoot();
    }

    void FeatureUnlocked(FeatureUnlockType featureType)
    {
        if (featureType != FeatureUnlockType.HeroLoot)
            return;

        profile.FeatureUnlockedEvent -= FeatureUnlocked;

        CheckAllHeroesGotLoot();
    }

    void CheckAllHeroesGotLoot()
    {
        // Ensures one loot per hero type. Existing loots whose type the profile no longer lists
        // are kept.
        foreach (Hero hero in profile.heroes)
        {
            bool found = false;
            foreach (HeroLoot heroLoot in heroLoots)
            {
                if (heroLoot.heroType == hero.unitCode)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                HeroLoot newHeroLoot = new HeroLoot();
                
                newHeroLoot.heroType = hero.unitCode;
                newHeroLoot.InitDataDef(profile, DataAsset.Instance);
                heroLoots.Add(newHeroLoot);
            }
        }

        // Validate
        foreach (HeroLoot heroLoot in heroLoots)
        {
            // Claimed loots keep an empty location until ReadyNow picks a new one.
            if (!heroLoot.isAvailable) continue;
            if ((heroLoot.adventureId == -1 || heroLoot.diff == Difficulty.None))
                PickNewLocationForLoot(heroLoot);
        }
    }

    public void PickNewLocationForLoot(HeroLoot heroLootToChange)
    {
        List<HeroLoot> potentialHeroLoots = new List<HeroLoot>();
        List<HeroLoot> potentialCompletedHeroLoots = new List<HeroLoot>();
        foreach (CampaignData campaignData in profile.validCampaignData)
        {
            // Skip event campaign
            if (campaignData.IsEvent)
                continue;

            foreach (AdventureData adventureData in campaignData.adventureData)
            {
                foreach (AdventureModeData modeData in adventureData.modeData)
                {
                    // A mode is free only when no loot points at it. The loot being moved still
                    // holds its old spot, so that spot is left out.
                    UnitCode heroLoot = GetHeroLootForMode(adventureData.adventureID, modeData.mode);
                    if (heroLoot != UnitCode.None)
                        continue;

                    // Free spot!
                    HeroLoot freeHeroLootSpot = new HeroLoot();
                    freeHeroLootSpot.adventureId = adventureData.adventureID;
                    freeHeroLootSpot.adventureLevel = adventureData.adventureDef.GetAdventureLevel(modeData.mode);
                    freeHeroLootSpot.diff = modeData.mode;

                    potentialHeroLoots.Add(freeHeroLootSpot);
                    if (modeData.completed)
                    {
                        // potential spot only if completed
                        potentialCompletedHeroLoots.Add(freeHeroLootSpot);
                    }
                }
            }
        }

        HeroLoot newHeroLoot;
        if (potentialCompletedHeroLoots.Count > 0)
        {
            // Random.value is in [0,1], and raising it to 0.3 pushes it upward: for example, 0.1
            // becomes about 0.5. This favours later completed spots in campaign order. A value of
            // exactly 1 would give Count, hence the Min clamp on the next line.
            int index = (int)(UnityEngine.Mathf.Pow(UnityEngine.Random.value, 0.3f) * potentialCompletedHeroLoots.Count);
            index = UnityEngine.Mathf.Min(index, potentialCompletedHeroLoots.Count - 1);
            newHeroLoot = potentialCompletedHeroLoots[index];
        }
        else if (potentialHeroLoots.Count > 0)
        {
            // just get the earliest adventure level
            potentialHeroLoots.Sort(SortHeroLootByAdventureLevel);
            newHeroLoot = potentialHeroLoots[0];        
        }
        else
        {
            // With no free spot at all, the defaults -1 and None leave the loot without a
            // location.
            newHeroLoot = new HeroLoot();
        }

        // Only the id and difficulty are copied onto the moved loot; its adventureLevel is not
        // updated.
        heroLootToChange.adventureId = newHeroLoot.adventureId;
        heroLootToChange.diff = newHeroLoot.diff;
    }

    int SortHeroLootByAdventureLevel(HeroLoot a, HeroLoot b)
    {
        if (a.adventureLevel < b.adventureLevel)
        {
            return -1;
        }
        else if (a.adventureLevel > b.adventureLevel)
        {
            return 1;
        }

        return 0;
    }

    public HeroLoot GetHeroLootForHero(UnitCode heroType)
    {
        // Returns null while the feature is locked, even if loots exist.
        FeatureUnlock featureUnlock = profile.GetFeatureUnlock(FeatureUnlockType.HeroLoot);
        if (!featureUnlock.unlocked)
            return null;

        foreach (HeroLoot heroLoot in heroLoots)
        {
            if (heroLoot.heroType == heroType)
            {
                return heroLoot;
            }
        }

        return null;
    }

    public UnitCode GetHeroLootForMode(int adventureId, Difficulty diff)
    {
        FeatureUnlock featureUnlock = profile.GetFeatureUnlock(FeatureUnlockType.HeroLoot);
        if (!featureUnlock.unlocked)
            return UnitCode.None;

        foreach (HeroLoot heroLoot in heroLoots)
        {
            if (heroLoot.adventureId == adventureId &&
                heroLoot.diff == diff)
            {
                return heroLoot.heroType;
            }
        }

        return UnitCode.None;
    }

    /// <summary>
    /// Claims only the first loot that matches the spot; a miss only logs a warning.
    /// </summary>
    public void ClaimHeroLoot(int adventureId, Difficulty diff)
    {      
        foreach (HeroLoot heroLoot in heroLoots)
        {
            if (heroLoot == null)
            {
                UnityEngine.Debug.LogError("HeroLoots::ClaimHeroLoot() heroLoot is null");
                continue;
            }

            if (heroLoot.adventureId == adventureId &&
                heroLoot.diff == diff)
            {
                heroLoot.LootClaimed();
                return;
            }
        }

        UnityEngine.Debug.LogWarning("ClaimHeroLoot called but no loot found for passed in adventureId (" + adventureId + ") and mode (" + diff + ")");
    }

    public void Update()
    {       
        foreach (HeroLoot heroLoot in heroLoots)
        {
            heroLoot.Update();
        }
    }
}
