/*
 * Turns trimmed text into a LootRollType through a static dictionary. The dictionary is built on
 * the first call and reused on every later call. Keys must match exactly and are case-sensitive;
 * "ArtisanPoints" is written without a space.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootRollTypeParser
{
    private static Dictionary<string, LootRollType> _map = null;

    public static LootRollType Parse(string data)
    {
        data = data.Trim();
        if (_map == null)
        {
            _map = new Dictionary<string, LootRollType>();
            _map["Skill Scroll"] = LootRollType.SkillScroll;
            _map["Equipment Recipe"] = LootRollType.EquipmentRecipe;
            _map["Equipment"] = LootRollType.Equipment;
            _map["Component"] = LootRollType.Component;
            _map["Monster"] = LootRollType.Monster;
            _map["Defenses"] = LootRollType.Defenses;
            _map["Event Loot"] = LootRollType.EventLoot;
            _map["Soul Stone"] = LootRollType.SoulStone;
            _map["Skill Points"] = LootRollType.SkillPoints;
            _map["ArtisanPoints"] = LootRollType.ArtisanPoints;
        }

        // An unknown label logs an error and returns SkillScroll, so the caller always gets a
        // value.
        if (_map.ContainsKey(data))
        {
            return _map[data];
        }

        Debug.LogError("Not found " + data);
        return LootRollType.SkillScroll;
    }

}
