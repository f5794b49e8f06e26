/*
 * Holds named string lists for music and sound slots in a ScriptableObject that Unity stores as an
 * asset, reached through a lazily loaded shared instance. Instance first looks for the asset in a
 * Resources folder and otherwise falls back to a new empty object, caching whichever it gets.
 * Every list starts empty, so reading a field through the fallback object never meets a null list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Renromex.Framework.AssetBundles
{
    /// <summary>
    /// As a ScriptableObject, its public list fields are serialized by field name into the asset.
    /// </summary>
    public class TestSettings : ScriptableObject
	{
		/// <summary>
		/// Name passed to Resources.Load, which takes a path relative to a Resources folder with no
		/// extension.
		/// </summary>
		const string AssetBundlesSettingsAssetName = "TestSettings";
		/// <summary>
		/// Folder of the asset; it ends in Resources, which Resources.Load needs in order to find
		/// it.
		/// </summary>
		const string AssetBundlesSettingsPath = "Renromex/Framework/AssetBundles/Resources";
		const string AssetBundlesSettingsAssetExtension = ".asset";

		/// <summary>
		/// Cache shared by every caller, set on the first read of Instance.
		/// </summary>
		private static TestSettings instance = null;
		public static TestSettings Instance
		{
			get
			{
				// Only the first read does any loading; later reads return the cached object.
				if(instance == null)
				{
					// The as cast yields null when no asset of that name exists or when the asset
					// found is of another type.
					instance = Resources.Load(AssetBundlesSettingsAssetName) as TestSettings;
					if(instance == null)
					{
						// The fallback is an in-memory object that is not saved to disk, with all
						// lists empty; because it is cached, Resources.Load is not tried again.
						instance = CreateInstance<TestSettings>();
					}
				}
				return instance;
			}
		}

        //music
	    public List<string> Music_Title = new List<string>();
	    /// <summary>
	    /// Lists here are matched to saved data by field name, so renaming one in code detaches it
	    /// from the values already stored in the asset.
	    /// </summary>
	    public List<string> Music_Menu1 = new List<string>();
	    public List<string> Music_Menu2 = new List<string>();
	    public List<string> Music_Menu3 = new List<string>();
	    /// <summary>
	    /// The campaign slots are separate numbered fields, so another campaign slot means another
	    /// field rather than another entry.
	    /// </summary>
	    public List<string> Music_Campaign1 = new List<string>();
	    public List<string> Music_Campaign2 = new List<string>();
	    public List<string> Music_Campaign3 = new List<string>();
	    public List<string> Music_Campaign4 = new List<string>();
	    public List<string> Music_Campaign5 = new List<string>();
	    public List<string> Music_WizardTower = new List<string>();
	    public List<string> Music_Catacombs = new List<string>();
	    /// <summary>
	    /// Victory and defeat lists, like the rest, stay empty unless the asset fills them.
	    /// </summary>
	    public List<string> Music_Victory = new List<string>();
	    public List<string> Music_Defeat = new List<string>();

        //sounds
	    public List<string> Sounds_Click1 = new List<string>();
        /// <summary>
        /// Field order has no effect on how the asset is read back; only the names matter.
        /// </summary>
        public List<string> Sounds_Click2 = new List<string>();
        public List<string> Sounds_Click3 = new List<string>();
        public List<string> Sounds_Adventure = new List<string>();
        public List<string> Sounds_SelectBattle = new List<string>();
        public List<string> Sounds_Play = new List<string>();
        public List<string> Sounds_LevelUp = new List<string>();
        public List<string> Sounds_Buy = new List<string>();
        public List<string> Sounds_Tick = new List<string>();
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
        /// <summary>
        /// Numbered variants such as Select1 and Select2 are independent lists, and nothing in this
        /// class links them.
        /// </summary>
        public List<string> Sounds_Select1 = new List<string>();
        public List<string> Sounds_Select2 = new List<string>();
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
        /// <summary>
        /// Each list may hold any number of entries, zero included, and duplicates are kept as
        /// stored.
        /// </summary>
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
        /// <summary>
        /// Every field is public and writable, so code holding the shared instance can change a
        /// list for all later readers.
        /// </summary>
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
        /// <summary>
        /// The RandomIdle lists are plain data like every other field; this class picks no entry
        /// from any of them.
        /// </summary>
        public List<string> Sounds_RandomIdleOrc = new List<string>();
        public List<string> Sounds_RandomIdleGoblin = new List<string>();
        public List<string> Sounds_RandomIdleBanditMale = new List<string>();
        public List<string> Sounds_RandomIdleSkeleton = new List<string>();
        public List<string> Sounds_RandomIdleZombie = new List<string>();
        public List<string> Sounds_RandomIdleBanditFemale = new List<string>();
        public List<string> Sounds_RandomIdleInsect = new List<string>();
        /// <summary>
        /// A field added to the class but absent from an existing asset keeps its empty initializer
        /// until the asset is filled and saved.
        /// </summary>
        public List<string> Sounds_RandomIdleBeast = new List<string>();
    }
}
