using System.Collections.Generic;
using Secure;
using UnityEngine;

/// <summary>
/// A general purpose container for holding rewards that have to be opened
/// </summary>
[System.Serializable]
public class RewardItems
{
	public List<HeroRewardType> heroPrisons;					// OLD - needs to exist to port over old data
	public List<UnitCode> fixedHeroPrisions;					// OLD - needs to exist to port over old data
	public List<HeroPortal> heroPortals;
	public List<UnclaimedTreasureChest> unclaimedTreasureChests;
	public List<UnclaimedLoot> unclaimedLoot;
	public int nextUnclaimedUniqueID;
	public List<int> failedStoreItemPurchases;
	
	public RewardItems() {}

	public void InitDefault()
	{
		heroPortals = new List<HeroPortal>();
		unclaimedTreasureChests = new List<UnclaimedTreasureChest>();
		unclaimedLoot = new List<UnclaimedLoot>();
		failedStoreItemPurchases = new List<int>();
	}

	// validate the structure to make sure it has all the containers it's supposed to have to help out if there have been any unexpected changes that invalidate parts of the class
	public void Validate()
	{
		heroPortals = heroPortals ?? new List<HeroPortal>();
		unclaimedTreasureChests = unclaimedTreasureChests ?? new List<UnclaimedTreasureChest>();
		unclaimedLoot = unclaimedLoot ?? new List<UnclaimedLoot>();
		failedStoreItemPurchases = failedStoreItemPurchases ??  new List<int>();
		
		// OLD - the following lists are only present when loading old data, in which case they are converted
		// convert old reward types to new reward types for legacy data
		if (heroPrisons != null)
		{ 
			foreach(HeroRewardType portalType in heroPrisons)
			{
				HeroPortal heroPortal = new HeroPortal();
				heroPortal.portalType = portalType;
				heroPortals.Add(heroPortal);
			}
			heroPrisons = null;
		}

		// convert fixed rewards to new rewards for legacy data.  Legacy issue where storage was split across quests and daily logins
		if (fixedHeroPrisions != null)
		{
			foreach(UnitCode heroCode in fixedHeroPrisions)
			{
				HeroPortal heroPortal = new HeroPortal();
				heroPortal.heroCode = heroCode;
				heroPortals.Add(heroPortal);
			}
			fixedHeroPrisions = null;
		}
	}
	
	// if we have any unopened hero portals return true - webview;
	public bool HasHeroPortalsToOpen()
	{
		return heroPortals.Count > 0;
	}
	
	// if we have any unclaimed treasure chests return true - webview;
	public bool HasUnclaimedTreasureChests()
	{
		return unclaimedTreasureChests.Count > 0;
	}

	// if we have any unclaimed loot return true - webview;
	public bool HasUnclaimedLoot()
	{
		return unclaimedLoot.Count > 0;
	}

	// if we have failed store purchases waiting to be granted - webview;
	public bool HasFailedPurchaseItem()
	{
		return failedStoreItemPurchases.Count > 0;
	}

	// Event handlers for when new rewards are ready to be opened
	public delegate void EventHandler();
	public event EventHandler RewardAddedEvent;

    public void AddFixedHeroPortal(UnitCode heroCode)
    {
        HeroPortal heroPortal = new HeroPortal();
        heroPortal.heroCode = heroCode;

        heroPortals.Add(heroPortal);

        if (RewardAddedEvent != null)
        {
            RewardAddedEvent();
        }
    }

	// Add the specified number of portals, generating the hero in each portal
    public void AddHeroPortals(HeroRewardType portalType, int qty)
    {
		for (int i = 0; i < qty; ++i)
		{
			HeroPortal heroPortal = new HeroPortal();
			heroPortal.portalType = portalType;
			heroPortal.heroCode = GenerateHeroFromPrison(portalType);
			heroPortals.Add(heroPortal);
		}

        if (RewardAddedEvent != null)
        {
            RewardAddedEvent();
        }
    }

	// picks a hero of a rolled rarity for the portal type, favouring heroes the player already has
	UnitCode GenerateHeroFromPrison(HeroRewardType prisonType)
	{
		Rarity targetRarity = Rarity.Common;
		if (prisonType == HeroRewardType.HeroPrison)
		{
			targetRarity = DataAsset.Instance.def.formulas.GenerateHeroPrisonRarity();
		}
		else if (prisonType == HeroRewardType.GoldHeroPrison)
		{
			targetRarity = DataAsset.Instance.def.formulas.GenerateGoldenHeroPrisonRarity();
		}
		
		List<UnitAsset> checkHeroes = null;
		float heroYouHaveChance = prisonType == HeroRewardType.HeroPrison ? 0.7f : 0.4f;
		bool heroYouHave = Random.Range (0.0f, 1.0f) <= heroYouHaveChance;
		if (heroYouHave)
		{
			checkHeroes = GetHeroesOfRarity (targetRarity, true);
			
			// Safety net
			if(checkHeroes.Count == 0)
			{
				checkHeroes = GetHeroesOfRarity (targetRarity, false);
			}
		}
		else
		{
			checkHeroes = GetHeroesOfRarity (targetRarity, false);
		}
		
		return checkHeroes[Random.Range (0, checkHeroes.Count)].unitCode;
	}
	
	List<UnitAsset> GetHeroesOfRarity(Rarity rarity, bool hasToBeHeroesYouHave)
	{
		List<UnitAsset> allHeroes = DataAsset.Instance.def.heroes;
		// filter all the heroes based on whether they are enabled to be rolled in recruits
		allHeroes = DataAsset.Instance.def.FilterRollableHeroes(allHeroes);
		List<UnitAsset> heroes = new List<UnitAsset>();
		foreach(UnitAsset checkHero in allHeroes)
		{
			if(checkHero.rarity == rarity)
			{
				if(!hasToBeHeroesYouHave)
				{
					heroes.Add(checkHero);
				}
				else if(PlayerProfile.Instance.HasHero(checkHero.unitCode))
				{
					heroes.Add(checkHero);
				}
			}
		}

		return heroes;
	}

	// Hero Portals - count portals of one type
	public int NumStandardPortals()
	{
		int count = 0;
		foreach(HeroPortal heroPortal in heroPortals)
		{
			if (heroPortal.portalType == HeroRewardType.HeroPrison)
			{
				++count;
			}
		}
        return count;
	}

	public int NumGoldenPortals()
	{
		int count = 0;
		foreach(HeroPortal heroPortal in heroPortals)
		{
			if (heroPortal.portalType == HeroRewardType.GoldHeroPrison)
			{
				++count;
			}
		}
		return count;
	}

	// Hero Portals - remove the first portal.  Call this after opening a single portal.
	public void RemoveFirstHeroPortal()
	{
		heroPortals.RemoveAt(0);
	}

	// Unclaimed Treasure Chests

	// Event handlers for when new rewards are ready to be opened
	public event EventHandler UnclaimedChestAddedEvent;

	// Save the loot in the treasure chest for the player to claim later.  Eg: Goblin pounder and AD losers
	public int AddUnclaimedTreaureChest(TreasureChestType chestType, string chestName, LootSet chestLoot)
	{
		nextUnclaimedUniqueID++;
		PlayerProfile.Instance.rewardItems.unclaimedTreasureChests.Add(new UnclaimedTreasureChest(nextUnclaimedUniqueID, chestType, chestName, chestLoot));
		if (UnclaimedChestAddedEvent != null)
		{
			UnclaimedChestAddedEvent();
		}

		return nextUnclaimedUniqueID;
	}

	// Remove the treasure chest with the provided unique ID
	public void RemoveUnclaimedTresureChest(int id)
	{
		foreach (UnclaimedTreasureChest chest in unclaimedTreasureChests)
		{
			if (chest.id == id)
			{
				unclaimedTreasureChests.Remove(chest);
				break;
			}
		}
	}

	// Unclaimed Loot (Normal rewards that are delayed, but shouldn't show up as chests)

	// Event handlers for when new loot is waiting to be opened
	public event EventHandler UnclaimedLootAddedEvent;
	
	// Save the loot as a delayed reward.  eg: leaderboard rewardss
	public int AddUnclaimedLoot(string chestName, LootSet chestLoot)
	{
		nextUnclaimedUniqueID++;
		PlayerProfile.Instance.rewardItems.unclaimedLoot.Add(new UnclaimedLoot(nextUnclaimedUniqueID, chestName, chestLoot));
		if (UnclaimedLootAddedEvent != null)
		{
			UnclaimedLootAddedEvent();
		}
		
		return nextUnclaimedUniqueID;
	}
	
	// Remove the loot with the provided unique ID
	public void RemoveUnclaimedLoot(int id)
	{
		foreach (UnclaimedLoot loot in unclaimedLoot)
		{
			if (loot.id == id)
			{
				unclaimedLoot.Remove(loot);
				break;
			}
		}
	}

	// Store Items that failed to be purchased when going through the store bundle verification

	// Event handlers for when new failed purchases are waiting to be granted
	public event EventHandler FailedStoreItemPurchaseAddedEvent;
	
	// add a store item id to the list of failed purchases
	public void AddFailedStoreItemPurchase(int shopItemID)
	{
		failedStoreItemPurchases.Add(shopItemID);
		if (FailedStoreItemPurchaseAddedEvent != null)
		{
			FailedStoreItemPurchaseAddedEvent();
		}
	}
}

// we serialize lootDefs, but not the loot set itself
[System.Serializable]
public class UnclaimedTreasureChest : ISerializationCallbackReceiver
{
	public int id;
	public TreasureChestType type;
	public string name;
	public List<LootDef> storedLoot;
	
	// in editor this loot isn't going to actually serialize
	[System.NonSerialized, Newtonsoft.Json.JsonIgnore]
	public LootSet lootSet;
	
	public UnclaimedTreasureChest(int id, TreasureChestType type, string name, LootSet loot)
	{
		this.id = id;
		this.type = type;
		this.name = name;
		lootSet = loot;
	}
	
	// functions to handle serialization of loot, which does not serialize well
	[System.Runtime.Serialization.OnSerializing]
	void CallOnBeforeSerialize(System.Runtime.Serialization.StreamingContext context)
	{
		OnBeforeSerialize();
	}
	
	[System.Runtime.Serialization.OnDeserialized]
	void CallOnAfterDeserialize(System.Runtime.Serialization.StreamingContext context)
	{
		OnAfterDeserialize();
	}
	
	// we serialize the defs for the loot
	public void OnBeforeSerialize()
    {
		if (lootSet == null)
		{
			lootSet = new LootSet(true, AnalyticsManager.LootSources.Gift);
		}
		
		storedLoot = lootSet.ConvertToLootDefs();
    }
	
	// we deserialize the loot from the definitions 
	public void OnAfterDeserialize()
    {
		lootSet = new LootSet(true, AnalyticsManager.LootSources.Gift);
		lootSet.AddRewardDefs(storedLoot);
    }
}

// we serialize lootDefs, but not the loot set itself
[System.Serializable]
public class UnclaimedLoot : ISerializationCallbackReceiver
{
	public int id;
	public string name;
	public List<LootDef> storedLoot;
	
	// in editor this loot isn't going to actually serialize
	[System.NonSerialized, Newtonsoft.Json.JsonIgnore]
	public LootSet lootSet;
	
	public UnclaimedLoot(int id, string name, LootSet loot)
	{
		this.id = id;
		this.name = name;
		lootSet = loot;
	}
	
	// functions to handle serialization of loot, which does not serialize well
	[System.Runtime.Serialization.OnSerializing]
	void CallOnBeforeSerialize(System.Runtime.Serialization.StreamingContext context)
	{
		OnBeforeSerialize();
	}
	
	[System.Runtime.Serialization.OnDeserialized]
	void CallOnAfterDeserialize(System.Runtime.Serialization.StreamingContext context)
	{
		OnAfterDeserialize();
	}
	
	// we serialize the defs for the loot
	public void OnBeforeSerialize()
    {
		if (lootSet == null)
		{
			lootSet = new LootSet(true, AnalyticsManager.LootSources.Gift);
		}
		
		storedLoot = lootSet.ConvertToLootDefs();
    }
	
	// we deserialize the loot from the definitions 
	public void OnAfterDeserialize()
    {
		lootSet = new LootSet(true, AnalyticsManager.LootSources.Gift);
		lootSet.AddRewardDefs(storedLoot);
    }
}

// the player is given a hero portal
[System.Serializable]
public class HeroPortal
{
	// the hero that is in the portal
	public UnitCode heroCode;
	
	// the kind of portal
	public HeroRewardType portalType = HeroRewardType.HeroPrison;
	
	public HeroPortal() {}
}
