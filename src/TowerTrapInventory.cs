/*
 * Holds a quantity for one trap asset id. Any id of zero or more counts as valid, and the quantity
 * methods set, add or subtract directly.
 */
using UnityEngine;
using System;

[Serializable]
public class TowerTrapInventory
{
    public int trapAssetID;
    public int qty;

	public TowerTrapInventory()
	{

	}

    public bool IsValid()
    {
        return trapAssetID >= 0;
    }

    public int GetQty()
    {
        return qty;
    }
    public void SetQty( int qty )
    {
        this.qty = qty;
    }
    public void IncQty( int addQty = 1 )
    {
        qty += addQty;
    }
    public void DecQty( int decQty = 1 )
    {
        qty -= decQty;
    }
}
