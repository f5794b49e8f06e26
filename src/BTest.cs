/*
 * One combat test setup, holding both teams, a background and notes, with a back reference to its
 * group that BTestGroup.Link sets.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

[Serializable]
public class BTest
{
    [XmlIgnore, JsonIgnore]
    [NonSerialized]
    public BTestGroup group;
    public string testName;
    public string notes;
    public List<TeamMemberDef> playerTeam;
    public List<TeamMemberDef> enemyTeam;
    public BackgroundType backgroundType;

    public string GetFullName ()
    {
        // Needs group set by Link first; e.g. group "Bosses" with test "Dragon" gives
        // "Bosses:Dragon".
        return group.testName + ":" + testName;
    }
}
