/*
 * Keeps the player's saved shop state: one rotating hero per rarity slot with its daily purchase
 * count, two hero packs, one daily deal per deal tab, a daily gems subscription, purchased shop
 * item IDs and starter pack timing. InitDefault for a new profile, or Validate for loaded data,
 * must run first, because they store the non-serialized data and profile references that the
 * refresh methods use. Update then compares server time against each reset time and rerolls heroes
 * and packs, mails one day of gems, or rerolls daily deals, saving the profile after each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ShopData {
	/// <summary>
	/// Slot i holds the hero for sale of rarity (Rarity)i, five slots in all, or None when no hero
	/// could be rolled.
	/// </summary>
	public List<UnitCode> heroesForSale;
	/// <summary>
	/// Parallel to heroesForSale: purchases of each slot since the last hero refresh, capped per
	/// slot by dailyHeroPurchaseCountMax and reset to zero by RefreshHeroes.
	/// </summary>
	public List<int> dailyHeroPurchaseCounts;
	// shop purchases today
	public DateTime heroResetTime = DateTime.MinValue;
	// time when new shop section refresh
	private readonly List<int> starterPackIDsInOrder = new List<int>() { 58, 59, 60 };

	public Collectable newHeroesForSale;

	/// <summary>
	/// Validate keeps at least two packs and sets each packIndex to its position; index 1 is the
	/// secondary pack with extra unlock and rarity rules.
	/// </summary>
	public List<HeroPack> heroPacks;

	public DateTime starterPackAvailbleTime;
	// time when the next starter pack can be purchased
	private const int hoursBeforeNextStarterPackAvailable = 24;

	/// <summary>
	/// Despite the name, this stores purchased shop item IDs, one entry per purchase, not counts.
	/// </summary>
	public List<int> shopItemPurchaseCounts;

	public int daysInit = 30;
	// Days initial in Daily Gems, this means how many gems that will be collected
	public int daysRemaining = 30;
	// Days remaining to Collect daily gems
	public bool purchasedDailyGems = false;
	// State, whether you have bought daily gems
	public bool receivedDailyGemsToday = false;
	// When every received daily gems everyday
	public DateTime dailyGemsResetTime = DateTime.MinValue;
	// Daily gems collection time

	public List<DailyDeal> dailyDeals;
	public DateTime dailyDealsResetTime = DateTime.MinValue;



	[NonSerialized]
	[Newtonsoft.Json.JsonIgnore]
	private DataAsset data;
	[NonSerialized]
	[Newtonsoft.Json.JsonIgnore]
	private Secure.PlayerProfile profile;

	private static int HeroRarityCount = 5;

	public ShopData() {
	}

	/// <summary>
	/// Sets up a new profile's shop; slots 0 and 1 are overwritten after the roll, so the first two
	/// rarity slots show Cleric and Pirate until the next refresh.
	/// </summary>
	public void InitDefault(DataAsset data, Secure.PlayerProfile profile) {
		this.data = data;
		this.profile = profile;
		// Init hero section
		heroesForSale = new List<UnitCode>();
		dailyHeroPurchaseCounts = new List<int>();
		heroResetTime = TimeUtils.GetNextMidnightDateTime();
		// Update checks this only while purchasedDailyGems is true, so it is replaced by
		// PurchasedDailyGemsPack before it matters.
		dailyGemsResetTime = TimeUtils.ServerTimeUTC;
		for (int i = 0; i < HeroRarityCount; i++) {
			heroesForSale.Add(UnitCode.None);
			dailyHeroPurchaseCounts.Add(0);
		}
		RefreshHeroes();

		// Ensure that starting heroes are for sale in the intial store tab.
		heroesForSale[ 0 ] = UnitCode.Cleric;
		heroesForSale[ 1 ] = UnitCode.Pirate;

		// Init item section
		shopItemPurchaseCounts = new List<int>();

		newHeroesForSale = new Collectable();
		newHeroesForSale.isNew = false;
	}

	/// <summary>
	/// Repairs loaded data: recreates any null list, tops heroPacks up to two, rolls the primary
	/// pack if empty, and adds a daily deal for each deal tab lacking one; each tab is looked up
	/// first, so no duplicates are added.
	/// </summary>
	public void Validate(DataAsset data, Secure.PlayerProfile profile) {
		this.data = data;
		this.profile = profile;
		if (dailyHeroPurchaseCounts == null) {
			dailyHeroPurchaseCounts = new List<int>();
			for (int i = 0; i < HeroRarityCount; i++) {
				dailyHeroPurchaseCounts.Add(0);
			}
		}

		if (heroesForSale == null) {
			heroesForSale = new List<UnitCode>();
			for (int i = 0; i < HeroRarityCount; i++) {
				heroesForSale.Add(UnitCode.None);
			}
			RefreshHeroes();
		}

		if (heroPacks == null) {
			heroPacks = new List<HeroPack>();
		}

		while (heroPacks.Count < 2) {
			heroPacks.Add(new HeroPack());
		}

		for (int i = 0; i < heroPacks.Count; i++) {
			heroPacks[ i ].packIndex = i;
		}

		// Only the primary pack is rolled here; the secondary depends on IsUnlocked and is filled
		// by CheckHeroPacks or the next refresh.
		if (heroPacks[0].heroCode == UnitCode.None) {
			heroPacks[0].RollNewPack(profile, data, new List<UnitCode>());
		}


		if (shopItemPurchaseCounts == null) {
			shopItemPurchaseCounts = new List<int>();
		}

		if (newHeroesForSale == null) {
			newHeroesForSale = new Collectable();
			newHeroesForSale.isNew = false;
		}

		if (dailyDeals == null) {
			dailyDeals = new List<DailyDeal>();
		}

		if (dailyDeals.Find(item => item.shopTab == ShopTab.DailyDealChests) == null) {
			dailyDeals.Add(new DailyDeal(ShopTab.DailyDealChests));
		}

		if (dailyDeals.Find(item => item.shopTab == ShopTab.DailyDealSpecialPack) == null) {
			dailyDeals.Add(new DailyDeal(ShopTab.DailyDealSpecialPack));
		}

		if (dailyDeals.Find(item => item.shopTab == ShopTab.DailyDealTrainingPack) == null) {
			dailyDeals.Add(new DailyDeal(ShopTab.DailyDealTrainingPack));
		}

		CheckAndChangeStarterPack( data );
	}



	/// <summary>
	/// Picks a random rollable hero of the given rarity, excluding the hero currently in the slot
	/// so a refresh changes it when another exists; returns None if nothing remains.
	/// </summary>
	private UnitCode RollHero(Rarity rarity, UnitCode exclude) {
		List<UnitAsset> heroes = data.def.GetUnitsOfRarity(UnitType.Hero, rarity);
		heroes = data.def.FilterRollableHeroes( heroes );
		UnitAsset damnIt = data.def.GetUnit(exclude);
		heroes.Remove(damnIt);
		if (heroes.Count == 0) {
			return UnitCode.None;
		} else {
			UnitAsset hero = heroes[UnityEngine.Random.Range(0, heroes.Count)];
			return hero.unitCode;
		}
	}

	/// <summary>
	/// Each refresh moves its own reset time forward, so after a long absence one call performs a
	/// single refresh per section, not one per missed period.
	/// </summary>
	public void Update() {
		if (TimeUtils.ServerTimeUTC > heroResetTime) {
			RefreshShopHeroSection();
		}

		if (purchasedDailyGems) {
			if (TimeUtils.ServerTimeUTC > dailyGemsResetTime) {
				ResetDailyGemCollection();
			}
		}

		if (TimeUtils.ServerTimeUTC > dailyDealsResetTime) {
			RefreshDailyDeals();
		}
	}

	public event Action ShopHeroesRefreshed;

	/// <summary>
	/// The next reset counts refreshHeroStoreTime hours from this moment, so an early refresh
	/// restarts the full interval; subscribers are notified after the profile is saved.
	/// </summary>
	public void RefreshShopHeroSection() {
		this.heroResetTime = TimeUtils.ServerTimeUTC + TimeSpan.FromHours(SKUSettings.Instance.storeSettings.refreshHeroStoreTime);
		RefreshHeroes();
		RefreshHeroPacks();

		newHeroesForSale.SetNew(profile);
		profile.CollectableChanged();
		profile.Save(false);

		if (ShopHeroesRefreshed != null)
			ShopHeroesRefreshed();
	}

	private void RefreshHeroes() {
		for (int i = 0; i < HeroRarityCount; i++) {
			// Passing the slot's current hero as the exclusion avoids rolling the same hero again.
			heroesForSale[i] = RollHero((Rarity)i, heroesForSale[i]);
			dailyHeroPurchaseCounts[i] = 0;
		}
	}

	/// <summary>
	/// Each pack's current hero is excluded before its roll and its new hero after, so a pack
	/// changes hero when possible and the secondary pack never repeats the primary's new hero;
	/// locked packs keep their hero.
	/// </summary>
	private void RefreshHeroPacks() {
		List<UnitCode> dontUseHeroes = new List<UnitCode>();

		foreach (HeroPack heroPack in heroPacks) {
			if (heroPack.IsUnlocked()) {
				dontUseHeroes.Add(heroPack.heroCode);
				heroPack.RollNewPack(profile, data, dontUseHeroes);
				dontUseHeroes.Add(heroPack.heroCode);
			} else {
				continue;
			}
		}

		profile.Save(false);
	}

	/// <summary>
	/// Like RefreshHeroPacks, but only rolls unlocked packs whose hero is None, leaving assigned
	/// packs unchanged.
	/// </summary>
	public void CheckHeroPacks() {
		List<UnitCode> dontUseHeroes = new List<UnitCode>();

		foreach (HeroPack heroPack in heroPacks) {
			if (heroPack.IsUnlocked()) {
				dontUseHeroes.Add(heroPack.heroCode);
				if (heroPack.heroCode == UnitCode.None) {
					heroPack.RollNewPack(profile, data, dontUseHeroes);
					dontUseHeroes.Add(heroPack.heroCode);
				}
			} else {
				continue;
			}
		}
	}

	public HeroPack GetPrimaryHeroPack() {
		return heroPacks[0];
	}

	public bool IsAvailableHeroPackForHero(UnitCode heroCode) {
		return this.heroPacks.Find(heroPack => heroPack.heroCode == heroCode && !heroPack.bought && heroPack.IsUnlocked()) != null;
	}

	/// <summary>
	/// Remaining wait priced in gems: the last refreshHeroStoreFinalMinutes minutes use the
	/// final-minute rate, the rest the normal rate, rounded up. With 100 minutes left, 30 final
	/// minutes and rates 2 and 1: 30*2 + 70*1 = 130.
	/// </summary>
	public int GetRefreshHeroShopCost() {
		float leftFull = (float)TimeUtils.GetTimeRemainning(heroResetTime).TotalMinutes;
		float leftFinal = Mathf.Min((float)SKUSettings.Instance.storeSettings.refreshHeroStoreFinalMinutes, leftFull);
		float leftNormal = (float)leftFull - leftFinal;
		return Mathf.CeilToInt((leftFinal * SKUSettings.Instance.storeSettings.refreshHeroStoreGemCostPerFinalMinutes) + (leftNormal * SKUSettings.Instance.storeSettings.refreshHeroStoreGemCostPerMinute));
	}

	public TimeSpan GetTimeUntilHeroReset() {
		if (TimeUtils.ServerTimeUTC >= heroResetTime) {
			return TimeSpan.FromSeconds(0);
		}
		return heroResetTime - TimeUtils.ServerTimeUTC;
	}

	public void DeductFromHeroResetTime(float value) {
		this.heroResetTime = this.heroResetTime.AddMinutes((double)-value);
	}

	/// <summary>
	/// Price grows 1.4 times per purchase of this slot since the last refresh: no purchases gives
	/// 1.0, two give 1.96.
	/// </summary>
	public float GetHeroPurchaseCostMultiplier(int index) {
		float multiplier = 1.0f;
		for (int i = 0, purchases = dailyHeroPurchaseCounts[index]; i < purchases; i++) {
			multiplier *= 1.4f;
		}
		return multiplier;
	}

	public void HeroPurchased(int index) {
		if (!CanPurchase(index)) {
			Debug.LogWarning("Calling Hero purchase when reached max hero purchases, check your conditions");
			return;
		}
		dailyHeroPurchaseCounts[index]++;
	}

	public bool CanPurchase(int index) {
		return dailyHeroPurchaseCounts[index] < DataAsset.Instance.def.formulas.gameConstants.dailyHeroPurchaseCountMax[index];
	}

	public bool HasShopItemBeenPurchased(int id) {
		return shopItemPurchaseCounts.IndexOf(id) != -1;
	}

	public void ShopItemPurchased(int id) {
		shopItemPurchaseCounts.Add(id);
	}

	public void SetStarterPackPurchaseClock() {
		this.starterPackAvailbleTime = TimeUtils.ServerTimeUTC + TimeSpan.FromHours(hoursBeforeNextStarterPackAvailable);
	}

	/// <summary>
	/// Returns the first unpurchased pack in starterPackIDsInOrder, or null while the 24-hour clock
	/// runs or all are bought; purchases are read through the profile singleton's shopData, not
	/// this instance.
	/// </summary>
	public ShopItemDef GetAvailableStarterPack() {
		foreach (int id in starterPackIDsInOrder) {
			if (!Secure.PlayerProfile.Instance.shopData.HasShopItemBeenPurchased(id) &&
				TimeUtils.ServerTimeUTC >= starterPackAvailbleTime) {
				return DataAsset.Instance.def.GetShopItem(id);
			}
		}
		return null;
	}

	/// <summary>
	/// Starts a subscription of daysInit days; the first gems are mailed at the next midnight
	/// reset.
	/// </summary>
	public void PurchasedDailyGemsPack() {
		this.purchasedDailyGems = true;
		this.daysRemaining = this.daysInit;
		this.dailyGemsResetTime = TimeUtils.GetNextMidnightDateTime();
	}

	public void ResetDailyGemsPack() {
		this.purchasedDailyGems = false;	
		this.daysRemaining = this.daysInit;
	}

	/// <summary>
	/// Mails one day's gems and counts down; starting from 30, the thirtieth call reaches 0 and
	/// ends the subscription, so 30 mails are sent.
	/// </summary>
	public void ResetDailyGemCollection() {
		this.dailyGemsResetTime = TimeUtils.GetNextMidnightDateTime();
		this.daysRemaining--;
		this.MailOutDailyGems();
		if (this.daysRemaining <= 0)
			this.ResetDailyGemsPack();

		profile.Save(false);
	}

	private void MailOutDailyGems() {
		BaseMail dailyGemsMail = new BaseMail();
		LootSet lootSet = DataAsset.Instance.def.GetShopItem(49).lootSet.Clone();
		dailyGemsMail.Init(
			Localization.Instance.GetText("Shop.DailyGems.Title"),
			Localization.Instance.GetText("Shop.DailyGems.Message"),
			lootSet);
		Secure.PlayerProfile.Instance.mailbox.AddRewardMail(dailyGemsMail);
	}

	/// <summary>
	/// When the store setting is on, edits the first starter pack's loot definition in place so its
	/// skill scroll and starter hero become Samurai and its weapon AncientGreatsword.
	/// </summary>
	private void CheckAndChangeStarterPack( DataAsset data ) {

		if (!SKUSettings.Instance.settingsLoaded || !SKUSettings.Instance.storeSettings.showAlternateStarterPack) {
			return;
		}

		ShopItemDef starterPackDef = data.def.GetShopItem( starterPackIDsInOrder[ 0 ] );

		foreach (ILoot loot in starterPackDef.lootSet.loot) {
			if (loot.GetLootType() == LootType.HeroRandomSkillScroll) {
				((LootHeroRandomSkillScroll)loot).heroCode = UnitCode.Samurai;
			}
			if (loot.GetLootType() == LootType.StarterHero) {
				((LootStarterHero)loot).heroCode = UnitCode.Samurai;
			}
			if (loot.GetLootType() == LootType.Weapon) {
				((LootWeapon)loot).weaponCode = WeaponCode.AncientGreatsword;
			}
		}
	}

	/// <summary>
	/// Seeds Unity's random generator with the day count of the next reset, so the rolls depend
	/// only on that date, the shop items and the order of dailyDeals, then reseeds from the current
	/// milliseconds for other callers.
	/// </summary>
	public void RefreshDailyDeals() {
		dailyDealsResetTime = TimeUtils.GetNextMidnightDateTime();
		int daysSinceEpoch = (int)new TimeSpan(dailyDealsResetTime.Ticks).TotalDays;
		UnityEngine.Random.InitState(daysSinceEpoch);
		foreach(DailyDeal deal in dailyDeals) {
			deal.RollNewDeal();
		}
		UnityEngine.Random.InitState(TimeUtils.ServerTimeUTC.Millisecond);

		profile.CollectableChanged();
		profile.Save(false);
		
	}

	/// <summary>
	/// Returns null for a tab without a deal; Validate adds one for each of the three deal tabs.
	/// </summary>
	public DailyDeal GetDailyDeal(ShopTab shopTab) {
		return dailyDeals.Find(item => item.shopTab == shopTab);
	}
}
