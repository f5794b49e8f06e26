/*
 * Serializable pairing of a named chest type with its closed and open sprites.
 */
using UnityEngine;

[System.Serializable]
public class TreasureChestTypeSpirtes {
    public string chestName;
    public TreasureChestType chestType;
    public Sprite closed;
    public Sprite open;
}
