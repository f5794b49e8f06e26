/*
 * Serializable quantity of soul stones for one unit code; Init sets both fields at once.
 */
using UnityEngine;

[System.Serializable]
public class SoulStone
{
    public UnitCode unitCode;
    public int qty;

	public SoulStone()
	{
		
	}
    public void Init(UnitCode unitCode, int qty)
	{
        this.unitCode = unitCode;
        this.qty = qty;
	}

}
