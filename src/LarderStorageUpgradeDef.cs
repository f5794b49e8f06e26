using UnityEngine;

[System.Serializable]
public class LarderStorageUpgradeDef 
{
	public int keeperLevelRequired; //the player must be this level or higher to get this upgrade
	public int capacityIncrease;	//number of food items we get
	public int cost;				//price for the larder storage upgrade
	public CurrencyType currencyType;//gold or gems
}
