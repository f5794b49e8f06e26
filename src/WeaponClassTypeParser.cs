/*
 * Converts weapon class text to WeaponClassType through a lookup table, and builds localized
 * display names for the enum.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponClassTypeParser {

	private static Dictionary<string, WeaponClassType> map = null;

	public static WeaponClassType Parse(string type) {
		// Lowercasing makes the match ignore case, so "BOW" and "Bow" both give Bow.
		type = type.ToLower();
		// The table is built on the first call and reused afterwards. Each hand-weapon class has a
		// short code and a long name, while bow, wand, staff and fist have one entry each.
		if(map == null) {
			map = new Dictionary<string, WeaponClassType>();
			map["1hs"] = WeaponClassType.OneHandedSlashing;
			map["1h slashing"] = WeaponClassType.OneHandedSlashing;
			map["2hs"] = WeaponClassType.TwoHandedSlashing;
			map["2h slashing"] = WeaponClassType.TwoHandedSlashing;
			map["1hc"] = WeaponClassType.OneHandedHacking;
			map["1h hacking"] = WeaponClassType.OneHandedHacking;
			map["2hc"] = WeaponClassType.TwoHandedHacking;
			map["2h hacking"] = WeaponClassType.TwoHandedHacking;
			map["1hp"] = WeaponClassType.OneHandedStabbing;
			map["1h stabbing"] = WeaponClassType.OneHandedStabbing;
			map["2hp"] = WeaponClassType.TwoHandedStabbing;
			map["2h stabbing"] = WeaponClassType.TwoHandedStabbing;
			map["bow"] = WeaponClassType.Bow;
			map["wand"] = WeaponClassType.Wand;
			map["staff"] = WeaponClassType.Staff;
			map["fist"] = WeaponClassType.Fist;
		}
		if(map.ContainsKey(type)) {
			return map[type];
		} else {
			// Unknown text logs an error and falls back to OneHandedSlashing.
			Debug.LogError("Invalid weapon class type: " + type);
			return WeaponClassType.OneHandedSlashing;
		}
	}

	public static string ToString(WeaponClassType wct){
		// The key is the prefix plus the enum name, e.g. Enum.WeaponClassType.Bow.
		return Localization.Instance.GetText("Enum.WeaponClassType." + wct);
	}
}
