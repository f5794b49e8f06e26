/*
 * Serializable description of a crafting component: its type, gold cost and locCode. The
 * localization key and display name are built from locCode through SmartLocalization's
 * LanguageManager.
 */
using System;
using System.Xml.XPath;
using SmartLocalization;
using UnityEngine;

[Serializable]
public class ComponentDef
{
	public string ComponentNameLoc
	{
		get
		{
			return "Component." + this.locCode + ".Name";
		}
	}

	public string ComponentName
	{
		get
		{
			return LanguageManager.Instance.GetTextValue(this.ComponentNameLoc);
		}
	}

	public string locCode;

	public ComponentType componentType;

	public int goldCost;
}
