/*
 * Serializable heroic mission lifecycle, from unassigned to ready and collected.
 */
using System;
using UnityEngine;

[Serializable]
public enum HeroicMissionStatus
{
    Unassigned = 0,
    InProgress = 1,
    ReadyForCollection = 2,
    Collected = 3
}
