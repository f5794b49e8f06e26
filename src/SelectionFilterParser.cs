/*
 * Parses a SelectionFilter name ignoring case; null yields None, and an unknown name throws.
 */
using UnityEngine;
using System;

public class SelectionFilterParser {
	
	public static SelectionFilter Parse(string data) {
		if(data == null) return SelectionFilter.None;
		return (SelectionFilter)Enum.Parse(typeof(SelectionFilter), data, true);
	}
}
