/*
 * Maps each skill scroll type to the XP one scroll grants, and holds a flat gold cost per scroll.
 * Init must run before AddScrollXP when the list did not come from deserialization. Lookups scan
 * the list and return the first entry for a type.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SkillScrollTypeIntKVP
{
    public SkillScrollType skillScrollType;
    public int xpPerScroll;

    public SkillScrollTypeIntKVP()
    {
    }
}

[System.Serializable]
public class SkillScrollDef
{
    public List<SkillScrollTypeIntKVP> scrollXPValue;
    public int goldCostPerScroll = 100;

    public SkillScrollDef()
    {
    }

    public void Init() 
    {
        scrollXPValue = new List<SkillScrollTypeIntKVP>();
    }

    /// <summary>
    /// Appends without checking for an existing entry of the same type. GetScrollXP returns the
    /// first entry found, so a later duplicate is never read.
    /// </summary>
    public void AddScrollXP(SkillScrollType type, int xpPerScroll)
    {
        SkillScrollTypeIntKVP keyValuePair = new SkillScrollTypeIntKVP();
        keyValuePair.skillScrollType = type;
        keyValuePair.xpPerScroll = xpPerScroll;
        scrollXPValue.Add(keyValuePair);
    }

    public int GetScrollXP(SkillScrollType skillScrollType)
    {
        foreach (SkillScrollTypeIntKVP kvp in scrollXPValue)
        {
            
            if (kvp.skillScrollType == skillScrollType)
            {
                return kvp.xpPerScroll;
            }
        }

        //default return, this should never be reached
        UnityEngine.Debug.LogError("GetSkillScrollXPPerScroll not found " + skillScrollType.ToString());
        // A type with no entry logs an error and grants 0 XP instead of throwing.
        return 0;
    }
}
