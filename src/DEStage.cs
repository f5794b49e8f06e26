/*
 * Describes a stage layout as a list of placed units, each with a row, column, unit ID and level.
 * The layout can be built from a StageDef, edited by grid position, and stored in binary with a
 * 16-bit count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class DEStage
{
	public List<DEStageUnit> units = new List<DEStageUnit>();

	public DEStage Clone()
	{
		DEStage newStage = new DEStage();
		newStage.units = new List<DEStageUnit>();

		foreach(var unit in units)
		{
			newStage.units.Add(unit.Clone());
		}
		return newStage;		
	}

	public static DEStage CreateFromStageDef(StageDef stageDef)
	{
		var deStageDef = new DEStage();
		deStageDef.units = new List<DEStageUnit>();
		foreach(var unit in stageDef.units)
		{
			var deUnitStageDef = new DEStageUnit();
			deUnitStageDef.column = unit.column;
			deUnitStageDef.row = unit.row;
			deUnitStageDef.unitID = (int)unit.unitCode;
			deUnitStageDef.unitLevel = unit.level;
			deStageDef.units.Add(deUnitStageDef);
		}
		return deStageDef;
	}

	/// <summary>
	/// Linear search that returns the first unit at the cell, or null if the cell is empty.
	/// </summary>
	public DEStageUnit GetUnit(int row, int column)
	{
		foreach(var unit in units)
		{
			if(unit.row == row && unit.column == column)
			{
				return unit;
			}
		}
		return null;
	}

	public DEStageUnit AddUnit(int unitID, int level, int row, int column)
	{
		DEStageUnit unit = new DEStageUnit();
		unit.unitID = unitID;
		unit.unitLevel = level;
		unit.row = row;
		unit.column = column;
		units.Add(unit);
		return unit;
	}

	/// <summary>
	/// Always returns three entries, for rows 0 to 2, with null for empty cells. Example: a single
	/// unit at row 2 gives [null, null, unit].
	/// </summary>
	public List<DEStageUnit> GetColumn(int col)
	{
		List<DEStageUnit> column = new List<DEStageUnit>();
		int numRows = 3;
		for(int row = 0;row < numRows;++row)
		{
			var unit = GetUnit(row, col);
			column.Add(unit);
		}
		return column;
	}

	/// <summary>
	/// The count is cast to short, and Read must consume the entries in this same order.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((short)units.Count);
		foreach(var unit in units)
		{
			unit.Write(writer);
		}
	}
	public void Read(BinaryReader reader, int version)
	{
		units = new List<DEStageUnit>();
		int numUnits = (int)reader.ReadInt16();
		for(int i = 0;i<numUnits;++i)
		{
			DEStageUnit unit = new DEStageUnit();
			unit.Read(reader, version);
			units.Add(unit);
		}
	}
}
