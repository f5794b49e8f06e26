/*
 * Trap groups with fixed values: Arrow is 0, Fire 1, Ice 2.
 */
using UnityEngine;

public enum TrapGroupType
{
    Arrow = 0,
    Fire = 1,
    Ice = 2,
}
