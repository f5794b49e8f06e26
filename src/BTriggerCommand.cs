/*
 * Declares a trigger command that holds a skill model reference.
 */
using UnityEngine;
using MonsterLove.Collections;

using Newtonsoft.Json;

public class BTriggerCommand
{
    public BSkillModel skill;

    public BTriggerCommand()
    {
    }

    public void Trigger()
    {
    }
}
