/*
 * Maps the exact strings Arrow, Fire and Ice to TrapGroupType; any other input logs an error and
 * yields Arrow.
 */
using UnityEngine;

public class TrapGroupTypeParser
{
	public static TrapGroupType Parse(string type)
	{
		if (type == "Arrow") return TrapGroupType.Arrow;
		if (type == "Fire") return TrapGroupType.Fire;
		if (type == "Ice") return TrapGroupType.Ice;

		Debug.LogError("Unknown ParseTrapGroupType: " + type);

		return TrapGroupType.Arrow;
	}
}
