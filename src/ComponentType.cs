/// <summary>
/// Crafting components. None is 0 and first: ComponentReqDisplay shows the values from index 1.
/// </summary>
public enum ComponentType
{
    None,
    Hardwood,
    SteelBar,
    MysticalEssence,
    AdamantineBar,
    ArcaneShard,
    CelestialOrb,
    VoidCore,
    Random,
}
