/*
 * Turns text into a WeaponCode, ignoring case. Any parse failure gives None, and the error is
 * logged unless logError is false.
 */
using System;
using UnityEngine;

public class WeaponCodeParser
{
    public static WeaponCode Parse(string strValue, bool logError = true)
    {
        try
        {
            // Enum.Parse also accepts numeric text, which converts to that value whether or not a
            // name is defined for it.
            return (WeaponCode)Enum.Parse(typeof(WeaponCode), strValue, true);
        }
        catch
        {
            if (logError)
            {
                Debug.LogError("Weapon not found: " + strValue);
            }

            return WeaponCode.None;
        }

    }
}
