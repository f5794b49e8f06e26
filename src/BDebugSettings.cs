/*
 * Debug switches stored in PlayerPrefs. Each setter writes 1 or 0 under its own key and saves at
 * once, while every getter returns false whatever has been stored.
 */
using UnityEngine;
using System;

[Serializable]
public class BDebugSettings {
    public bool autoMaxSoulSkillBar {
        get { return false; }
        set { PlayerPrefs.SetInt("DebugMaxSoulBar", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    
    public bool enableDisplay {
        get { return false; }
        set { PlayerPrefs.SetInt("DebugEnabled", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    
    public bool EnableDebugHpBar {
        get { return false; }
        set { PlayerPrefs.SetInt("DebugHpBar", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    
    public bool EnableRealTime {
        get { return false; }
        set { PlayerPrefs.SetInt("EnableRealTime", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    
    /// <summary>
    /// Static, unlike the rest, so it is set through the type rather than through an instance.
    /// </summary>
    public static bool EnableRepackMPLocalTeam {
        get { return false; }
        set { PlayerPrefs.SetInt("RepackMPLocalTeam", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    
    public bool CheckSoulSkillEnabled {
        get { return false; }
        set { PlayerPrefs.SetInt("CheckSoulSkillEnabled", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool ShowCollisionAreas {
        get { return false; }
        set { PlayerPrefs.SetInt("ShowCollisionAreas", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool ShowFullLog {
        get { return false; }
        set { PlayerPrefs.SetInt("ShowFullLog", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool EnableUnitStats
    {
        get { return false; }
        set { PlayerPrefs.SetInt("DebugUnitStats", value ? 1 : 0); PlayerPrefs.Save(); }
    }
}
