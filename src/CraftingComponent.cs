using UnityEngine;
using System;

[Serializable]
public class CraftingComponent{
    public ComponentType componentType;
    //How many of this component do you need per every LV of an item
    public float qtyPerLevel;
    
    public int GetQty(float level, int minLevel)
    {
        if(componentType == ComponentType.CelestialOrb || componentType == ComponentType.VoidCore)
        {
            return Mathf.RoundToInt(qtyPerLevel * minLevel);
        }else
        {
            return Mathf.RoundToInt(qtyPerLevel * level);
        }
    }

    public string DataboundName
    {
        get{
            return componentType.ToString();
        }
    }
}
