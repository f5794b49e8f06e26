/*
 * One named group of tests; Link stores the owning BTestCombat and points each test's group back
 * at this group.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

[Serializable]
public class BTestGroup
{
    public string testName;
    public List<BTest> tests;
    /// <summary>
    /// Left out of XML, JSON and Unity serialization so the back reference does not loop; Link sets
    /// it again.
    /// </summary>
    [XmlIgnore, JsonIgnore]
    [NonSerialized]
    public BTestCombat testCombat;

    public void Link (BTestCombat testCombat)
    {
        this.testCombat = testCombat;
        foreach (var t in tests)
        {
            t.group = this;
        }
    }
}
