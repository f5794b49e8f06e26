/*
 * Reads a skin sale event's metadata: persistence, whether the sale price is active, the heroes
 * flagged true and the skins on sale.
 */
using System;
public class SKUSkinSale : SKUEvent
{
	public bool persist;
	public bool salePrice;
	
	public System.Collections.Generic.List<UnitCode> heroes;
	public System.Collections.Generic.List<UnitSkin> skins;
	
	public string skinBrunoName;
	
	public override void Init(SimpleJSON.JSONNode node)
	{
		base.Init(node);
		
		persist = node["metadata"]["persist"].AsBool;
		// Any activePrice other than "sale", in any letter case, means the sale price is off.
		salePrice = ((string)node["metadata"]["activePrice"]).ToLower() == "sale"? true : false;
		
		heroes = new System.Collections.Generic.List<UnitCode>();
		SimpleJSON.JSONClass heroObjects = (SimpleJSON.JSONClass)node["metadata"]["heroes"];
		foreach(string key in heroObjects.ChildNames)
		{		
			bool heroInSale = heroObjects[key].AsBool;			
			if(heroInSale)
			{				
				heroes.Add(UnitCodeParser.Parse(key, true));
			}
		}
		
		
		skins = new System.Collections.Generic.List<UnitSkin>();
		
		skinBrunoName = (string)node["metadata"]["skin"];
		// The "1and2" and "pack1" names expand to both Skin1 and Skin2; any other name is parsed
		// as a single skin.
		if(skinBrunoName == "1and2" || skinBrunoName == "pack1")
		{
			skins.Add(UnitSkin.Skin1);
			skins.Add(UnitSkin.Skin2);
		}
		else
		{
			skins.Add(UnitSkinUtil.Parse(skinBrunoName,true));
		}
	}	
}
