/*
 * Serializable size tiers for heroic mission loot, numbered from 0 to 3.
 */
using System;
using UnityEngine;

[Serializable]
public enum HeroicLootType
{
    Small   = 0,
    Medium  = 1,
    Large   = 2,
    Mega    = 3
}
