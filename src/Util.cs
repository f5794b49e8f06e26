/*
 * Wraps Enum.Parse in a case-insensitive try-parse. On failure it returns false and leaves result
 * unchanged.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class Util {
    public static bool TryParseEnum<T>(string s, ref T result) where T :struct {
        try {
            result = (T)Enum.Parse(typeof(T), s, true);
            return true;
        }
        catch (Exception) {
            return false;
        }
    }
}
