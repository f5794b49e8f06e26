/// <summary>
/// Recipe kinds; the number is the learning slot index in Crafting (0 to 2), MaxValue counts them.
/// </summary>
public enum CraftingType
{
    Weapon,
    Armor,
    Defence,
    MaxValue,
    None,
}
