using System;
using UnityEngine;

[System.Serializable]
public class PvpDef
{

	public int CalcGuildMarks(int sumWinningRoundUnitLevels, bool won)
	{
		int levelSum = sumWinningRoundUnitLevels;
		float marks = 0.25f*levelSum;
		
		if(!won)
		{
			marks *= 0.25f;
		}
		
		return Mathf.CeilToInt(marks);
	}
	
	
	public int CalcValor(int sumWinningRoundUnitLevels, bool won)
	{
		int levelSum = sumWinningRoundUnitLevels;
		
		float valor = 0.2f*levelSum;
		if(won)
		{
			valor *= 1.25f;
		}
		
		return Mathf.CeilToInt(valor);
	}
	
	
	public int CalcPrestige(int sumWinningRoundUnitLevels, bool won)
	{
		return CalcValor(sumWinningRoundUnitLevels, won);
	}
	
	
	/// <summary>
	/// Calculates the multiplayer keeper xp. Calculated off of min lord level out of the 2 participants
	/// </summary>
	/// <returns>The multiplayer keeper xp.</returns>
	/// <param name="p1LordLevel">P1 lord level.</param>
	/// <param name="p2LordLevel">P2 lord level.</param>
	public int CalcMultiplayerKeeperXP(int p1LordLevel, int p2LordLevel, bool won)
	{
		int combatLevel = Mathf.Min(p1LordLevel, p2LordLevel);	//want about a 1/2 chance of getting at least 1 food on average
		int xp = combatLevel*4;  //a lot less food in a pvp turn than in pve so multiply KXP up to compensate
		if(!won)
		{
			//a quarter of the normal
			xp /= 4;
		}
		
		if(xp <= 0)
		{
			xp = 1;
		}
		
		return xp;
	}

}
