/*
 * A persisted lookup from a menu type name to the Resources path of its prefab, used by
 * Menus.LoadFromCache to find what to instantiate. The map is kept as two parallel lists, which
 * Unity can serialize, and is loaded lazily as a singleton in the same way as MenuReferences.
 */
using UnityEngine;
using System.Collections.Generic;
using Renromex;

public class MenuReferencesAsset : ScriptableObject
{

    #region SINGLETON PATTERN

    private static MenuReferencesAsset instance = null;

    public static MenuReferencesAsset Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(SettingsAssetName) as MenuReferencesAsset;
                if (instance == null)
                {
                    instance = CreateInstance<MenuReferencesAsset>();
                }
            }
            return instance;
        }
    }

    #endregion
    /// <summary>
    /// Entries pair by index: keys[i] maps to values[i]. Any edit must keep both lists in step.
    /// </summary>
    public List<string> keys = new List<string>();
    public List<string> values = new List<string>();


    #region for packaging menu references
    private const string SettingsAssetName = "MenuReferencesString";
    private const string SettingsPath = "Resources";
    private const string SettingsAssetExtension = ".asset";

    public void ClearLibrary()
    {
        keys = new List<string>();
        values = new List<string>();
    }

    public void RegisterMenuString(string type, string name)
    {
        // A duplicate key is rejected and logged, so the first path registered for a type wins.
        // Neither list grows, which keeps them aligned.
        if (!keys.Contains(type))
        {
            keys.Add(type);
            values.Add(name);
        }
        else
        {
            Debug.LogError("invalid key, value pair. clear library");
        }
    }

    /// <summary>
    /// Returns string.Empty for an unknown type name, or when values is shorter than keys.
    /// </summary>
    public string GetMenuString(string type)
    {
        if (keys.Contains(type))
        {
            int index = keys.IndexOf(type);
            if (index < values.Count)
            {
                return values[keys.IndexOf(type)];
            }
        }
        return string.Empty;
    }
    #endregion
}
