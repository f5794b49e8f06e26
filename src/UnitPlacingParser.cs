/*
 * Converts a text name to its UnitPlacing member with Enum.Parse, which is case-sensitive and
 * throws on names it does not recognise.
 */
using UnityEngine;

public class UnitPlacingParser
{
	public UnitPlacingParser ()
	{
	}
	
	public static UnitPlacing Parse(string data)
	{
		return (UnitPlacing)System.Enum.Parse(typeof(UnitPlacing), data);
	}
}
