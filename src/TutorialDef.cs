/*
 * Holds the tutorial campaign asset and dialog icon settings per localization key, with lookup,
 * create-or-update of left and right icons, and parsing of icon names into BDialogIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class TutorialDef {
    public CampaignAsset tutorialCampaignAsset;
    public List<TutorialDialogIconDef> dialogIcons;

    public TutorialDef() {
    }

    /// <summary>
    /// Returns the first entry whose locKey matches, or null when none does.
    /// </summary>
    public TutorialDialogIconDef GetDialogIcons(string locKey) {
        foreach (TutorialDialogIconDef def in dialogIcons) {
            if (def.locKey == locKey) {
                return def;
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown key gets a new entry appended, so repeated calls for one key update a single
    /// entry; a new entry's right icon keeps its default.
    /// </summary>
    public void SetLeftIcon(string locKey, BDialogIcon icon) {
        TutorialDialogIconDef iconDef = GetDialogIcons(locKey);
        if (iconDef == null) {
            iconDef = new TutorialDialogIconDef();
            iconDef.locKey = locKey;
            dialogIcons.Add(iconDef);
        }
        iconDef.leftIcon = icon;
    }

    public void SetRightIcon(string locKey, BDialogIcon icon) {
        TutorialDialogIconDef iconDef = GetDialogIcons(locKey);
        if (iconDef == null) {
            iconDef = new TutorialDialogIconDef();
            iconDef.locKey = locKey;
            dialogIcons.Add(iconDef);
        }
        iconDef.rightIcon = icon;
    }

    /// <summary>
    /// Null, empty or "None" give BDialogIcon.None; other names go through Enum.Parse, which is
    /// case-sensitive here and throws on unknown names.
    /// </summary>
    public BDialogIcon ParseDialogIcon(string value) {
        if (String.IsNullOrEmpty(value) || value=="None") {
            return BDialogIcon.None;
        }
        return (BDialogIcon) Enum.Parse(typeof(BDialogIcon), value);
    }

}
