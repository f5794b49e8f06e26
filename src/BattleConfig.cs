/*
 * Static battle tuning values: formation size, damage and cooldown multipliers, and move-speed
 * duration.
 */
using UnityEngine;

public class BattleConfig
{
    public static int formationRows = 2;
    public static int formationColumns = 3;
    public static float damageMultiplier = 1;
    public static float cooldownMultiplier = 1;
    public static float moveSpeedDuration = 0.5f;
}
