/*
 * Serializable player settings; combat actions are shown by default.
 */
using UnityEngine;

[System.Serializable]
public class PlayerOptions
{
    public bool showCombatActions = true;
}
