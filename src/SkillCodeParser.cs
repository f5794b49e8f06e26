/*
 * Converts skill-code text to SkillCode values without regard to case. It uses a lookup table
 * built on first use from the enum names, plus one alternate spelling.
 */
using System.Collections.Generic;

public class SkillCodeParser
{
    static Dictionary<string, SkillCode> _map;
    public static Dictionary<string, SkillCode> Map
    {
        get 
        {
            if (_map == null)
            {
                _map = new Dictionary<string,SkillCode>();
                System.Array values = System.Enum.GetValues(typeof(SkillCode));
                foreach (SkillCode s in values)
                {
                    _map[s.ToString().ToLower()] = s;
                }

                _map["ranger_rangermarshal"] = SkillCode.Ranger_RangerMarshall;
            }
            return _map; 
        }
    }
        

    /// <summary>
    /// Input is lowercased and trimmed first; unknown text is logged and then thrown as a
    /// UnityException.
    /// </summary>
    public static SkillCode Parse(string data)
    {
        data = data.ToLower().Trim();
        if (Map.ContainsKey(data))
        {
            return Map[data];
        }

        UnityEngine.Debug.LogError("Parse skill code error " + data);
        throw new UnityEngine.UnityException("Parse skill code error " + data);
    }    
}
