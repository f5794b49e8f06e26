/*
 * Looks up a skill scroll type's localized display name under an Enum.SkillScrollType key.
 */
using System;

public class SkillScrollTypeParser
{
	public SkillScrollTypeParser()
	{
	}

	public static string ToString(SkillScrollType type)
	{
        return Localization.Instance.GetText("Enum.SkillScrollType." + type.ToString());
	}
}
