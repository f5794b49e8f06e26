/*
 * A ScriptableObject holding one campaign's data: its adventures, rough level range, prerequisite
 * campaign id, background and music. Its localized name, description, prerequisite text and icons
 * are all built from locCode, so locCode must match both the localization keys and the sprite
 * names under Campaigns.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class CampaignAsset : ScriptableObject
{
    public int id;

    public string locCode;

    public CampaignBackgroundType campaignBackground;

    public int roughMinLevel;

    public int roughMaxLevel;

    public bool isEvent;

    public bool isDynamic = false;

    public int preReqCampaignID;

    public List<AdventureDef> adventures;

    public AudioEffectType bgMusic;

    public string CampaignNameLoc { get { return "Campaign." + locCode + ".CampaignName"; }}
    public virtual string CampaignName { get { return Localization.Instance.GetText(CampaignNameLoc); } }

    public string DescriptionLoc { get { return "Campaign." + locCode + ".Description"; } }
    public string Description { get { return Localization.Instance.GetText(DescriptionLoc); } }

    public string PreReqLoc { get { return "Campaign." + locCode + ".PreReq"; } }
    public virtual string PreReq { get { return Localization.Instance.GetText(PreReqLoc); } }

    public virtual Sprite GetIconSprite() {
        return ResourcesHelper.Load<Sprite>("Campaigns/Campaign" + locCode);
    }

    /// <summary>
    /// Uses the same path as the normal icon plus a "Locked" suffix. For example, locCode "A" gives
    /// "Campaigns/CampaignALocked".
    /// </summary>
    public virtual Sprite GetLockedIconSprite() {
        return ResourcesHelper.Load<Sprite>("Campaigns/Campaign" + locCode + "Locked");
    }

    /// <summary>
    /// Linear search that returns the first adventure whose advId matches. It returns null when
    /// none matches, so callers must handle a missing id.
    /// </summary>
    public AdventureDef GetAdventure(int adventureID) {
        foreach(AdventureDef def in adventures) {
            if (def.advId == adventureID)
                return def;
        }
        return null;
    }
}
