/*
 * One explorable mission area with a uid, a loot tier and its preferred heroes; its name and
 * description are looked up in Localization under keys built from locCode, so a locCode of Cave
 * reads ExploreArea.Cave.Name.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;

[System.Serializable]
public class HeroicMissionAreaDef
{
    public string locCode;
    public int uid;

    public HeroicLootType lootType;
    public List<UnitCode> preferredHeroes = new List<UnitCode>();//1-3 hero preferred to go on the mission (give more value that will show on UI)

    public HeroicMissionAreaDef()
    {
    }

    public string ItemNameLoc
    {
        get { return "ExploreArea." + locCode + ".Name"; }
    }
    public string ItemName { get { return Localization.Instance.GetText(ItemNameLoc); } }

    public string DescriptionLoc
    {
        get { return "ExploreArea." + locCode + ".Description"; }
    }
    public string Description { get { return Localization.Instance.GetText(DescriptionLoc); } }

    public bool IsPreferredHero(UnitCode code)
    {
        // Linear membership test. An empty list means no hero counts as preferred.
        return preferredHeroes.IndexOf(code) != -1;
    }
}
