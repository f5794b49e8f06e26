/*
 * Serializable pairing of an item id with its purchase count; the parameterless constructor sets
 * both to zero.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseItemCount 
{
	public int itemID;
    public int purchaseCount;

	public PurchaseItemCount(int itemID, int purchaseCount)
	{
		this.itemID = itemID;
		this.purchaseCount = purchaseCount;
	}

    public PurchaseItemCount()
    {
		this.itemID = 0;
		this.purchaseCount = 0;
    }
}
