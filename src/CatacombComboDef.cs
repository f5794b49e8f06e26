using UnityEngine;
using System.Collections.Generic;
using Secure;

[System.Serializable]
public class CatacombComboDef
{
	public int minLevel;        //inclusive
	public int maxLevel;        //inclusive

	public List<UnitCode> monsters;

	public void AddRowUnits(List<TeamMemberDef> team, int teamSize, List<UnitAsset> units, int rowCount)
	{
		for (int i=0; i<teamSize && units.Count > 0;++i)
		{
			int startingPoint = i % units.Count;
			
			UnitAsset unit = units[startingPoint];

			TeamMemberDef tm = null;
			switch(unit.placing)
			{
				case UnitPlacing.Front:
					tm = TeamMemberDef.AddUnitFreeColumnAtRow(team, 0, unit.unitCode, 0);
					break;
				case UnitPlacing.Back:
					tm = TeamMemberDef.AddUnitFreeColumnAtRow(team, 0, unit.unitCode, 1);
					break;
				case UnitPlacing.Either:
					tm = TeamMemberDef.AddUnitFreeCell(team, 0, unit.unitCode, rowCount);
					break;
			}

			if (tm == null)
			{
				units.Remove(unit);
				--i;
				if (units.Count == 0)
				{
					//team is full, and we're trying to add and extra monster
					break;
				}
			}
		}
	}

	private void AddUnitsByPlacing(List<UnitCode> filteredMonsters, List<UnitAsset> units, UnitPlacing placing)
	{
		DataDefAsset def = PlayerProfile.Instance.data.def;
		foreach (UnitCode unitCode in filteredMonsters)
		{
			UnitAsset unit = def.GetUnit(unitCode);
			if (unit.placing == placing)
			{
				units.Add(unit);
			}
		}
	}

	public void AddUnits(List<TeamMemberDef> team, List<UnitCode> filteredMonsters, int teamSize)
	{
		// Sort monsters by placing.
		List<UnitAsset> units = new List<UnitAsset>();

		AddUnitsByPlacing(filteredMonsters, units, UnitPlacing.Front);
		AddUnitsByPlacing(filteredMonsters, units, UnitPlacing.Back);
		AddUnitsByPlacing(filteredMonsters, units, UnitPlacing.Either);

		if(teamSize > 6)
			AddRowUnits(team, teamSize, units, 3);
		else
			AddRowUnits(team, teamSize, units, 2);

	}



	public void FillRandomTeam(List<TeamMemberDef> team, int advLevel)
	{
		//setup team size (bigger teams have lower difficulty)
		int teamSize = UnityEngine.Random.Range(3, 10);
		

		int maxMonsterTypes = (teamSize >= 6) ? 4 : 3;
		int numMonsterTypes = UnityEngine.Random.Range(2, maxMonsterTypes + 1);

		List<UnitCode> potentialMonsters = new List<UnitCode>();
		potentialMonsters.AddRange(monsters);
		
		List<UnitCode> filteredMonsters = new List<UnitCode>();
		for (int i=0; i<numMonsterTypes;++i)
		{
			//remove them from the pool
			int index = UnityEngine.Random.Range(0, potentialMonsters.Count);
			filteredMonsters.Add(potentialMonsters[index]);
			potentialMonsters.RemoveAt(index);
		}
		
		if (filteredMonsters.Count == 0)
		{
			UnityEngine.Debug.LogError("filteredMonsters.Count == 0. numMonsterTypes:" + numMonsterTypes);
		}
		
		//order of placement in rows:  0-front 1-back 2-either
		//add the fillers first; add the back and front, then the either
        AddUnits(team, filteredMonsters, teamSize);

		teamSize = team.Count;

		//add monsters on level (even balance)
		int monsterLevel = advLevel;
		if (teamSize == 4)
			monsterLevel = advLevel;  //4 because the formula to determine advLevel is partly based on 4 monster party
		else if (teamSize < 4)
			monsterLevel = Mathf.RoundToInt(advLevel + 2 * Mathf.Sqrt(advLevel));   //monsters are bigger then heros
		else if (teamSize == 5 || teamSize == 6)
			monsterLevel = Mathf.RoundToInt(advLevel - Mathf.Sqrt(advLevel) / 2.0f); //smaller
		else
			monsterLevel = Mathf.RoundToInt(advLevel - Mathf.Sqrt(advLevel)); //smaller

		foreach (TeamMemberDef tm in team)
		{
			tm.level = monsterLevel;
		}

		//little shake up
		foreach (TeamMemberDef tm in team)
		{
			if (tm.level > 1 && UnityEngine.Random.Range(0f, 1f) <= 0.2f)  //20 % chance to be 1 lower, 20% to be 1 higher
			{
				tm.level--;
			}
			else if (UnityEngine.Random.Range(0f, 1f) <= 0.2f)
			{
				tm.level++;
			}

			//Don't go over the max
			tm.level = PlayerProfile.Instance.data.def.formulas.randomCombat.ClampMaxMonsterLevel(tm.level);
		}
	}
}
