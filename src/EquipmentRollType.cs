public enum EquipmentRollType
{
    BaseArmorSet,
    SpecialArmorSet,
    BaseWeapon,
    SpecialWeapon,
}
