/*
 * Parses a FormationFilter name ignoring case; null yields None, and an unknown name throws.
 */
using UnityEngine;
using System;

public class FormationFilterParser {

	public static FormationFilter Parse(string data) {
		if(data == null) return FormationFilter.None;
		return (FormationFilter)Enum.Parse(typeof(FormationFilter), data, true);
	}
}
