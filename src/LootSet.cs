/*
 * Collects loot as a list of ILoot entries tagged with the source it came from. Entries start as
 * raw data, from LootDefs or the Add methods. Convert asks each entry to write its final form into
 * a new set, then merges and sorts that set. Apply, which logs an error on a raw set, grants every
 * entry and reports it to analytics. Clone and Append rebuild each entry from its LootDef rather
 * than sharing references. The remaining methods count entries by type, order them by lists kept
 * in LootTypeClass, and join their names for display.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class LootSet {
    public delegate void AppliedDelegate( LootSet sender );

    /// <summary>
    /// True while entries hold unconverted data; a set produced by Convert is false, and Apply logs
    /// an error when this is true.
    /// </summary>
    public bool isRawData = false;
    /// <summary>
    /// Passed to analytics in Apply and tested by IsCombatConvert and IsShopItem; Convert and Clone
    /// carry it over to the new set.
    /// </summary>
    public AnalyticsManager.LootSources lootSource = AnalyticsManager.LootSources.Combat;
    public List<ILoot> loot = new List<ILoot>();

    public LootSet( bool isRawData, AnalyticsManager.LootSources lootSource ) {
        this.lootSource = lootSource;
        this.isRawData = isRawData;
    }

    /// <summary>
    /// Marks the set raw and turns each def into a typed entry; the list must not be null, unlike
    /// in AddRewardDefs.
    /// </summary>
    public LootSet( List<LootDef> rawData, AnalyticsManager.LootSources lootSource ) {
        this.lootSource = lootSource;
        isRawData = true;
        foreach (LootDef def in rawData) {
            loot.Add( def.ToTypedReward() );
        }
    }

    /// <summary>
    /// Each entry goes through ToRewardDef and ToTypedReward instead of being copied by reference,
    /// so the clone holds entries rebuilt from their plain data.
    /// </summary>
    public LootSet Clone() {
        LootSet clone = new LootSet( isRawData, lootSource );
        foreach (ILoot rewardData in loot) {
            clone.loot.Add( rewardData.ToRewardDef().ToTypedReward() );
        }
        return clone;
    }

    public bool HasLoot() {
        return loot.Count > 0;
    }

    public bool IsCombatConvert() {
        return lootSource == AnalyticsManager.LootSources.Combat || lootSource == AnalyticsManager.LootSources.DailyChest;
    }

    public bool IsShopItem() {
        return lootSource == AnalyticsManager.LootSources.Shop || lootSource == AnalyticsManager.LootSources.BasicKeeperChest ||
               lootSource == AnalyticsManager.LootSources.GreaterKeeperChest || lootSource == AnalyticsManager.LootSources.AwesomeKeeperChest;
    }

    /// <summary>
    /// The loop variable hides the loot field, so this.loot is needed to reach the target list;
    /// entries are rebuilt from their LootDef form, as in Clone.
    /// </summary>
    public void Append( List<ILoot> srcLoot ) {
        foreach (ILoot loot in srcLoot) {
            this.loot.Add( loot.ToRewardDef().ToTypedReward() );
        }
    }

    /// <summary>
    /// Same rebuild, reading the other set's list; this set's isRawData flag and source stay as
    /// they are.
    /// </summary>
    public void Append( LootSet lootSet ) {
        foreach (ILoot loot in lootSet.loot) {
            this.loot.Add( loot.ToRewardDef().ToTypedReward() );
        }
    }

    /// <summary>
    /// Tolerates null and keeps existing entries, but always marks the set raw, even when nothing
    /// is added.
    /// </summary>
    public void AddRewardDefs( List<LootDef> rawData ) {
        isRawData = true;
        if (rawData != null) {
            foreach (LootDef def in rawData) {
                loot.Add( def.ToTypedReward() );
            }
        }
    }

    /// <summary>
    /// The foreach collection is the field; the loop variable shadows it only inside the body. Each
    /// entry writes its converted form into the new set, so one entry may add zero or more results.
    /// For example, LootArmorSet rolls a missing level and calls AddArmorSet, or adds nothing for
    /// None. Merge runs before SortLoot, so the combined entries are sorted once.
    /// </summary>
    public LootSet Convert( LootSetConvertConfig convertConfig ) {
        LootSet converted = new LootSet( false, lootSource );

        foreach (ILoot loot in loot) {
            loot.Convert( converted, convertConfig );
        }

        converted.Merge();
        converted.SortLoot();

        return converted;
    }

    public void SortLoot() {
        SortLoot( CompareLoot );
    }

    public void SortLootForNewHeroPack() {
        SortLoot( CompareNewHeroPackLoot );
    }

    /// <summary>
    /// Pairwise pass over the list. For two entries of the same runtime class, first.Merge(second)
    /// returning true means second was absorbed, so it is removed and j steps back to check the
    /// entry that slid into its place. For example, [A1, B, A2] with A1 absorbing A2 ends as [A1,
    /// B].
    /// </summary>
    public void Merge() {
        for (int i = 0; i < loot.Count; i++) {
            ILoot first = loot[i];
            for (int j = i + 1; j < loot.Count; j++) {
                ILoot second = loot[j];
                if (first.GetType() == second.GetType() && first.Merge( second )) {
                    loot.RemoveAt( j );
                    j--;
                }
            }
        }
    }

    /// <summary>
    /// Each def comes from the entry's ToRewardDef, so the result can be fed back into the list
    /// constructor or AddRewardDefs.
    /// </summary>
    public List<LootDef> ConvertToLootDefs() {
        List<LootDef> rewardDefs = new List<LootDef>();

        foreach (ILoot rewardData in loot) {
            rewardDefs.Add( rewardData.ToRewardDef() );
        }

        return rewardDefs;
    }

    /// <summary>
    /// The raw check only logs, and the loop still grants every entry. Each grant is followed by
    /// one analytics event with the entry's name, quantity, level, this set's source and the type
    /// name taken from its LootDef.
    /// </summary>
    public void Apply() {
        if (isRawData) {
            Debug.LogError( "Can't apply raw data" );
        }

        foreach (ILoot loot in loot) {
            loot.Apply();
            Singleton<AnalyticsManager>.singleton.getLoot( loot.GetName(), (loot.GetQuantity()), loot.GetLevel(), lootSource, loot.ToRewardDef().type.ToString() );
        }
    }

    /// <summary>
    /// Sums GetQuantity over entries whose GetLootType matches, giving 0 when there are none.
    /// </summary>
    public int GetRewardTypeQty( LootType rewardType ) {
        List<ILoot> rewardsByType = GetRewardsByType( rewardType );
        int rtype = 0;

        foreach (ILoot reward in rewardsByType) {
            rtype += reward.GetQuantity();
        }
        return rtype;
    }

    /// <summary>
    /// Only FixedSkillScroll entries are counted, so random skill scrolls of the same scroll type
    /// are left out.
    /// </summary>
    public int GetSkillScrollQty( SkillScrollType type ) {
        int n = 0;
        List<ILoot> skillScrollRewards = GetRewardsByType( LootType.FixedSkillScroll );
        foreach (ILoot ss in skillScrollRewards) {
            LootFixedSkillScroll skillScrollReward = ss as LootFixedSkillScroll;
            if (skillScrollReward.skillScrollType == type) {
                n += skillScrollReward.GetQuantity();
            }
        }
        return n;
    }

    public int GetPortalStoneQty( HeroRewardType type ) {
        int heroRewardNum = 0;
        List<ILoot> heroRewardsByType = GetRewardsByType( LootType.HeroPortal );
        foreach (ILoot heroReward in heroRewardsByType) {
            LootHeroPortal heroPortal = heroReward as LootHeroPortal;
            if (heroPortal.heroRewardType == type) {
                heroRewardNum += heroPortal.GetQuantity();
            }
        }
        return heroRewardNum;
    }

    // Gets number of potions, including MysteryPotions
    public int GetPotionQty() {
        int potionQty = 0;
        List<ILoot> loots = GetRewardsByType( LootType.Potion );
        foreach (LootPotion loot in loots) {
            potionQty += loot.GetQuantity();
        }
        List<ILoot> lootsMystery = GetRewardsByType( LootType.MysteryPotion );
        foreach (LootMysteryPotion loot in lootsMystery) {
            potionQty += loot.GetQuantity();
        }
        return potionQty;
    }

    /// <summary>
    /// Returns a new list in the set's current order, so callers can change the list without
    /// touching the set; the entries themselves are shared.
    /// </summary>
    public List<ILoot> GetRewardsByType( LootType rewardType ) {
        List<ILoot> rewards = new List<ILoot>();
        foreach (ILoot loot in loot) {
            if (loot.GetLootType() == rewardType) {
                rewards.Add( loot );
            }
        }
        return rewards;
    }

    /// <summary>
    /// List.Sort is not stable, so entries that compare equal may swap places.
    /// </summary>
    public void SortLoot( Comparison<ILoot> compareFunc ) {
        loot.Sort( compareFunc );
    }

    /// <summary>
    /// Entries are ordered by the position of their type in LootTypeClass.lootTypeSortOrder, with
    /// earlier positions first. Ties between two components go to component order, and all other
    /// ties go to a name comparison.
    /// </summary>
    public int CompareLoot( ILoot lootA, ILoot lootB ) {
        if (GetLootOrder( lootA.GetLootType() ) < GetLootOrder( lootB.GetLootType() )) {
            return -1;
        } else if (GetLootOrder( lootA.GetLootType() ) > GetLootOrder( lootB.GetLootType() )) {
            return 1;
        } else if (lootA is LootComponent && lootB is LootComponent) {
            return CompareComponentLoot( lootA, lootB );
        } else {
            return lootA.GetName().CompareTo( lootB.GetName() );
        }
    }

    /// <summary>
    /// Returns 0 for components with the same order, so those are not further ordered by name.
    /// </summary>
    public int CompareComponentLoot( ILoot lootA, ILoot lootB ) {
        if (GetComponentLootOrder( ((LootComponent) lootA).componentType ) < GetComponentLootOrder( ((LootComponent) lootB).componentType )) {
            return -1;
        } else if (GetComponentLootOrder( ((LootComponent) lootA).componentType ) > GetComponentLootOrder( ((LootComponent) lootB).componentType )) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Same shape as CompareLoot but uses the new-hero-pack order and has no component tie-break.
    /// </summary>
    public int CompareNewHeroPackLoot( ILoot lootA, ILoot lootB ) {
        if (GetNewHeroPackLootOrder( lootA.GetLootType() ) < GetNewHeroPackLootOrder( lootB.GetLootType() )) {
            return -1;
        } else if (GetNewHeroPackLootOrder( lootA.GetLootType() ) > GetNewHeroPackLootOrder( lootB.GetLootType() )) {
            return 1;
        } else {
            return lootA.GetName().CompareTo( lootB.GetName() );
        }
    }

    /// <summary>
    /// A type's sort key is its position in the shared order list, so reordering that list changes
    /// how every set sorts.
    /// </summary>
    public int GetLootOrder( LootType type ) {
        return LootTypeClass.lootTypeSortOrder.IndexOf( type );
    }

    public int GetComponentLootOrder( ComponentType type ) {
        return LootTypeClass.componentTypeSortOrder.IndexOf( type );
    }

    public int GetNewHeroPackLootOrder( LootType type ) {
        return LootTypeClass.newHeroPackLootTypeSortOrder.IndexOf( type );
    }

    // rolling / adding
    public void AddSkillPoints( int skillPoints ) {
        if (skillPoints > 0) {
            loot.Add( new LootSkillPoints( skillPoints ) );
        }
    }

    public void AddFixedSkillScroll( SkillScrollType skillScrollType, SkillCode skillCode ) {
        loot.Add( new LootFixedSkillScroll( skillCode, skillScrollType ) );
    }

    public void AddRandomSkillScroll( SkillScrollType skillScrollType, int qty = 1 ) {
        if (qty > 0) {
            loot.Add( new LootRandomSkillScroll( skillScrollType, qty ) );
        }
    }

    public void AddRandomHeroSkillScroll( UnitCode heroCode, SkillScrollType skillScrollType, int qty = 1 ) {
        if (qty > 0) {
            loot.Add( new LootHeroRandomSkillScroll( skillScrollType, qty, heroCode ) );
        }
    }

    public void AddTrainingPointsMultiplier( int baseAmount, LootTypeMultiplier typeMultiplier ) {
        if (baseAmount > 0) {
            loot.Add( new LootTrainingPointsMultiplier( baseAmount, typeMultiplier ) );
        }
    }

    public void AddArtisanPointsMultiplier( int baseAmount, LootTypeMultiplier typeMultiplier ) {
        if (baseAmount > 0) {
            loot.Add( new LootArtisanMultiplier( baseAmount, typeMultiplier ) );
        }
    }

    public void AddGoldMultiplier( int baseAmount, LootTypeMultiplier typeMultiplier ) {
        if (baseAmount > 0) {
            loot.Add( new LootGoldMultiplier( baseAmount, typeMultiplier ) );
        }
    }

    public void AddFoodMultiplier( int baseAmount, LootTypeMultiplier typeMultiplier ) {
        if (baseAmount > 0) {
            loot.Add( new LootFoodMultiplier( baseAmount, typeMultiplier ) );
        }
    }

    public void AddSkillPointsMultiplier( int baseAmount, LootTypeMultiplier typeMultiplier ) {
        if (baseAmount > 0) {
            loot.Add( new LootSkillPointsMultiplier( baseAmount, typeMultiplier ) );
        }
    }

    public void AddGold( int gold, int bonusGold = 0 ) {
        if (gold > 0) {
            loot.Add( new LootGold( gold, bonusGold ) );
        }
    }

    public void AddMysteryPotion( int productID, int qty, int minUncommonQty, int minRareQty, int minSuperRareQty, int minEpicQty ) {
        loot.Add( new LootMysteryPotion( productID, qty, minUncommonQty, minRareQty, minSuperRareQty, minEpicQty ) );
    }

    public void AddValor( int valor ) {
        if (valor > 0) {
            loot.Add( new LootValor( valor ) );
        }
    }

    public void AddPrestige( int prestige ) {
        if (prestige > 0) {
            loot.Add( new LootPrestige( prestige ) );
        }
    }

    /// <summary>
    /// Adds qty separate one-chest entries rather than one entry with a count; a qty of zero or
    /// less adds none.
    /// </summary>
    public void AddBattleChest( BattleChestRarity rarity, int qty = 1 ) {
        for (int i = 0; i < qty; ++i) {
            loot.Add( new LootBattleChest( rarity ) );
        }
    }

    public void AddGuildMarks( int guildMarks ) {
        if (guildMarks > 0) {
            loot.Add( new LootGuildMarks( guildMarks ) );
        }
    }

    public void AddRecipe( int recipeType, int recipeCode ) {
        loot.Add( new LootRecipe( recipeType, recipeCode ) );
    }

    /// <summary>
    /// Puts the bonus on the first gold entry, creating a zero-gold entry when there is none. The
    /// bonus is set, not added: AddBonusGold(50) followed by AddBonusGold(30) leaves 30.
    /// </summary>
    public void AddBonusGold( int bonusGold ) {
        if (bonusGold > 0) {
            List<ILoot> goldRewards = GetRewardsByType( LootType.Gold );
            LootGold lootGold = null;
            if (goldRewards.Count == 0) {
                lootGold = new LootGold( 0, 0 );
                loot.Add( lootGold );
            } else {
                lootGold = goldRewards[0] as LootGold;
            }

            lootGold.bonusGold = bonusGold;
        }
    }

    /// <summary>
    /// Same pattern as AddBonusGold, applied to the first training points entry.
    /// </summary>
    public void AddBonusTP( int bonusTP ) {
        if (bonusTP > 0) {
            List<ILoot> trainingPointRewards = GetRewardsByType( LootType.TrainingPoints );
            LootTrainingPoints lootTP = null;
            if (trainingPointRewards.Count == 0) {
                lootTP = new LootTrainingPoints( 0, 0 );
                loot.Add( lootTP );
            } else {
                lootTP = trainingPointRewards[0] as LootTrainingPoints;
            }

            lootTP.bonusTP = bonusTP;
        }
    }

    /// <summary>
    /// Same pattern, applied to the first artisan training points entry.
    /// </summary>
    public void AddBonusAP( int bonusAP ) {
        if (bonusAP > 0) {
            List<ILoot> trainingPointRewards = GetRewardsByType( LootType.ArtisanTrainingPoints );
            LootArtisanTrainingPoints lootAP = null;
            if (trainingPointRewards.Count == 0) {
                lootAP = new LootArtisanTrainingPoints( 0, 0 );
                loot.Add( lootAP );
            } else {
                lootAP = trainingPointRewards[0] as LootArtisanTrainingPoints;
            }

            lootAP.bonusAP = bonusAP;
        }
    }

    public void AddHeroPortal( HeroRewardType heroRewardType, int qty ) {
        // Only zero is skipped; a negative quantity is still added.
        if (qty == 0) {
            return;
        }
        loot.Add( new LootHeroPortal( heroRewardType, qty ) );
    }

    public void AddTrainingPoints( int tp, int bonusTP = 0 ) {
        if (tp == 0) {
            return;
        }
        loot.Add( new LootTrainingPoints( tp, bonusTP ) );
    }

    public void AddArtisanTrainingPoints( int ap, int bonusAP = 0 ) {
        if (ap == 0) {
            return;
        }
        loot.Add( new LootArtisanTrainingPoints( ap, bonusAP ) );
    }

    public void AddKeeperXP( int keeperXP ) {
        if (keeperXP == 0) {
            return;
        }
        loot.Add( new LootKeeperXP( keeperXP ) );
    }

    public void AddEventPoints( SKUEventType eventType, int points ) {
        if (points > 0) {
            loot.Add( new LootEventPoints( eventType, points ) );
        }
    }

    public void AddDungeonKeys( int keys ) {
        if (keys > 0) {
            loot.Add( new LootDungeonKeys( keys ) );
        }
    }

    public void AddWizardTowerTickets( int qty ) {
        if (qty > 0) {
            loot.Add( new LootWizardTowerTickets( qty ) );
        }
    }

    public void AddArmorSet( ArmorSetCode armorSetCode, int level ) {
        loot.Add( new LootArmorSet( armorSetCode, level ) );
    }

    public void AddComponent( ComponentType componentType, int qty ) {
        loot.Add( new LootComponent( componentType, qty ) );
    }

    public void AddDefense( UnitCode defenseUnitCode, int defenseLevel ) {
        // A code that is not a defense unit is logged but still added; UnitCode.None skips the
        // lookup and is added as it is.
        if ((defenseUnitCode != UnitCode.None) && (DataAsset.Instance.def.GetUnit( defenseUnitCode ).unitType != UnitType.Defense)) {
            Debug.LogError( "AddDefense(" + defenseUnitCode + ")" );
        }
        loot.Add( new LootDefense( defenseUnitCode, defenseLevel ) );
    }

    public void AddFood( int food ) {
        if (food > 0) {
            loot.Add( new LootFood( food ) );
        }
    }

    public void AddPotions( PotionType potionType, Rarity rarity, int qty ) {
        if (qty > 0) {
            loot.Add( new LootPotion( potionType, rarity, qty ) );
        }
    }

    public void AddDailyGemsPack() {
        loot.Add( new LootDailyGemsPack() );
    }

    /// <summary>
    /// Both level and quantity must be positive for the booster to be added.
    /// </summary>
    public void AddItemBooster( CombineMenuType combineType, Rarity rarity, int level, int qty ) {
        if ((level > 0) && (qty > 0)) {
            loot.Add( new LootItemBooster( combineType, rarity, level, qty ) );
        }
    }

    public void AddCatacombMaps( int catacombMapQty ) {
        if (catacombMapQty > 0) {
            loot.Add( new LootCatacombMap( catacombMapQty ) );
        }
    }

    public void AddTowerTrophies( int towerTrophies ) {
        if (towerTrophies > 0) {
            loot.Add( new LootTowerTrophies( towerTrophies ) );
        }
    }

    public void AddHero( UnitCode heroCode ) {
        // Checks that the data asset exists before looking up the hero, and logs None as an error,
        // unlike AddDefense and AddMonster. In every case the entry is still added.
        if (DataAsset.Instance == null || (heroCode == UnitCode.None) || (DataAsset.Instance.def.GetUnit( heroCode ).unitType != UnitType.Hero)) {
            Debug.LogError( "AddHero(" + heroCode + ")" );
        }
        loot.Add( new LootHero( heroCode ) );
    }

    public void AddStarterHero( UnitCode heroCode, int soulLevel ) {
        if (DataAsset.Instance == null || (heroCode == UnitCode.None) || (DataAsset.Instance.def.GetUnit( heroCode ).unitType != UnitType.Hero)) {
            Debug.LogError( "AddStarterHero(" + heroCode + ")" );
        }
        loot.Add( new LootStarterHero( heroCode, soulLevel ) );
    }

    public void AddMonster( UnitCode monsterCode, int monsterLevel ) {
        if ((monsterCode != UnitCode.None) && (DataAsset.Instance.def.GetUnit( monsterCode ).unitType != UnitType.Monster)) {
            Debug.LogError( "AddMonster(" + monsterCode + ")" );
        }
        loot.Add( new LootMonster( monsterCode, monsterLevel ) );
    }

    public void AddPlatinum( int platinum ) {
        if (platinum > 0) {
            loot.Add( new LootPlatinum( platinum ) );
        }
    }

    public void AddSoulStone( UnitCode unitCode, int qty = 1 ) {
        if (qty > 0) {
            loot.Add( new LootSoulStone( unitCode, qty ) );
        }
    }

    public void AddHeroicMissionSoulStone( UnitCode unitCode, int qty = 1 ) {
        if (qty > 0) {
            loot.Add( new LootHeroicMissionSoulStone( unitCode, qty ) );
        }
    }

    public void AddWeapon( WeaponCode weaponCode, int level ) {
        loot.Add( new LootWeapon( weaponCode, level ) );
    }

    public void AddRandomAdventureLoot( int qty ) {
        loot.Add( new LootRandomAdventureLootDrop( qty ) );
    }

    public void AddGuildShopResourcePack( int qty ) {
        loot.Add( new LootGuildShopResourcesPack( qty ) );
    }

    public void AddBattleKeys( int qty ) {
        loot.Add( new LootBattleKeys( qty ) );
    }

    public void AddSkillTomes( int qty ) {
        loot.Add( new LootSkillTome( qty ) );
    }

    public void AddSkin( UnitCode hero, UnitSkin skin ) {
        loot.Add( new LootSkin( hero, skin ) );
    }

    public void AddRandomWeapon( Rarity rarity, int level ) {
        loot.Add( new LootRandomWeapon( rarity, level ) );
    }

    public void AddRandomArmor( Rarity rarity, int level ) {
        loot.Add( new LootRandomArmor( rarity, level ) );
    }

    public void AddRandomDefense( Rarity rarity, int level ) {
        loot.Add( new LootRandomDefense( rarity, level ) );
    }

    public void AddRandomMonster( Rarity rarity, int level ) {
        loot.Add( new LootRandomMonster( rarity, level ) );
    }

    /// <summary>
    /// Joins entry names with ", " in list order; an empty set gives an empty string.
    /// </summary>
    public string FormatRewards() {
        StringBuilder sb = new StringBuilder();
        bool first = true;
        foreach (ILoot t in loot) {
            if (first) {
                first = false;
            } else {
                sb.Append( ", " );
            }
            sb.Append( t.GetName() );
        }
        return sb.ToString();
    }
}
