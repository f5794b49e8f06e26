using System;

/// <summary>
/// Personal xp/points table. Points specify how much XP is needed to reach next level
/// Levels are recorded in Personal so that it can be compatible with other games
/// </summary>

[Serializable]
public class HeroTrainingPointsDef
{
	public int tpRequired;
	
	public string DataboundName
	{
		get { return "Training points"; }
	}

}
