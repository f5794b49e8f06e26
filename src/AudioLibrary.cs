/*
 * Maps each AudioEffectType to a list of resource paths and hands out one randomly chosen clip per
 * request. The lists are serialized public fields, filled as part of a global data asset.
 * GetSingleton takes the instance stored in that asset, caches it in a static field and calls
 * LoadSounds once, which builds a runtime dictionary pointing at those same lists. GetAudioClip
 * then looks a type up in that dictionary, picks a random entry and loads it through
 * ResourcesHelper. The dictionary exists only after LoadSounds has run, so lookups are meant to go
 * through the instance returned by GetSingleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Marked Serializable so Unity stores the public path lists inside whichever asset holds this
/// object; the static and non-serialized fields are not part of that stored data.
/// </summary>
[Serializable]
public class AudioLibrary
{
    /// <summary>
    /// Shared cache for GetSingleton; it stays null until the first successful call, after which
    /// every call returns this same object.
    /// </summary>
    private static AudioLibrary _instance;

    /// <summary>
    /// Kept out of serialization and rebuilt by LoadSounds at runtime, since Unity does not
    /// serialize Dictionary fields. It is null on any instance where LoadSounds has not run, and
    /// GetAudioClip would then throw on its first line.
    /// </summary>
    [NonSerialized]
    private Dictionary<AudioEffectType, List<string>> _audioEffects;

    #region Sound Paths
    /// <summary>
    /// Each list holds resource paths for one effect; several entries are alternatives, and
    /// GetAudioClip picks one of them at random. The initializers give every list an empty default
    /// rather than null. Unity matches stored values by field name, so renaming one of these fields
    /// drops the paths already saved for it in the asset unless the old name is kept with
    /// FormerlySerializedAs.
    /// </summary>
    public List<string> Music_Title=new List<string>();
    public List<string> Music_Menu1 = new List<string>();
    public List<string> Music_Menu2 = new List<string>();
    public List<string> Music_Menu3 = new List<string>();
    public List<string> Music_Campaign1 = new List<string>();
    public List<string> Music_Campaign2 = new List<string>();
    public List<string> Music_Campaign3 = new List<string>();
    public List<string> Music_Campaign4 = new List<string>();
    public List<string> Music_Campaign5 = new List<string>();
    public List<string> Music_Boss1 = new List<string>();
    public List<string> Music_Boss2 = new List<string>();
    public List<string> Music_Boss3 = new List<string>();
    public List<string> Music_Boss4 = new List<string>();
    public List<string> Music_Boss5 = new List<string>();
    public List<string> Music_WizardTower = new List<string>();
    public List<string> Music_Catacombs = new List<string>();
    public List<string> Music_Victory = new List<string>();
    public List<string> Music_Defeat = new List<string>();
    /// <summary>
    /// UI and combat lists start here; each is reachable only through the key LoadSounds assigns to
    /// it, and that key is not always spelled like the field.
    /// </summary>
    public List<string> Sounds_Click1 = new List<string>();
    public List<string> Sounds_Click2 = new List<string>();
    public List<string> Sounds_Click3 = new List<string>();
    public List<string> Sounds_Adventure = new List<string>();
    public List<string> Sounds_SelectBattle = new List<string>();
    public List<string> Sounds_Play = new List<string>();
    public List<string> Sounds_LevelUp = new List<string>();
    public List<string> Sounds_Buy = new List<string>();
    public List<string> Sounds_OpenBarracks = new List<string>();
    public List<string> Sounds_OpenArmory = new List<string>();
    public List<string> Sounds_OpenWizardTower = new List<string>();
    public List<string> Sounds_OpenShop = new List<string>();
    public List<string> Sounds_OpenTavern = new List<string>();
    public List<string> Sounds_OpenQuests = new List<string>();
    public List<string> Sounds_OpenCatacombs = new List<string>();
    public List<string> Sounds_OpenArtisans = new List<string>();
    public List<string> Sounds_OpenCampaign = new List<string>();
    public List<string> Sounds_OpenTower = new List<string>();
    public List<string> Sounds_Select1 = new List<string>();
    public List<string> Sounds_Select2 = new List<string>();
    public List<string> Sounds_Select3 = new List<string>();
    public List<string> Sounds_UnSelect1 = new List<string>();
    public List<string> Sounds_EquipWeapon = new List<string>();
    public List<string> Sounds_EquipArmor = new List<string>();
    public List<string> Sounds_LearnScroll = new List<string>();
    public List<string> Sounds_Crafting = new List<string>();
    public List<string> Sounds_Assign1 = new List<string>();
    public List<string> Sounds_Promote = new List<string>();
    public List<string> Sounds_Chest = new List<string>();
    public List<string> Sounds_Stinger1 = new List<string>();
    public List<string> Sounds_Portal = new List<string>();
    public List<string> Sounds_Formation = new List<string>();
    public List<string> Sounds_PortalStone = new List<string>();
    public List<string> Sounds_ChestKey = new List<string>();
    public List<string> Sounds_ChestUnlock = new List<string>();
    public List<string> Sounds_ChestDrop = new List<string>();
    public List<string> Sounds_OneHandStab1 = new List<string>();
    public List<string> Sounds_OneHandSlash1 = new List<string>();
    public List<string> Sounds_OneHandHack1 = new List<string>();
    public List<string> Sounds_OneHandHack2 = new List<string>();
    public List<string> Sounds_Bow1 = new List<string>();
    public List<string> Sounds_MagicIce1 = new List<string>();
    public List<string> Sounds_MagicFire1 = new List<string>();
    public List<string> Sounds_MagicLightning1 = new List<string>();
    public List<string> Sounds_MagicPoison1 = new List<string>();
    public List<string> Sounds_MagicHeal1 = new List<string>();
    public List<string> Sounds_Fist1 = new List<string>();
    public List<string> Sounds_MagicArmor1 = new List<string>();
    public List<string> Sounds_MagicRemoveBuff1 = new List<string>();
    public List<string> Sounds_Pistol1 = new List<string>();
    public List<string> Sounds_HeroicStrike = new List<string>();
    public List<string> Sounds_RainOfFire = new List<string>();
    public List<string> Sounds_Resurrect = new List<string>();
    public List<string> Sounds_Cannoneer = new List<string>();
    public List<string> Sounds_TwoHandBash1 = new List<string>();
    public List<string> Sounds_Spark = new List<string>();
    public List<string> Sounds_TwoHandSlash1 = new List<string>();
    public List<string> Sounds_BossKorganYell = new List<string>();
    public List<string> Sounds_ZombieYell = new List<string>();
    public List<string> Sounds_MagicBuffIce = new List<string>();
    public List<string> Sounds_MagicDebuff1 = new List<string>();
    public List<string> Sounds_BarbarianYell1 = new List<string>();
    public List<string> Sounds_Bow2 = new List<string>();
    public List<string> Sounds_MagicBuffAttack = new List<string>();
    public List<string> Sounds_KnightYell1 = new List<string>();
    public List<string> Sounds_MagicNature1 = new List<string>();
    public List<string> Sounds_MagicNature2 = new List<string>();
    public List<string> Sounds_MagicNature3 = new List<string>();
    public List<string> Sounds_MagicBuffDodge = new List<string>();
    public List<string> Sounds_PrismaticSphere = new List<string>();
    public List<string> Sounds_MagicCharm1 = new List<string>();
    public List<string> Sounds_MagicBlades = new List<string>();
    public List<string> Sounds_MagicToad = new List<string>();
    public List<string> Sounds_MagicPotion = new List<string>();
    public List<string> Sounds_MagicDark1 = new List<string>();
    public List<string> Sounds_BlackGuardYell = new List<string>();
    public List<string> Sounds_MagicDark2 = new List<string>();
    public List<string> Sounds_MagicHeal2 = new List<string>();
    public List<string> Sounds_WarlockYell = new List<string>();
    public List<string> Sounds_OrcYell1 = new List<string>();
    public List<string> Sounds_GenericDeath = new List<string>();
    public List<string> Sounds_Dodge = new List<string>();
    public List<string> Sounds_GenericCast1 = new List<string>();
    public List<string> Sounds_BerserkerYell = new List<string>();
    public List<string> Sounds_MagicMissile = new List<string>();
    public List<string> Sounds_MagicHaste = new List<string>();
    public List<string> Sounds_MagicStun = new List<string>();
    public List<string> Sounds_TwoHandStab1 = new List<string>();
    public List<string> Sounds_HorseWhinny = new List<string>();
    public List<string> Sounds_MagicSmoke = new List<string>();
    public List<string> Sounds_GenericThrow1 = new List<string>();
    public List<string> Sounds_MagicGenericHit1 = new List<string>();
    public List<string> Sounds_GenericCast2 = new List<string>();
    public List<string> Sounds_Claw1 = new List<string>();
    public List<string> Sounds_SpiderWeb1 = new List<string>();
    public List<string> Sounds_BeastYell = new List<string>();
    public List<string> Sounds_Explode = new List<string>();
    public List<string> Sounds_SamuraiYell = new List<string>();
    public List<string> Sounds_MagicDebuff2 = new List<string>();
    public List<string> Sounds_RangerYell = new List<string>();
    public List<string> Sounds_MagicBuffResist1 = new List<string>();
    public List<string> Sounds_MagicFear = new List<string>();
    public List<string> Sounds_MagicLight1 = new List<string>();
    public List<string> Sounds_RandomIdleOrc = new List<string>();
    public List<string> Sounds_RandomIdleGoblin = new List<string>();
    public List<string> Sounds_RandomIdleBanditMale = new List<string>();
    public List<string> Sounds_RandomIdleSkeleton = new List<string>();
    public List<string> Sounds_RandomIdleZombie = new List<string>();
    public List<string> Sounds_RandomIdleBanditFemale = new List<string>();
    public List<string> Sounds_RandomIdleInsect = new List<string>();
    public List<string> Sounds_RandomIdleBeast = new List<string>();
    /// <summary>
    /// Declared among the idle lists but stored under UI_CHICKEN, not under a RANDOM_ key.
    /// </summary>
    public List<string> Sounds_Chicken = new List<string>();
    /// <summary>
    /// The three Zaluss lists are declared last but registered with COMBAT_ keys.
    /// </summary>
    public List<string> Sounds_ZalussSmallFlap = new List<string>();
    public List<string> Sounds_ZalussLargeFlap = new List<string>();
    public List<string> Sounds_ZalussYell = new List<string>();
    #endregion
    #region Instantiating and Loading

    /// <summary>
    /// Gets the singleton of the global audio library.
    /// </summary>
    /// <returns></returns>
    public static AudioLibrary GetSingleton()
    {
        // Lazy initialisation: the first call does the lookup and loading, and later calls skip
        // straight to the return. If the asset field read below is null, the LoadSounds call
        // throws NullReferenceException while _instance is still null, so the next call tries
        // again.
        if (_instance == null)
        {
            // Takes the object already deserialized in the global data asset rather than
            // constructing one, so the path lists come from that asset's stored data and the
            // dictionary built next is attached to that same object.
            _instance = DataAsset.Instance.def.globalAssets.audioLibrary;
            // Must run before the instance is returned, because GetAudioClip reads _audioEffects
            // without building it.
            _instance.LoadSounds();
        }

        return _instance;
    }
    
    /// <summary>
    /// Registers every path list under its AudioEffectType key. Assignment through the indexer
    /// overwrites instead of throwing, so if a key appeared twice the later list would win
    /// silently. Any enum value not assigned here is unknown to GetAudioClip, which logs a warning
    /// and returns null for it; a new effect therefore needs both a field above and a line here.
    /// </summary>
    private void LoadSounds()
    {
        Debug.Log("Loading sounds...");
        // A new dictionary is created on each call, so calling this again discards the previous
        // mapping rather than adding to it.
        _audioEffects = new Dictionary<AudioEffectType, List<string>>();

        // The dictionary holds the field's own list reference, not a copy. Paths added to or
        // removed from a field after loading are seen by GetAudioClip, but assigning a whole new
        // list to the field is not.
        _audioEffects[AudioEffectType.BGM_TITLE]            = Music_Title;
        _audioEffects[AudioEffectType.BGM_MENU1]            = Music_Menu1;
        _audioEffects[AudioEffectType.BGM_MENU2]            = Music_Menu2;
        _audioEffects[AudioEffectType.BGM_MENU3]            = Music_Menu3;
        _audioEffects[AudioEffectType.BGM_CAMPAIGN1]        = Music_Campaign1;
        _audioEffects[AudioEffectType.BGM_CAMPAIGN2]        = Music_Campaign2;
        _audioEffects[AudioEffectType.BGM_CAMPAIGN3]        = Music_Campaign3;
        _audioEffects[AudioEffectType.BGM_CAMPAIGN4]        = Music_Campaign4;
        _audioEffects[AudioEffectType.BGM_CAMPAIGN5]        = Music_Campaign5;
        _audioEffects[AudioEffectType.BGM_BOSS1]            = Music_Boss1;
        _audioEffects[AudioEffectType.BGM_BOSS2]            = Music_Boss2;
        _audioEffects[AudioEffectType.BGM_BOSS3]            = Music_Boss3;
        _audioEffects[AudioEffectType.BGM_BOSS4]            = Music_Boss4;
        _audioEffects[AudioEffectType.BGM_BOSS5]            = Music_Boss5;
        _audioEffects[AudioEffectType.BGM_WIZARDTOWER]      = Music_WizardTower;
        _audioEffects[AudioEffectType.BGM_CATACOMBS]        = Music_Catacombs;
        _audioEffects[AudioEffectType.BGM_VICTORY]          = Music_Victory;
        _audioEffects[AudioEffectType.BGM_DEFEAT]           = Music_Defeat;

        // UI keys. UI_CLICK1 to UI_CLICK3 are three separate lists rather than three entries of
        // one set, so choosing among them is up to the caller.
        _audioEffects[AudioEffectType.UI_CLICK1]            = Sounds_Click1;
        _audioEffects[AudioEffectType.UI_CLICK2]            = Sounds_Click2;
        _audioEffects[AudioEffectType.UI_CLICK3]            = Sounds_Click3;
        _audioEffects[AudioEffectType.UI_ADVENTURE]         = Sounds_Adventure;
        _audioEffects[AudioEffectType.UI_SELECTBATTLE]      = Sounds_SelectBattle;
        _audioEffects[AudioEffectType.UI_PLAY]              = Sounds_Play;
        _audioEffects[AudioEffectType.UI_LEVELUP]           = Sounds_LevelUp;
        _audioEffects[AudioEffectType.UI_BUY]               = Sounds_Buy;
        _audioEffects[AudioEffectType.UI_OPENBARRACKS]      = Sounds_OpenBarracks;
        _audioEffects[AudioEffectType.UI_OPENARMORY]        = Sounds_OpenArmory;
        _audioEffects[AudioEffectType.UI_OPENWIZARDTOWER]   = Sounds_OpenWizardTower;
        _audioEffects[AudioEffectType.UI_OPENSHOP]          = Sounds_OpenShop;
        _audioEffects[AudioEffectType.UI_OPENTAVERN]        = Sounds_OpenTavern;
        _audioEffects[AudioEffectType.UI_OPENQUESTS]        = Sounds_OpenQuests;
        _audioEffects[AudioEffectType.UI_OPENCATACOMBS]     = Sounds_OpenCatacombs;
        _audioEffects[AudioEffectType.UI_OPENARTISANS]      = Sounds_OpenArtisans;
        _audioEffects[AudioEffectType.UI_OPENCAMPAIGN]      = Sounds_OpenCampaign;
        _audioEffects[AudioEffectType.UI_OPENTOWER]         = Sounds_OpenTower;
        _audioEffects[AudioEffectType.UI_SELECT1]           = Sounds_Select1;
        _audioEffects[AudioEffectType.UI_SELECT2]           = Sounds_Select2;
        _audioEffects[AudioEffectType.UI_SELECT3]           = Sounds_Select3;
        _audioEffects[AudioEffectType.UI_UNSELECT1]         = Sounds_UnSelect1;
        _audioEffects[AudioEffectType.UI_EQUIPWEAPON]       = Sounds_EquipWeapon;
        _audioEffects[AudioEffectType.UI_EQUIPARMOR]        = Sounds_EquipArmor;
        _audioEffects[AudioEffectType.UI_LEARNSCROLL]       = Sounds_LearnScroll;
        _audioEffects[AudioEffectType.UI_CRAFTING]          = Sounds_Crafting;
        _audioEffects[AudioEffectType.UI_ASSIGN1]           = Sounds_Assign1;
        _audioEffects[AudioEffectType.UI_PROMOTE]           = Sounds_Promote;
        _audioEffects[AudioEffectType.UI_CHEST]             = Sounds_Chest;
        _audioEffects[AudioEffectType.UI_STINGER1]          = Sounds_Stinger1;
        _audioEffects[AudioEffectType.UI_PORTAL]            = Sounds_Portal;
        _audioEffects[AudioEffectType.UI_FORMATION]         = Sounds_Formation;
        _audioEffects[AudioEffectType.UI_PORTALSTONE]       = Sounds_PortalStone;
        _audioEffects[AudioEffectType.UI_CHESTKEY]          = Sounds_ChestKey;
        _audioEffects[AudioEffectType.UI_CHESTUNLOCK]       = Sounds_ChestUnlock;
        _audioEffects[AudioEffectType.UI_CHESTDROP]         = Sounds_ChestDrop;

        // Combat keys. After dropping the prefixes, the key suffix and the field name usually
        // match, which is how to find the list behind a key.
        _audioEffects[AudioEffectType.COMBAT_ONEHANDSTAB1]          = Sounds_OneHandStab1;
        _audioEffects[AudioEffectType.COMBAT_ONEHANDSLASH1]         = Sounds_OneHandSlash1;
        _audioEffects[AudioEffectType.COMBAT_ONEHANDHACK1]          = Sounds_OneHandHack1;
        _audioEffects[AudioEffectType.COMBAT_ONEHANDHACK2]          = Sounds_OneHandHack2;
        _audioEffects[AudioEffectType.COMBAT_BOW1]                  = Sounds_Bow1;
        _audioEffects[AudioEffectType.COMBAT_MAGICICE1]             = Sounds_MagicIce1;
        _audioEffects[AudioEffectType.COMBAT_MAGICFIRE1]            = Sounds_MagicFire1;
        _audioEffects[AudioEffectType.COMBAT_MAGICLIGHTNING1]       = Sounds_MagicLightning1;
        _audioEffects[AudioEffectType.COMBAT_MAGICPOISON1]          = Sounds_MagicPoison1;
        _audioEffects[AudioEffectType.COMBAT_MAGICHEAL1]            = Sounds_MagicHeal1;
        _audioEffects[AudioEffectType.COMBAT_FIST1]                 = Sounds_Fist1;
        _audioEffects[AudioEffectType.COMBAT_MAGICARMOR1]           = Sounds_MagicArmor1;
        _audioEffects[AudioEffectType.COMBAT_MAGICREMOVEBUFF1]      = Sounds_MagicRemoveBuff1;
        _audioEffects[AudioEffectType.COMBAT_PISTOL1]               = Sounds_Pistol1;
        // The four COMBAT_SOUL keys map to fields without the SOUL part, so searching the fields
        // for the key name won't find them.
        _audioEffects[AudioEffectType.COMBAT_SOULHEROICSTRIKE]      = Sounds_HeroicStrike;
        _audioEffects[AudioEffectType.COMBAT_SOULRAINOFFIRE]        = Sounds_RainOfFire;
        _audioEffects[AudioEffectType.COMBAT_SOULRESURRECT]         = Sounds_Resurrect;
        _audioEffects[AudioEffectType.COMBAT_SOULCANNONEER]         = Sounds_Cannoneer;
        _audioEffects[AudioEffectType.COMBAT_TWOHANDBASH1]          = Sounds_TwoHandBash1;
        _audioEffects[AudioEffectType.COMBAT_SPARK]                 = Sounds_Spark;
        _audioEffects[AudioEffectType.COMBAT_TWOHANDSLASH1]         = Sounds_TwoHandSlash1;
        _audioEffects[AudioEffectType.COMBAT_BOSSKORGANYELL]        = Sounds_BossKorganYell;
        _audioEffects[AudioEffectType.COMBAT_ZOMBIEYELL]            = Sounds_ZombieYell;
        _audioEffects[AudioEffectType.COMBAT_MAGICBUFFICE]          = Sounds_MagicBuffIce;
        _audioEffects[AudioEffectType.COMBAT_MAGICDEBUFF1]          = Sounds_MagicDebuff1;
        _audioEffects[AudioEffectType.COMBAT_BARBARIANYELL1]        = Sounds_BarbarianYell1;
        _audioEffects[AudioEffectType.COMBAT_BOW2]                  = Sounds_Bow2;
        _audioEffects[AudioEffectType.COMBAT_MAGICBUFFATTACK]       = Sounds_MagicBuffAttack;
        _audioEffects[AudioEffectType.COMBAT_KNIGHTYELL1]           = Sounds_KnightYell1;
        _audioEffects[AudioEffectType.COMBAT_MAGICNATURE1]          = Sounds_MagicNature1;
        _audioEffects[AudioEffectType.COMBAT_MAGICNATURE2]          = Sounds_MagicNature2;
        _audioEffects[AudioEffectType.COMBAT_MAGICNATURE3]          = Sounds_MagicNature3;
        _audioEffects[AudioEffectType.COMBAT_MAGICBUFFDODGE]        = Sounds_MagicBuffDodge;
        _audioEffects[AudioEffectType.COMBAT_PRISMATICSPHERE]       = Sounds_PrismaticSphere;
        _audioEffects[AudioEffectType.COMBAT_MAGICCHARM1]           = Sounds_MagicCharm1;
        _audioEffects[AudioEffectType.COMBAT_MAGICBLADES]           = Sounds_MagicBlades;
        _audioEffects[AudioEffectType.COMBAT_MAGICTOAD]             = Sounds_MagicToad;
        _audioEffects[AudioEffectType.COMBAT_MAGICPOTION]           = Sounds_MagicPotion;
        _audioEffects[AudioEffectType.COMBAT_MAGICDARK1]            = Sounds_MagicDark1;
        _audioEffects[AudioEffectType.COMBAT_BLACKGUARDYELL]        = Sounds_BlackGuardYell;
        _audioEffects[AudioEffectType.COMBAT_MAGICDARK2]            = Sounds_MagicDark2;
        _audioEffects[AudioEffectType.COMBAT_MAGICHEAL2]            = Sounds_MagicHeal2;
        _audioEffects[AudioEffectType.COMBAT_WARLOCKYELL]           = Sounds_WarlockYell;
        _audioEffects[AudioEffectType.COMBAT_ORCYELL1]              = Sounds_OrcYell1;
        _audioEffects[AudioEffectType.COMBAT_GENERICDEATH]          = Sounds_GenericDeath;
        _audioEffects[AudioEffectType.COMBAT_DODGE]                 = Sounds_Dodge;
        _audioEffects[AudioEffectType.COMBAT_GENERICCAST1]          = Sounds_GenericCast1;
        _audioEffects[AudioEffectType.COMBAT_BERSERKERYELL]         = Sounds_BerserkerYell;
        _audioEffects[AudioEffectType.COMBAT_MAGICMISSILE]          = Sounds_MagicMissile;
        _audioEffects[AudioEffectType.COMBAT_MAGICHASTE]            = Sounds_MagicHaste;
        _audioEffects[AudioEffectType.COMBAT_MAGICSTUN]             = Sounds_MagicStun;
        _audioEffects[AudioEffectType.COMBAT_TWOHANDSTAB1]          = Sounds_TwoHandStab1;
        _audioEffects[AudioEffectType.COMBAT_HORSEWHINNY]           = Sounds_HorseWhinny;
        _audioEffects[AudioEffectType.COMBAT_MAGICSMOKE]            = Sounds_MagicSmoke;
        _audioEffects[AudioEffectType.COMBAT_GENERICTHROW1]         = Sounds_GenericThrow1;
        _audioEffects[AudioEffectType.COMBAT_MAGICGENERICHIT1]      = Sounds_MagicGenericHit1;
        _audioEffects[AudioEffectType.COMBAT_GENERICCAST2]          = Sounds_GenericCast2;
        _audioEffects[AudioEffectType.COMBAT_CLAW1]                 = Sounds_Claw1;
        _audioEffects[AudioEffectType.COMBAT_SPIDERWEB1]            = Sounds_SpiderWeb1;
        _audioEffects[AudioEffectType.COMBAT_BEASTYELL]             = Sounds_BeastYell;
        _audioEffects[AudioEffectType.COMBAT_EXPLODE]               = Sounds_Explode;
        _audioEffects[AudioEffectType.COMBAT_SAMURAIYELL]           = Sounds_SamuraiYell;
        _audioEffects[AudioEffectType.COMBAT_MAGICDEBUFF2]          = Sounds_MagicDebuff2;
        _audioEffects[AudioEffectType.COMBAT_RANGERYELL]            = Sounds_RangerYell;
        _audioEffects[AudioEffectType.COMBAT_MAGICBUFFRESIST1]      = Sounds_MagicBuffResist1;
        _audioEffects[AudioEffectType.COMBAT_MAGICFEAR]             = Sounds_MagicFear;
        _audioEffects[AudioEffectType.COMBAT_MAGICLIGHT1]           = Sounds_MagicLight1;

        // Zaluss keys put underscores inside the name while the fields are camel-cased; for
        // example, COMBAT_ZALUSS_SMALLFLAP holds Sounds_ZalussSmallFlap.
        _audioEffects[AudioEffectType.COMBAT_ZALUSS_SMALLFLAP]      = Sounds_ZalussSmallFlap;
        _audioEffects[AudioEffectType.COMBAT_ZALUSS_LARGEFLAP]      = Sounds_ZalussLargeFlap;
        _audioEffects[AudioEffectType.COMBAT_ZALUSS_YELL]           = Sounds_ZalussYell;



        // Idle keys; GetAudioClip picks among their paths the same way as for any other set.
        _audioEffects[AudioEffectType.RANDOM_IDLEORC]               = Sounds_RandomIdleOrc;
        _audioEffects[AudioEffectType.RANDOM_IDLEGOBLIN]            = Sounds_RandomIdleGoblin;
        _audioEffects[AudioEffectType.RANDOM_IDLEBANDITMALE]        = Sounds_RandomIdleBanditMale;
        _audioEffects[AudioEffectType.RANDOM_IDLESKELETON]          = Sounds_RandomIdleSkeleton;
        _audioEffects[AudioEffectType.RANDOM_IDLEZOMBIE]            = Sounds_RandomIdleZombie;
        _audioEffects[AudioEffectType.RANDOM_IDLEBANDITFEMALE]      = Sounds_RandomIdleBanditFemale;
        _audioEffects[AudioEffectType.RANDOM_IDLEINSECT]            = Sounds_RandomIdleInsect;
        _audioEffects[AudioEffectType.RANDOM_IDLEBEAST]             = Sounds_RandomIdleBeast;
        // The chicken list is registered under a UI_ key, although it sits with the idle group
        // both here and in the field declarations.
        _audioEffects[AudioEffectType.UI_CHICKEN]                   = Sounds_Chicken;
    }

    #endregion

    /// <summary>
    /// Gets a random audio clip from a given audio set
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public AudioClip GetAudioClip(AudioEffectType type)
    {
        // Unknown keys are reported and yield null rather than throwing KeyNotFoundException, so
        // callers must handle a null clip. This line itself throws NullReferenceException if
        // LoadSounds never ran on this instance.
        if (!_audioEffects.ContainsKey(type))
        {
            Debug.LogWarning("Invalid audio effect type: " + type);
            return null;
        }
        
        // A reference to the registered list itself; nothing here copies or changes it.
        List<string> effects = _audioEffects[type];
        // The int overload of Random.Range excludes the upper bound. With three paths it returns
        // 0, 1 or 2, each equally likely. With an empty list the call is Range(0, 0), which
        // returns 0.
        int index = UnityEngine.Random.Range(0, effects.Count);
        // Only the Count > 0 part can fail after the Range call above. It filters out the empty
        // list, where index 0 would be out of range.
        if (index >= 0 && index < effects.Count && effects.Count > 0)
        {
            // Only the chosen path is loaded, so the other entries of the set are not loaded by
            // this call. The generic argument types the result as AudioClip.
            return ResourcesHelper.Load<AudioClip>(effects[index]);
        }

        // Reached for a registered key whose list is empty, for example a set left without paths
        // in the asset.
        return null;
    }
}
