/// <summary>
/// Hero reward sources, numbered from 1, so a zero value names no member.
/// </summary>
public enum HeroRewardType {
	HeroPrison = 1,
	GoldHeroPrison = 2
}
