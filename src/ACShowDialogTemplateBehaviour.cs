/*
 * Dialog step whose text is the text field with template placeholders filled in. For
 * LEVEL_UP_BUILDING, [HeroName] becomes the name of the first profile hero whose soul stones reach
 * the soul experience for its next level. If no hero qualifies, Not found? is used.
 */
using System;

public class ACShowDialogTemplateBehaviour : ACShowDialogBehaviour
{
	public BShowDialogTemplateType templateType;

	protected override string FormatText()
	{
		string t = this.text;
		
		switch (this.templateType)
		{

		case BShowDialogTemplateType.LEVEL_UP_BUILDING:
		{
			string heroName = "Not found?";
			
			foreach(Hero hero in Secure.PlayerProfile.Instance.heroes)
			{
				int experienceNeeded = hero.GetSoulExperienceForNextLevel();
				int soulStones = hero.soulStones;
				if (soulStones >= experienceNeeded)
				{
					heroName = hero.unitAsset.UnitName;
					break;
				}
			}

			t = t.Replace("[HeroName]", heroName);
		}
			break;
		}

		return t;
	}	
}
