/*
 * Parses a TeamFilter name ignoring case; null yields None, and an unknown name throws.
 */
using UnityEngine;
using System;

public class TeamFilterParser {
	
	public static TeamFilter Parse(string data) {
		if(data == null) return TeamFilter.None;
		return (TeamFilter)Enum.Parse(typeof(TeamFilter), data, true);
	}
}
