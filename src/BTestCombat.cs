/*
 * Root of the combat test data: groups of tests, linked back to their parents after loading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

[Serializable]
public class BTestCombat
{
    public List<BTestGroup> testGroups;

    public void Link ()
    {
        foreach (var tg in testGroups)
        {
            tg.Link(this);
        }
    }
}
