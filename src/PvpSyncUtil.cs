/*
 * Rounds floats to a fixed number of decimal places, with dp10 giving the scale.
 */
using UnityEngine;
using Newtonsoft.Json;

public class PvpSyncUtil
{
    public static float dp10
    {
        get { return 10000; }
        set { }
    }

    public static float FixFloat(float value)
    {
        if (dp10 < 0)
        {
            return value;
        }
        // With a scale of 10000, 1.234567 becomes 12345.67, rounds to 12346, and returns 1.2346.
        return Mathf.RoundToInt(value * dp10) / dp10;
    }
};
