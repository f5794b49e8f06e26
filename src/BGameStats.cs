/*
 * Serializable pair of stat fields, one for gold and one for tp.
 */
using System;
using UnityEngine;

[Serializable]
public class BGameStats {
    public BStatField gold;
    public BStatField tp;
}
