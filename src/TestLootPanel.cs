/*
 * Debug panel that runs loot formula rolls many times and writes their statistics into an output
 * field. Each public test reads the repeat count and, where needed, the adventure level from input
 * fields, tallies results from the loot definition in the DataAsset, and replaces the output text
 * with a report. Enum-keyed tallies start every enum value at zero so each outcome is listed even
 * when it is never rolled. The monster and defense tests sweep adventure levels 1 to 50 and report
 * the drop-level range per level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Renromex.Framework.Utils;

public class TestLootPanel : MonoBehaviour
{
    public DataAsset dataAsset;
    public InputField txtTestRepeatCount;
    public int testRepeatCount = 100;
    public InputField txtOutput;
    public InputField txtAdventureLevel;
    public Toggle chkShowRolls;
    public InputField txtGoldMultiplier;
    public InputField txtAdventureId;
    public Toggle chkApplyToProfile;

    private void Awake()
    {
        // Shows the default repeat count so the field starts with text that int.Parse accepts.
        this.txtTestRepeatCount.text = testRepeatCount.ToString();
    }

    private void UpdateRepeatCount()
    {
        // Every test calls this before rolling; int.Parse throws on empty or non-numeric text,
        // which ends the test before any output is written.
        this.testRepeatCount = int.Parse(this.txtTestRepeatCount.text);
    }

    public void BackToMenu()
    {
        // Returns to the menu scene through the shared scene loader.
        NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("MenusScene", true, false);
    }

    public void TestRollSkillScroll ()
    {
        string stats = "## Test roll skill scroll\n";

        this.UpdateRepeatCount();

        Dictionary<SkillScrollRollType, int> rolls = new Dictionary<SkillScrollRollType, int>();

        // Pre-filling every enum value with zero lets the increment below run without a key check
        // and keeps unrolled types in the report.
        var values = Enum.GetValues(typeof(SkillScrollRollType));
        foreach (var idx in values)
        {
            rolls[(SkillScrollRollType)idx] = 0;
        }
        
        for (int i = 0; i < testRepeatCount; i++)
        {
            SkillScrollRollType rollValue = this.dataAsset.def.loot.RollSkillScrollRollType();
            rolls[rollValue]++;
        }

        foreach (var idx in values)
        {
            int qty = rolls[(SkillScrollRollType)idx];
            // Share is qty divided by repeat count in P1 format, e.g. 37 of 100 prints 37.0%; the
            // expected slot holds only a question mark.
            stats += (((float)qty) / (float)testRepeatCount).ToString("P1") + ", expected (?):" + ((SkillScrollRollType)idx).ToString() + " qty:" + qty.ToString() + "\n";
        }

        this.txtOutput.text = stats;
    }

    public void TestMonsterRewards ()
    {
        string stats = "## Test monster rewards\n";

        this.UpdateRepeatCount();

        for (int i = 0,l = this.testRepeatCount; i < l; i++)
        {
            int monsterLevel = UnityEngine.Random.Range(1, 100);
            int monsterBaseDrop = UnityEngine.Random.Range(1, 50);
            List<int> dropRollLevels = new List<int>();
            for (int j = 0; j < monsterBaseDrop; j++)
            {
                dropRollLevels.Add(monsterLevel);
            }
        }

        this.txtOutput.text = stats;
    }

    public void TestWeaponRoll ()
    {
    }
    
    public void TestArmorSetRoll ()
    {
    }

    public void TestHeroRoll ()
    {
    }

    public void TestMonsterRoll ()
    {
        this.UpdateRepeatCount();
        // The typed level only appears in the header; the loop below overwrites advLevel with each
        // swept level.
        int advLevel = int.Parse(this.txtAdventureLevel.text);
        this.testRepeatCount = 100;
        string stats = "## Test monster rolls. Adv level: " + advLevel + " out of " + this.testRepeatCount + System.Environment.NewLine;

        LootFormulaDef loot = DataAsset.Instance.def.loot;

        Dictionary<string, int> monsters = new Dictionary<string, int>();

        for (int lvl = 1; lvl <= 50; lvl++)
        {
            // Each adventure level from 1 to 50 gets its own min and max, starting at the int
            // extremes so the first roll sets both.
            int minLv = int.MaxValue;
            int maxLv = int.MinValue;
            advLevel = lvl;

            for (int i = 0; i < testRepeatCount; i++)
            {
                UnitAsset rolledMonster = this.dataAsset.def.loot.RollMonster(advLevel);
                // A null roll means no monster came back for this level; a note is added and this
                // level's remaining rolls are skipped.
                if (rolledMonster == null)
                {
                    rolledMonster = this.dataAsset.def.loot.RollMonster(advLevel);
                    stats += "No monsters found at LV:" + lvl + System.Environment.NewLine;
                    break;
                }
                // Drop level comes from the loot formula, given the adventure level and the rolled
                // unit's own level bounds.
                int rolledLevel = loot.GetUnitDropLevel(advLevel, rolledMonster.minLevel, rolledMonster.maxLevel);
                
                // Counts rolls per monster name, adding up across all swept levels.
                if (monsters.ContainsKey(rolledMonster.UnitName))
                {
                    monsters[rolledMonster.UnitName]++;
                }
                else
                {
                    monsters[rolledMonster.UnitName] = 1;
                }

                minLv = Mathf.Min(minLv, rolledLevel);
                maxLv = Mathf.Max(maxLv, rolledLevel);
            }
            // Example line: "Adv Lv:3: Monster level 2 to 5" means that across this level's rolls
            // the lowest drop level was 2 and the highest 5.
            stats += "Adv Lv:" + lvl + ": Monster level " + minLv + " to " + maxLv + System.Environment.NewLine;
        }
        this.txtOutput.text = stats;
    }

    /// <summary>
    /// Same sweep as TestMonsterRoll but rolling defense units with RollDefense; each level reports
    /// the range of drop levels found.
    /// </summary>
    public void TestDefenseRoll()
    {
        this.UpdateRepeatCount();
        int advLevel = int.Parse(this.txtAdventureLevel.text);
        this.testRepeatCount = 100;
        string stats = "## Test defense rolls. Adv level: " + advLevel + " out of " + this.testRepeatCount + System.Environment.NewLine;

        LootFormulaDef loot = DataAsset.Instance.def.loot;

        Dictionary<string, int> monsters = new Dictionary<string, int>();

        for (int lvl = 1; lvl <= 50; lvl++)
        {
            int minLv = int.MaxValue;
            int maxLv = int.MinValue;
            advLevel = lvl;

            for (int i = 0; i < testRepeatCount; i++)
            {
                UnitAsset rolled = this.dataAsset.def.loot.RollDefense(advLevel);
                // A null roll adds a note for this level and moves straight on to the next level.
                if (rolled == null)
                {
                    rolled = this.dataAsset.def.loot.RollDefense(advLevel);
                    stats += "No defense found at LV:" + lvl + System.Environment.NewLine;
                    break;
                }
                int rolledLevel = loot.GetUnitDropLevel(advLevel, rolled.minLevel, rolled.maxLevel);

                if (monsters.ContainsKey(rolled.UnitName))
                {
                    monsters[rolled.UnitName]++;
                }
                else
                {
                    monsters[rolled.UnitName] = 1;
                }

                minLv = Mathf.Min(minLv, rolledLevel);
                maxLv = Mathf.Max(maxLv, rolledLevel);
            }
            stats += "Adv Lv:" + lvl + ": Defense level " + minLv + " to " + maxLv + System.Environment.NewLine;
        }
        this.txtOutput.text = stats;
    }

    public void TestGoldRolls ()
    {
        // Parsed before UpdateRepeatCount, so a bad level stops the test before the repeat field
        // is read.
        int advLevel = int.Parse(this.txtAdventureLevel.text);
        string stats = "## Test gold rolls\n";
        stats += "Adventure level: " + advLevel.ToString() + "\n";

        this.UpdateRepeatCount();

        List<int> rolls = new List<int>();
        int minGold = int.MaxValue;
        int maxGold = int.MinValue;

        string goldList = string.Empty;

        for (int i = 0; i < testRepeatCount; i++)
        {
            // Gold amount comes from the loot definition's goldRoll for this adventure level.
            int goldRolled = this.dataAsset.def.loot.goldRoll.Roll(advLevel);
            // Each roll is appended with a trailing separator; e.g. rolls 5, 9, 7 give min 5, max
            // 9 and the list "5, 9, 7, ".
            goldList += goldRolled.ToString() + ", ";
            minGold = Mathf.Min(minGold, goldRolled);
            maxGold = Mathf.Max(maxGold, goldRolled);
            rolls.Add(goldRolled);
        }

        stats += "Min gold: " + minGold.ToString() + ", Max gold: " + maxGold.ToString() + "\n";
        stats += goldList;

        this.txtOutput.text = stats;
    }

    public void TestComponentRolls ()
    {
        int advLevel = int.Parse(this.txtAdventureLevel.text);
        string stats = "## Test component rolls\n";
        stats += "Adventure level: " + advLevel.ToString() + "\n";

        this.UpdateRepeatCount();

        Dictionary<ComponentType, int> rolls = new Dictionary<ComponentType, int>();

        var values = Enum.GetValues(typeof(ComponentType));
        foreach(var idx in values)
        {
            rolls[(ComponentType)idx] = 0;
        }

        bool showRollDetails = this.chkShowRolls.isOn;
        if(showRollDetails)
        {
            stats += "rolls: ";
        }

        for (int i = 0; i < testRepeatCount; i++)
        {
            // RollComponentType takes the adventure level, so the tallied shares depend on it.
            ComponentType rollValue = this.dataAsset.def.loot.RollComponentType(advLevel);
            rolls[rollValue]++;
            if (showRollDetails)
            {
                stats += rollValue.ToString() + ", ";
            }
        }

        if (showRollDetails)
        {
            stats += "\n";
        }

        foreach (var idx in values)
        {
            int qty = rolls[(ComponentType)idx];
            // Expected chance comes straight from the loot definition for the same level and is
            // printed unformatted beside the P1 observed share.
            float expectedChance = this.dataAsset.def.loot.GetRollComponentTypeChance((ComponentType)idx, advLevel);
            stats += (((float)qty) / (float)testRepeatCount).ToString("P1") + ", expected (?):" + ((ComponentType)idx).ToString() + " qty:" + qty.ToString() + ", expectedChance:" + expectedChance + "\n";
        }

        this.txtOutput.text = stats;
    }

    public void TestRolls ()
    {
        string stats = "## Test rolls\n";

        this.UpdateRepeatCount();

        Dictionary<LootRollType, int> rolls = new Dictionary<LootRollType, int>();

        var values = Enum.GetValues(typeof(LootRollType));
        foreach(var idx in values)
        {
            rolls[(LootRollType)idx] = 0;
        }

        for (int i = 0; i < testRepeatCount; i++)
        {
            // The adventure level field is parsed on every roll rather than once before the loop.
            LootRollType rollValue = this.dataAsset.def.loot.RollLootType(int.Parse(this.txtAdventureLevel.text));
            rolls[rollValue]++;
        }

        foreach(var idx in values)
        {
            int qty = rolls[(LootRollType)idx];
            // Here the expected share is filled in from GetLootRollTypeChance for the type, also
            // in P1 format, and printed before the type name.
            stats += (((float)qty) / (float)testRepeatCount).ToString("P1") + ", expected (" + this.dataAsset.def.loot.GetLootRollTypeChance((LootRollType)idx).ToString("P1") + "):" + ((LootRollType)idx).ToString() + " qty:" + qty.ToString() + "\n";
        }

        this.txtOutput.text = stats;
    }
    
    public void TestWeaponRecipeRoll ()
    {
    }
    
    public void TestArmorSetRecipeRoll ()
    {
    }

    public void TestEndLevelRoll()
    {
    }

}
