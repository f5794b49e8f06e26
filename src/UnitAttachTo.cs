using UnityEngine;

public enum UnitAttachTo
{
    ZeroPos, // attach fx to feet or base
    Chest, // attach fx to chest
    Head, // attach fx to head
    Forehead, // attach fx to forehead
    MaxHeight, // attach fx to top of head
}
