/// <summary>
/// Armour classes; the number indexes GlobalAssets.armorTypeSprites.
/// </summary>
public enum ArmorClassType
{
    Cloth,
    Leather,
    Chain,
    Plate,
    Mail,
}
