using UnityEngine;

/// <summary>
/// Battle art of a boss unit: its portrait and its name banner, shown by the boss battle panels.
/// GlobalAssets' combat assets hold one per boss that has its own art.
/// </summary>
[System.Serializable]
public class CombatBossDef
{
    public UnitCode unitCode;
    public Sprite icon;
    public Sprite textImg;
}
