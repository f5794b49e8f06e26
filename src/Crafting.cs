/*
 * Holds a player's crafting state: three artisans, a component stock, recipes grouped by weapon
 * class, armor class and defence role, and one timed learning slot per crafting type. InitDataDef
 * must run after loading, because it rebuilds the runtime recipe list, chains each category's
 * recipes by unlock order, and wires artisan level changes so every recipe's base level is
 * recomputed. Learning only advances when Update is called, which finishes expired slots and
 * resets the daily video count. Crafting rolls an item level from a recipe's base level, and
 * component counts live in an inventory list that grows lazily on lookup.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// Serialized group pairing one weapon class with its recipes; InitDataDef reuses an existing group
/// for a class before creating one, and leaves the recipes sorted by unlock order.
/// </summary>
[Serializable]
public class WeaponCategoryRecipes
{
    public WeaponClassType category;
    public List<WeaponRecipe> recipes;
}

/// <summary>
/// Armor counterpart of WeaponCategoryRecipes, keyed by armor class.
/// </summary>
[Serializable]
public class ArmorCategoryRecipes
{
    public ArmorClassType category;
    public List<ArmorRecipe> recipes;
}

/// <summary>
/// Defence counterpart of WeaponCategoryRecipes, keyed by the unit's role type.
/// </summary>
[Serializable]
public class DefenceCategoryRecipes
{
    public UnitRoleType category;
    public List<DefenceRecipe> recipes;
}

[Serializable]
public class Crafting
{
    /// <summary>
    /// Artisan levels feed FindBaseCraftLevel and CanArtisansCraft; InitDefault and InitDataDef
    /// create any missing artisan with its matching type.
    /// </summary>
    public Artisan alchemist;
    public Artisan blacksmith;
    public Artisan engineer;

    /// <summary>
    /// Owned component counts, normally one entry per type, as GetCraftingComponent adds a zero
    /// entry on first lookup of a type.
    /// </summary>
    public List<CraftingComponentInventory> craftingComponentInv;
    public List<WeaponCategoryRecipes> weaponCategoryRecipes;
    public List<ArmorCategoryRecipes> armorCategoryRecipes;
    public List<DefenceCategoryRecipes> defenceCategoryRecipes;

    //These need to always be 3 in length as there can always only be a max of 1 learning each type
    //value is null if there is no recipe learning being learnt for each type
    public List<string> learningRecipeIDs;
    /// <summary>
    /// Completion time per slot, indexed like learningRecipeIDs; Update only acts on a slot while
    /// its ID is non-null.
    /// </summary>
    public List<DateTime> learningRecipeCompleteTimes;

    /// <summary>
    /// Count of learning videos watched since the last reset; Update zeroes it once server time
    /// passes learningRecipeVideoResetCountTime and then moves that time to the next midnight.
    /// </summary>
    public int learningRecipeVideosWatchedToday;
    public DateTime learningRecipeVideoResetCountTime;

    /// <summary>
    /// Persisted one-time flag, so the tutorial analytics step is reported only for the first
    /// Falchion crafted.
    /// </summary>
    public bool craftedFalchion;

    /// <summary>
    /// Every recipe of all three kinds, rebuilt by InitDataDef; UID lookups, base-level rechecks
    /// and the first-recipe learnt pass all walk this list.
    /// </summary>
    [JsonIgnore]
    [NonSerialized]
    public List<Recipe> allRecipes;

    /// <summary>
    /// Runtime references set by InitDefault or InitDataDef and excluded from both serializers; the
    /// profile is saved after discoveries, level rechecks, learning completion and crafts.
    /// </summary>
    [JsonIgnore]
    [NonSerialized]
    Secure.PlayerProfile profile;
    [JsonIgnore]
    [NonSerialized]
    DataAsset data;
    /// <summary>
    /// Display orders used by the category sort comparers, filled at the end of InitDataDef just
    /// before each sort.
    /// </summary>
    [JsonIgnore]
    [NonSerialized]
    List<WeaponClassType> weaponCategoryDisplayOrder;
    [JsonIgnore]
    [NonSerialized]
    List<ArmorClassType> armorCategoryDisplayOrder;

	/// <summary>
	/// Fresh-profile setup that creates the three artisans and an empty component list. It sets no
	/// data asset, recipe lists or learning slots, so InitDataDef still has to run before any
	/// recipe or learning call.
	/// </summary>
	public void InitDefault(Secure.PlayerProfile profile) {
        this.profile = profile;
        alchemist = new Artisan();
		alchemist.type = ArtisanType.alchemist;
		blacksmith = new Artisan();
		blacksmith.type = ArtisanType.blacksmith;
		engineer = new Artisan();
		engineer.type = ArtisanType.engineer;
        craftingComponentInv = new List<CraftingComponentInventory>();
	}

    /// <summary>
    /// Repairs loaded state and builds recipes: null artisans and lists are recreated, the learning
    /// lists are padded to three slots, and each craftable asset gets its saved recipe or a new
    /// one, then Init and a base level. The recipe passes come after the artisans exist because
    /// FindBaseCraftLevel reads their levels.
    /// </summary>
    public void InitDataDef(DataAsset data, Secure.PlayerProfile PlayerProfile)
    {
        profile = PlayerProfile;
        this.data = data;
        if (alchemist == null)
        {
            alchemist = new Artisan();
            alchemist.type = ArtisanType.alchemist;
        }
        if (blacksmith == null)
        {
            blacksmith = new Artisan();
            blacksmith.type = ArtisanType.blacksmith;
        }
        if (engineer == null)
        {
            engineer = new Artisan();
            engineer.type = ArtisanType.engineer;
        }
        if (craftingComponentInv == null)
        {
            craftingComponentInv = new List<CraftingComponentInventory>();
        }
        if(learningRecipeIDs == null)
        {
            learningRecipeIDs = new List<string>();
        }
        // Padding to three keeps slot indexes by crafting type value in range; each added entry is
        // null, meaning nothing is being learnt in that slot.
        while (learningRecipeIDs.Count < 3)
        {
            learningRecipeIDs.Add(null);
        }
        if(learningRecipeCompleteTimes == null)
        {
            learningRecipeCompleteTimes = new List<DateTime>();
        }
        // Pads with default DateTime to match the ID padding.
        while (learningRecipeCompleteTimes.Count < 3)
        {
            learningRecipeCompleteTimes.Add(default(DateTime));
        }

        // Any artisan level change reruns CheckForRecipeBaseLevelChanges over allRecipes.
        alchemist.LevelChangedEvent += ArtisanLevelChanged;
        blacksmith.LevelChangedEvent += ArtisanLevelChanged;
        engineer.LevelChangedEvent += ArtisanLevelChanged;

        if (weaponCategoryRecipes == null)
            weaponCategoryRecipes = new List<WeaponCategoryRecipes>();
        if (armorCategoryRecipes == null)
            armorCategoryRecipes = new List<ArmorCategoryRecipes>();
        if (defenceCategoryRecipes == null)
            defenceCategoryRecipes = new List<DefenceCategoryRecipes>();

        List<WeaponAsset> weaps = data.def.GetAllCraftableWeapons();
        foreach (var weap in weaps)
        {
            WeaponRecipe recipe = GetOrMakeWeaponRecipeForCategory(weap);
            recipe.Init(weap);
            recipe.baseLevel = FindBaseCraftLevel(recipe);
        }

        List<ArmorSetAsset> armor = data.def.GetAllCraftableArmor();
        foreach (var set in armor)
        {
            ArmorRecipe recipe = GetOrMakeArmorRecipeForCategory(set);
            recipe.Init(set);
            recipe.baseLevel = FindBaseCraftLevel(recipe);
        }

        List<UnitAsset> defense = data.def.GetAllCraftableDefences();
        foreach (var unit in defense)
        {
            DefenceRecipe recipe = GetOrMakeDefenceRecipeForCategory(unit);
            recipe.Init(unit);
            recipe.baseLevel = FindBaseCraftLevel(recipe);
        }

        // allRecipes is reset before the ValidateRecipes calls because each call appends its
        // category to it; reassigning category.recipes leaves every category sorted by unlock
        // order.
        allRecipes = new List<Recipe>();
        foreach (var category in weaponCategoryRecipes)
        {
            category.recipes = ValidateRecipes<WeaponRecipe>(category.recipes.Cast<Recipe>().ToList());
        }
        foreach (var category in armorCategoryRecipes)
        {
            category.recipes = ValidateRecipes<ArmorRecipe>(category.recipes.Cast<Recipe>().ToList());
        }
        foreach (var category in defenceCategoryRecipes)
        {
            category.recipes = ValidateRecipes<DefenceRecipe>(category.recipes.Cast<Recipe>().ToList());
        }

        //Set first recipe of each type to learnt
        foreach (var recipe in allRecipes)
        {
            // Runs only after allRecipes is complete, so the head of every category chain
            // (unlockOrder 0) is learnt on each load, including recipes new to the data.
            if (recipe.craftingRecipe.unlockOrder == 0)
            {
                recipe.SetLearnt(profile, true);
            }
        }

        weaponCategoryDisplayOrder = new List<WeaponClassType>()
        {
            WeaponClassType.OneHandedSlashing,
            WeaponClassType.OneHandedHacking,
            WeaponClassType.OneHandedStabbing,
            WeaponClassType.Wand,
            WeaponClassType.TwoHandedSlashing,
            WeaponClassType.TwoHandedHacking,
            WeaponClassType.TwoHandedStabbing,
            WeaponClassType.Staff,
            WeaponClassType.Bow,
            WeaponClassType.Fist
        };
        // A category missing from the display order gets IndexOf -1 and sorts ahead of all listed
        // ones.
        weaponCategoryRecipes.Sort(SortByWeaponCategory);

        armorCategoryDisplayOrder = new List<ArmorClassType>()
        {
            ArmorClassType.Cloth,
            ArmorClassType.Leather,
            ArmorClassType.Chain,
            ArmorClassType.Plate,
            ArmorClassType.Mail
        };
        armorCategoryRecipes.Sort(SortByArmorCategory);
    }

    public List<Artisan> GetAllArtisans()
    {
        return new List<Artisan>() { alchemist, blacksmith, engineer };
    }

    /// <summary>
    /// Orders categories by position in weaponCategoryDisplayOrder; equal positions compare as 0,
    /// and List.Sort is unstable, so their relative order is not kept.
    /// </summary>
    int SortByWeaponCategory(WeaponCategoryRecipes a, WeaponCategoryRecipes b)
    {
        int aIndex = weaponCategoryDisplayOrder.IndexOf(a.category);
        int bIndex = weaponCategoryDisplayOrder.IndexOf(b.category);
        if (aIndex < bIndex)
        {
            return -1;
        }
        else if(aIndex > bIndex)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Same ordering as SortByWeaponCategory, using armorCategoryDisplayOrder.
    /// </summary>
    int SortByArmorCategory(ArmorCategoryRecipes a, ArmorCategoryRecipes b)
    {
        int aIndex = armorCategoryDisplayOrder.IndexOf(a.category);
        int bIndex = armorCategoryDisplayOrder.IndexOf(b.category);
        if (aIndex < bIndex)
        {
            return -1;
        }
        else if (aIndex > bIndex)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Sorts one category by unlock order and links each recipe to the one before it, so
    /// recipes[i].prevRecipe gates recipe i; for example, orders 0, 1, 2 give A, then B after A,
    /// then C after B, and the first recipe is not assigned a predecessor. Every non-Epic recipe is
    /// marked found, leaving only Epic ones to be discovered. The sorted recipes are appended to
    /// allRecipes and returned as type T.
    /// </summary>
    List<T> ValidateRecipes<T>(List<Recipe> recipes)
    {
        recipes.Sort(SortByUnlockOrder);
        for(int i = 1; i < recipes.Count; i++) {
            Recipe cur = recipes[i];
            Recipe prev = recipes[i - 1];
            cur.prevRecipe = prev;
        }

        for(int j=0; j<recipes.Count; j++) {
            var r = recipes[j];
            if (r.Rarity != Rarity.Epic)
                r.found = true;
        }

        allRecipes.AddRange(recipes);
        return recipes.OfType<T>().ToList();
    }

    //Gets Or Adds Weapon(Recipe) to correct WeaponCategoryRecipes in list
    WeaponRecipe GetOrMakeWeaponRecipeForCategory(WeaponAsset weap)
    {
        WeaponCategoryRecipes category = weaponCategoryRecipes.Find((catRec) => { return catRec.category == weap.weaponClass; });
        if (category == null)
        {
            category = new WeaponCategoryRecipes();
            category.category = weap.weaponClass;
            weaponCategoryRecipes.Add(category);
        }

        if (category.recipes == null)
            category.recipes = new List<WeaponRecipe>();

        // The recipe is matched by weapon code, so flags saved on an existing recipe survive
        // reloads; a recipe created here starts with isNew false.
        WeaponRecipe recipe = category.recipes.Find((WeaponRecipe existing) => { return existing.weaponCode == weap.code; });
        if (recipe == null)
        {
            recipe = new WeaponRecipe();
            recipe.weaponCode = weap.code;
            recipe.isNew = false;
            category.recipes.Add(recipe);
        }
        return recipe;
    }

    /// <summary>
    /// Same get-or-add as for weapons, keyed by armor class and armor set code.
    /// </summary>
    ArmorRecipe GetOrMakeArmorRecipeForCategory(ArmorSetAsset armor)
    {
        ArmorCategoryRecipes category = armorCategoryRecipes.Find((catRec) => { return catRec.category == armor.armorClass; });
        if (category == null)
        {
            category = new ArmorCategoryRecipes();
            category.category = armor.armorClass;
            armorCategoryRecipes.Add(category);
        }

        if (category.recipes == null)
            category.recipes = new List<ArmorRecipe>();

        ArmorRecipe recipe = category.recipes.Find((ArmorRecipe existing) => { return existing.armorSetCode == armor.code; });
        if (recipe == null)
        {
            recipe = new ArmorRecipe();
            recipe.armorSetCode = armor.code;
            recipe.isNew = false;
            category.recipes.Add(recipe);
        }

        return recipe;
    }

    /// <summary>
    /// Same get-or-add as for weapons, keyed by unit role type and unit code.
    /// </summary>
    DefenceRecipe GetOrMakeDefenceRecipeForCategory(UnitAsset defence)
    {
        DefenceCategoryRecipes category = defenceCategoryRecipes.Find((catRec) => { return catRec.category == defence.roleType; });
        if (category == null)
        {
            category = new DefenceCategoryRecipes();
            category.category = defence.roleType;
            defenceCategoryRecipes.Add(category);
        }

        if (category.recipes == null)
            category.recipes = new List<DefenceRecipe>();

        DefenceRecipe recipe = category.recipes.Find((DefenceRecipe existing) => { return existing.unitCode == defence.unitCode; });
        if (recipe == null)
        {
            recipe = new DefenceRecipe();
            recipe.unitCode = defence.unitCode;
            recipe.isNew = false;
            category.recipes.Add(recipe);
        }
        return recipe;
    }

    /// <summary>
    /// Ascending by craftingRecipe.unlockOrder; ties return 0.
    /// </summary>
    int SortByUnlockOrder(Recipe a, Recipe b)
    {
        if(a.craftingRecipe.unlockOrder < b.craftingRecipe.unlockOrder) {
            return -1;
        }

        return a.craftingRecipe.unlockOrder > b.craftingRecipe.unlockOrder ? 1 : 0;
    }

    //---Sorting into categorised recipes stuff
    public List<RecipeID> GetUndiscoveredRecipes()
    {
        // Collects recipes not yet found whose chain predecessor is learnt or absent. Each one is
        // packed as a RecipeID of crafting type and code integers, in the order weapons, then
        // armor, then defences.
        List<RecipeID> sorted = new List<RecipeID>();
        //Weapons
        foreach(var weaponCategories in weaponCategoryRecipes)
        {
            foreach(var recipe in weaponCategories.recipes)
            {
                if (!recipe.found)
                {
                    if (recipe.prevRecipe == null || recipe.prevRecipe.learnt)
                    {
                        sorted.Add(new RecipeID((int)CraftingType.Weapon, (int)recipe.weaponCode));
                    }
                }
            }
        }
        //Armors
        foreach (var armorCategories in armorCategoryRecipes)
        {
            foreach (var recipe in armorCategories.recipes)
            {
                if (!recipe.found)
                {
                    if (recipe.prevRecipe == null || recipe.prevRecipe.learnt)
                    {
                        sorted.Add(new RecipeID((int)CraftingType.Armor, (int)recipe.armorSetCode));
                    }
                }
            }
        }
        //Defences
        foreach (var defenceCategories in defenceCategoryRecipes)
        {
            foreach (var recipe in defenceCategories.recipes)
            {
                if (!recipe.found)
                {
                    if (recipe.prevRecipe == null || recipe.prevRecipe.learnt)
                    {
                        sorted.Add(new RecipeID((int)CraftingType.Defence, (int)recipe.unitCode));
                    }
                }
            }
        }
        return sorted;
    }

    /// <summary>
    /// Takes the integer pair that a RecipeID carries. An unknown or already-found recipe only logs
    /// a warning, and the profile is saved only when a recipe newly becomes found.
    /// </summary>
    public void DiscoverRecipe(int recipeType, int recipeCode)
    {
        var recipe = GetRecipe((CraftingType)recipeType, recipeCode);
        if(recipe == null)
        {
            Debug.LogWarning("No Recipe with that ID found, how can you discover that which never existed?");
            return;
        }
        if(recipe.found)
        {
            Debug.LogWarning("Recipe with that ID has already been found, you aren't the best explorer are you?");
            return;
        }
        recipe.found = true;
        profile.Save();
    }

    /// <summary>
    /// Linear search of the category lists for the requested kind; a type other than weapon, armor
    /// or defence, or an unmatched code, returns null.
    /// </summary>
    public Recipe GetRecipe(CraftingType recipeType, int recipeCode)
    {
        if (recipeType == CraftingType.Weapon)
        {
            WeaponCode weaponCode = (WeaponCode)recipeCode;
            foreach (var weaponCategories in weaponCategoryRecipes)
            {
                foreach (var recipe in weaponCategories.recipes)
                {
                    if (recipe.weaponCode == weaponCode)
                    {
                        return recipe;
                    }
                }
            }
        }
        else if (recipeType == CraftingType.Armor)
        {
            ArmorSetCode armorCode = (ArmorSetCode)recipeCode;
            foreach (var armorCategories in armorCategoryRecipes)
            {
                foreach (var recipe in armorCategories.recipes)
                {
                    if (recipe.armorSetCode == armorCode)
                    {
                        return recipe;
                    }
                }
            }
        }
        else if (recipeType == CraftingType.Defence)
        {
            UnitCode defenceCode = (UnitCode)recipeCode;
            foreach (var defenceCategories in defenceCategoryRecipes)
            {
                foreach (var recipe in defenceCategories.recipes)
                {
                    if (recipe.unitCode == defenceCode)
                    {
                        return recipe;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The new level is ignored; every recipe is rechecked against all three artisans' current
    /// levels.
    /// </summary>
    void ArtisanLevelChanged(int newLevel)
    {
        CheckForRecipeBaseLevelChanges();
    }

    public delegate void RecipeImprovedEventHandler();
    /// <summary>
    /// Raised once per learnt recipe of that kind whose minimum craft level moved, so one level
    /// change can fire an event several times.
    /// </summary>
    public event RecipeImprovedEventHandler WeaponRecipeImprovedEvent;
    public event RecipeImprovedEventHandler ArmorRecipeImprovedEvent;
    public event RecipeImprovedEventHandler DefenceRecipeImprovedEvent;

    /// <summary>
    /// Recomputes each recipe's base level and, for learnt recipes, compares the rounded minimum
    /// craft level before and after. Example: MinLevel 5, MaxLevel 20 and a base moving from 8.0 to
    /// 9.7 give a minimum of 6 and then 8, so isImproved is set. A drift that leaves the minimum
    /// unchanged raises nothing. The profile is saved even when nothing changed.
    /// </summary>
    void CheckForRecipeBaseLevelChanges()
    {
        foreach (var recipe in allRecipes)
        {
            var oldBaseLevel = recipe.baseLevel;
            recipe.baseLevel = FindBaseCraftLevel(recipe);
            if (recipe.learnt)
            {
                int oldMinLevel = GetMinCraftLevel(recipe, oldBaseLevel);
                int newMinLevel = GetMinCraftLevel(recipe, recipe.baseLevel);
                if(oldMinLevel != newMinLevel) {
                    recipe.isImproved = true;

                    if(recipe is WeaponRecipe && WeaponRecipeImprovedEvent != null) {
                        WeaponRecipeImprovedEvent();
                    }
                    if(recipe is ArmorRecipe && ArmorRecipeImprovedEvent != null) {
                        ArmorRecipeImprovedEvent();
                    }
                    if(recipe is DefenceRecipe && DefenceRecipeImprovedEvent != null) {
                        DefenceRecipeImprovedEvent();
                    }
                }
            }
        }
        profile.Save();
    }

    //--- Recipe Learning stuff
    public bool IsLearningRecipeOfType(Recipe recipe)
    {
        // True when the slot for the recipe's crafting type holds any recipe, not necessarily this
        // one.
        return learningRecipeIDs[RecipeToTypeInt(recipe)] != null;
    }

    /// <summary>
    /// Linear scan of allRecipes by UID; returns null when none matches.
    /// </summary>
    Recipe GetRecipeWithID(string id)
    {
        foreach (var recipe in allRecipes)
        {
            if (recipe.UID == id)
            {
                return recipe;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the recipe stored in the learning slot for this recipe's type, which may be a
    /// different recipe.
    /// </summary>
    public Recipe GetLearningRecipeOfType(Recipe recipe)
    {
        string UID = learningRecipeIDs[RecipeToTypeInt(recipe)];
        return GetRecipeWithID(UID);
    }
    /// <summary>
    /// Same lookup using the crafting type's integer value as the slot index.
    /// </summary>
    public Recipe GetLearningRecipeOfType(CraftingType type)
    {
        string UID = learningRecipeIDs[(int)type];
        return GetRecipeWithID(UID);
    }

    /// <summary>
    /// Maps a recipe subclass to its crafting type, whose integer value is used as the learning
    /// slot index; any other subclass gives MaxValue.
    /// </summary>
    public CraftingType RecipeToType(Recipe recipe)
    {
        if (recipe is WeaponRecipe)
        {
            return CraftingType.Weapon;
        }
        else if (recipe is ArmorRecipe)
        {
            return CraftingType.Armor;
        }
        else if (recipe is DefenceRecipe)
        {
            return CraftingType.Defence;
        }
        return CraftingType.MaxValue;
    }

    int RecipeToTypeInt(Recipe recipe)
    {
        return (int)RecipeToType(recipe);
    }

    /// <summary>
    /// Puts the recipe's UID in its type's slot and sets completion to server time plus the
    /// recipe's learn time; a busy slot only logs a warning. Learnt and lock state are not checked
    /// here, and nothing is saved.
    /// </summary>
    public void LearnRecipe(Recipe recipe)
    {
        int recipeType = RecipeToTypeInt(recipe);
        if(learningRecipeIDs[recipeType] != null)
        {
            Debug.LogWarning("Can't learn another recipe while already learning another, please check you conditions");
            return;
        }
        learningRecipeIDs[recipeType] = recipe.UID;
        learningRecipeCompleteTimes[recipeType] = TimeUtils.ServerTimeUTC + recipe.GetLearnTime();

        Singleton<AnalyticsManager>.singleton.StartLearningRecipe(RecipeToType(recipe).ToString(), recipe.Name);
    }

    public delegate void RecipeLearningCompleted(Recipe recipe, CraftingType type);
    /// <summary>
    /// Raised by Update with the finished recipe and its slot index cast to CraftingType.
    /// </summary>
    public event RecipeLearningCompleted RecipeLearningCompleteEvent;

    /// <summary>
    /// Returns the stored completion time for the recipe's type slot, whether or not that slot is
    /// in use.
    /// </summary>
    public DateTime GetLearningTimeOfType(Recipe recipe)
    {
        int recipeType = RecipeToTypeInt(recipe);
        return learningRecipeCompleteTimes[recipeType];
    }

    /// <summary>
    /// Guard shared by gem cost, force finish, stop and time reduction. The recipe must be unlearnt
    /// and be the one in its type's slot, and TimeUtils must report non-negative time remaining;
    /// each failure logs a warning and returns false.
    /// </summary>
    bool CheckValidLearningRecipe(int recipeType, Recipe recipe)
    {
        if (recipe.learnt)
        {
            Debug.LogWarning("The recipe you past in is already learned, please check your conditions");
            return false;
        }
        if (learningRecipeIDs[recipeType] != recipe.UID)
        {
            Debug.LogWarning("The recipe you past in is not currently being learnt, please check your conditions");
            return false;
        }
        if (TimeUtils.GetTimeRemainning(learningRecipeCompleteTimes[recipeType]).Ticks < 0)
        {
            Debug.LogWarning("The recipe you past in has no remaining learn time left, please check your conditions");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns 0 for a recipe that fails the guard; otherwise the gem formula receives the
    /// remaining span.
    /// </summary>
    public int GetGemCostToFinishLearningRecipe(Recipe recipe)
    {
        int recipeType = RecipeToTypeInt(recipe);
        if(!CheckValidLearningRecipe(recipeType, recipe))
        {
            return 0;
        }
        var timeRemainning = TimeUtils.GetTimeRemainning(learningRecipeCompleteTimes[recipeType]);
        return data.def.formulas.GetGemsNeededToFinishLearningRecipe(timeRemainning);
    }

    public delegate void VideosWatchedReset();
    public event VideosWatchedReset VideosWatchedResetEvent;

    /// <summary>
    /// Learning completion and the daily video reset happen only here, so this must be called
    /// regularly. For each of the three slots, once server time reaches the completion time, the
    /// recipe is marked learnt, the slot is cleared and the profile is saved.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < 3; i++)
        {
            if (learningRecipeIDs[i] != null && TimeUtils.ServerTimeUTC >= learningRecipeCompleteTimes[i])
            {
                Recipe recipe = GetRecipeWithID(learningRecipeIDs[i]);
                if (recipe != null)
                {
                    recipe.SetLearnt(profile, false);
                }
                // The slot is cleared even when the UID matched no recipe, so a stale ID cannot
                // keep the slot occupied; the quest, analytics and completion event then follow
                // only for a real recipe.
                learningRecipeIDs[i] = null;
                profile.Save();
                if (recipe != null)
                {
                    profile.quests.LearnCraftingRecipe();
                    Singleton<AnalyticsManager>.singleton.EndLearningRecipe(RecipeToType(recipe).ToString(), recipe.Name);
                    if (RecipeLearningCompleteEvent != null)
                    {
                        RecipeLearningCompleteEvent(recipe, (CraftingType)i);
                    }
                }
            }
        }

        // An unset reset time (default DateTime) passes on the first call. After a reset, the next
        // one is scheduled for the next midnight from TimeUtils.
        if (TimeUtils.ServerTimeUTC >= learningRecipeVideoResetCountTime)
        {
            learningRecipeVideosWatchedToday = 0;
            learningRecipeVideoResetCountTime = TimeUtils.GetNextMidnightDateTime();
            profile.Save();
            if (VideosWatchedResetEvent != null)
            {
                VideosWatchedResetEvent();
            }
        }
    }

    /// <summary>
    /// Increments the daily count, which Update zeroes at the reset time.
    /// </summary>
    public void WatchRecipeLearningVideo()
    {
        learningRecipeVideosWatchedToday++;
    }

    /// <summary>
    /// The gem cost is taken before SetLearnt and the slot clear because
    /// GetGemCostToFinishLearningRecipe re-runs the guard and would return 0 afterwards. That cost
    /// only goes to analytics; no gems are deducted and the profile is not saved here.
    /// </summary>
    public void ForceFinishLearningRecipe(Recipe recipe)
    {
        int recipeType = RecipeToTypeInt(recipe);
        if (!CheckValidLearningRecipe(recipeType, recipe))
        {
            return;
        }

        int gemCost = GetGemCostToFinishLearningRecipe(recipe);
        recipe.SetLearnt(profile, false);
        learningRecipeIDs[recipeType] = null;
        profile.quests.LearnCraftingRecipe();

        Singleton<AnalyticsManager>.singleton.InstaLearnRecipe(RecipeToType(recipe).ToString(), recipe.Name, gemCost);
    }

    /// <summary>
    /// Clears the slot only. The stored completion time stays, but Update ignores it while the ID
    /// is null, and a later LearnRecipe overwrites it.
    /// </summary>
    public void StopLearningRecipe(Recipe recipe)
    {
        int recipeType = RecipeToTypeInt(recipe);
        if (!CheckValidLearningRecipe(recipeType, recipe))
        {
            return;
        }
        learningRecipeIDs[recipeType] = null;
    }

    /// <summary>
    /// Moves the completion time earlier by the given minutes, for example 90 minutes left minus 30
    /// leaves 60. If that time has now passed, Update completes the recipe on its next call.
    /// </summary>
    public void TakeTimeOffRecipeLearning(Recipe recipe, float timeMins)
    {
        int recipeType = RecipeToTypeInt(recipe);
        if (!CheckValidLearningRecipe(recipeType, recipe))
        {
            return;
        }
        learningRecipeCompleteTimes[recipeType] -= TimeSpan.FromMinutes(timeMins);
    }

    /// <summary>
    /// Checks in order: learnt, then in this type's slot, then gated by the predecessor. With the
    /// predecessor learnt or absent, an unfound recipe is Undiscovered, a slot busy with another
    /// recipe gives OtherLearningInProgress, and otherwise CanLearn. With the predecessor unlearnt,
    /// an unfound recipe is Hidden and a found one is Locked.
    /// </summary>
    public RecipeStatus GetRecipeStatus(Recipe recipe)
    {
        if (recipe.learnt)
            return RecipeStatus.Learnt;

        int recipeType = RecipeToTypeInt(recipe);
        if(learningRecipeIDs[recipeType] == recipe.UID)
        {
            return RecipeStatus.LearningInProgress;
        }else
        if(recipe.prevRecipe == null || recipe.prevRecipe.learnt ) {
            if (!recipe.found)
                return RecipeStatus.Undiscovered;

            if (learningRecipeIDs[recipeType] != null)
            {
                return RecipeStatus.OtherLearningInProgress;
            }else
            {
                return RecipeStatus.CanLearn;
            }
        }else {
            if (!recipe.found)
                return RecipeStatus.Hidden;
            else
                return RecipeStatus.Locked;
        }
    }

    //Filter to determine whether a set of artisans meet level requirements to craft a recipe
    public bool CanArtisansCraft(Recipe recipe)
    {
        // Fails if any one of the three artisans is below its required level; meeting all three
        // exactly is enough.
        if(blacksmith.level < recipe.BsLevel || alchemist.level < recipe.AlcLevel || engineer.level < recipe.EngLevel) {
            return false;
        }

        return true;
    }

    //Find the base level to craft for each category of recipe
    //Each Category of recipes has a Required Level of each artisan to craft it
    float FindBaseCraftLevel(Recipe recipe)
    {
        // Starts at the recipe's MinLevel and adds each artisan's excess over its requirement,
        // weighted by that requirement's share of the three requirements; an artisan below its
        // requirement subtracts nothing. Example: Bs 10, Eng 0, Alc 10 give shares 0.5, 0 and 0.5.
        // With MinLevel 8 and artisan levels 14, 3 and 10, only the blacksmith adds (4 × 0.5 = 2),
        // so the base is 10.0.
        int minLevel = recipe.MinLevel;

        int[] recipeLevels = new int[] { recipe.BsLevel, recipe.EngLevel, recipe.AlcLevel };
        int[] artisanLevels = new int[] { blacksmith.level, engineer.level, alchemist.level };

        int recipeTotal = recipe.BsLevel + recipe.EngLevel + recipe.AlcLevel;

        float[] recipeLevelPercent = new float[] { (float)recipeLevels[0] / (float)recipeTotal,
                                                    (float)recipeLevels[1] / (float)recipeTotal,
                                                    (float)recipeLevels[2] / (float)recipeTotal};

        float realLevel = minLevel;
        for (int i = 0; i < 3; i++)
        {
            if (artisanLevels[i] > recipeLevels[i])
            {
                realLevel += (artisanLevels[i] - recipeLevels[i]) * recipeLevelPercent[i];
            }
        }
        return realLevel;
    }

    /// <summary>
    /// Base level minus 2, rounded by Mathf.RoundToInt (.5 goes to the even integer), then kept
    /// within MinLevel..MaxLevel. Example: base 10.0 with MinLevel 8 and MaxLevel 20 gives 8.
    /// </summary>
    public int GetMinCraftLevel(Recipe recipe, float baseLevel)
    {
        return Math.Min(Math.Max(Mathf.RoundToInt(baseLevel - 2f), recipe.MinLevel), recipe.MaxLevel);
    }
    /// <summary>
    /// Base level plus 3, rounded and capped at MaxLevel. Example: base 10.0 gives 13, or 12 when
    /// MaxLevel is 12.
    /// </summary>
    public int GetMaxCraftLevel(Recipe recipe, float baseLevel)
    {
        return Math.Min(Mathf.RoundToInt(baseLevel + 3f), recipe.MaxLevel);
    }

    public CombineItem CraftRecipe(Recipe recipe, float baseLevel, int goldSpent)
    {
        // Random.Range's integer upper bound is exclusive, hence the + 1; a base of 10.0 rolls a
        // level from 8 to 13.
        int lvlToCraft = UnityEngine.Random.Range(GetMinCraftLevel(recipe, baseLevel), GetMaxCraftLevel(recipe, baseLevel) + 1) ;

        CombineItem item = null;

        // Each kind updates its quest, adds the item to the profile and reports forge analytics
        // with the gold spent.
        if(recipe is WeaponRecipe)
        {
            profile.quests.CraftWeapon(lvlToCraft);
            WeaponRecipe weaponRecipe = (WeaponRecipe)recipe;

			if (weaponRecipe.weaponCode == WeaponCode.Falchion && !craftedFalchion) {
				craftedFalchion = true;
				Singleton<AnalyticsManager>.singleton.TutorialStepComplete (12);
			}

            item = profile.AddWeapon(weaponRecipe.weaponCode, lvlToCraft);
			Singleton<AnalyticsManager>.singleton.forgeItem (((item as Weapon).weaponCode).ToString(), lvlToCraft, AnalyticsManager.ItemTypes.Weapon, goldSpent);

        }else if(recipe is ArmorRecipe)
        {
            profile.quests.CraftArmorSet(lvlToCraft);
            ArmorRecipe armorRecipe = (ArmorRecipe)recipe;
            item = profile.AddArmor(armorRecipe.armorSetCode, lvlToCraft);
			Singleton<AnalyticsManager>.singleton.forgeItem (((item as Armor).armorSetCode).ToString(), lvlToCraft, AnalyticsManager.ItemTypes.Armor, goldSpent);
		}
		else if(recipe is DefenceRecipe)
        {
            profile.quests.CraftDefense(lvlToCraft);
            DefenceRecipe defenceRecipe = (DefenceRecipe)recipe;
            UnitAsset unit = data.def.GetUnit(defenceRecipe.unitCode);
            item = profile.AddDefense(unit, lvlToCraft);
			Singleton<AnalyticsManager>.singleton.forgeItem (((item as Unit).unitAsset.unitCode).ToString(), lvlToCraft, AnalyticsManager.ItemTypes.Defense, goldSpent);
        }

        // Heroic points scale with item level over lord level. Example: 10 points for CraftAnItem,
        // item level 7 and lord level 3 give 70 / 3 = 23.3, which rounds to 23.
        int pointsToAdd = Mathf.RoundToInt((float)(data.def.heroicData.GetHeroicPoints(HeroicPointsType.CraftAnItem).points * lvlToCraft) / (int)profile.lordLevel);
        Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(pointsToAdd);
        profile.Save();

        return item;
	}

	//---crafting components 
    public delegate void ComponentInvQtyChangedEventHandler(ComponentType componentType);
    /// <summary>
    /// Raised with the component type after every increment or decrement, including those made by
    /// SpendComponents.
    /// </summary>
    public event ComponentInvQtyChangedEventHandler ComponentInvQtyChangedEvent;

    /// <summary>
    /// Returns the inventory entry for a type and adds a zero-quantity entry on first lookup, so
    /// even read-only checks such as CanAfford can grow the list. Callers get the entry itself, so
    /// changing its qty changes the stock.
    /// </summary>
    public CraftingComponentInventory GetCraftingComponent(ComponentType componentType)
    {
        if(craftingComponentInv == null)
        {
            craftingComponentInv = new List<CraftingComponentInventory>();
        }
        foreach (var component in craftingComponentInv)
        {
            if(component.componentType == componentType)
            {
                return component;
            }
        }
        var newComponent = new CraftingComponentInventory();
        newComponent.componentType = componentType;
        newComponent.qty = 0;
        craftingComponentInv.Add(newComponent);
        return newComponent;
    }

    /// <summary>
    /// Adds to the stock and notifies listeners.
    /// </summary>
    public void IncCraftingComponentQty(ComponentType componentType, int incAmount)
    {
        CraftingComponentInventory component = GetCraftingComponent(componentType);
        component.qty += incAmount;
        if (ComponentInvQtyChangedEvent != null)
        {
            ComponentInvQtyChangedEvent.Invoke(componentType);
        }
    }
    /// <summary>
    /// Subtracts without clamping, so a decrement larger than the stock would drive qty negative.
    /// </summary>
    public void DecCraftingComponentQty(ComponentType componentType, int decAmount)
    {
        CraftingComponentInventory component = GetCraftingComponent(componentType);
        component.qty -= decAmount;
        if (ComponentInvQtyChangedEvent != null)
        {
            ComponentInvQtyChangedEvent.Invoke(componentType);
        }
    }

    /// <summary>
    /// True when the stock covers every listed requirement; an empty list is affordable.
    /// </summary>
    public bool CanAfford(List<CraftingComponentInventory> comps)
    {
        foreach (var comp in comps)
        {
            if (comp.qty > GetCraftingComponent(comp.componentType).qty)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Counts component types that are short, not the units missing. Example: needing 5 of one type
    /// and 2 of another while holding 3 and 4 gives 1.
    /// </summary>
    public int GetNumMissingComponents(List<CraftingComponentInventory> comps)
    {
        int amount = 0;
        foreach (var comp in comps)
        {
            if (comp.qty > GetCraftingComponent(comp.componentType).qty)
            {
                amount++;
            }
        }
        return amount;
    }
    /// <summary>
    /// Returns the first short type in list order, or ComponentType.None when all requirements are
    /// covered.
    /// </summary>
    public ComponentType GetMissingComponent(List<CraftingComponentInventory> comps)
    {
        foreach (var comp in comps)
        {
            if (comp.qty > GetCraftingComponent(comp.componentType).qty)
            {
                return comp.componentType;
            }
        }
        return ComponentType.None;
    }

    /// <summary>
    /// Deducts each listed requirement. When stock is short, only what is held is deducted, leaving
    /// zero; for example, needing 5 with 3 held removes 3. Both shortfall branches deduct the same
    /// amount, and paidGoldForRest only suppresses the warning.
    /// </summary>
    public void SpendComponents(List<CraftingComponentInventory> comps, bool paidGoldForRest = false)
    {
        foreach (var comp in comps)
        {
            int invQty = GetCraftingComponent(comp.componentType).qty;
            if (comp.qty > invQty)
            {
                if (!paidGoldForRest)
                {
                    Debug.LogWarning("Spending Components you dont have!!");
                    DecCraftingComponentQty(comp.componentType, invQty);
                    continue;
                }
                DecCraftingComponentQty(comp.componentType, invQty);
                continue;
            }
            DecCraftingComponentQty(comp.componentType, comp.qty);
        }
    }
}
