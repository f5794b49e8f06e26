/*
 * Describes the purchase data for one unit skin and turns skin text, by name or digit, into
 * UnitSkin values.
 */
#region Using

using System;
using UnityEngine;

#endregion

[Serializable]
public class UnitSkinDef
{
    #region Properties

    public UnitSkin skin;
    public int shopID;
    public int saleShopID;
    public UnitSkin preReqSkin ;
    

    #endregion
}

public class UnitSkinUtil
{
    public static UnitSkin Parse(string data, bool logError= true)
    {
        // Matching ignores case and surrounding spaces, so " Skin1 " and "1" both give Skin1.
        data = data.ToLower().Trim();

        if (data == "skin1" || data == "1")
        {
            return UnitSkin.Skin1;
        }
        else if (data == "skin2" || data == "2")
        {
            return UnitSkin.Skin2;
        }
        else if (data == "normal" || data == "0")
        {
            return UnitSkin.Normal;
        }
        else
        {
            // Anything not recognised, including "none", falls back to Normal rather than None.
            if (logError)
            {
                Debug.LogError("Unknown unit skin: " + data);
            }
            return UnitSkin.Normal;
        }
    }
}
