/// <summary>
/// Lists dungeon ruleset modifiers; None is zero, the enum's default.
/// </summary>
public enum CatacombRulesetType
{
	None,
	Enchanted,
	ThickArmor,
	Defiant,
	Deadly,
	Tough,
	Savage,
	Shielded,
	Champion,
	GrievousWounds
}
