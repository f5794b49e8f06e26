/*
 * Serializable pairing of a component type with an obscured anti-cheat quantity.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class CraftingComponentInventory
{
    public ComponentType componentType;
    public ObscuredInt qty;
}
