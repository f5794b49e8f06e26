/*
 * Keeps a combat model and lists of commands: history, replay position, main commands, and active
 * per-turn and duration commands. Skills are turned into apply-skill models by handing them to a
 * builder.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

public class BCommandManager
{
    public BCombatModel combat;

    public List<BBaseCommand> commandHistory = new List<BBaseCommand>();
    public bool isReplay;
    public int replayHistoryIndex;

    public List<BBaseCommand> mainCommands = new List<BBaseCommand>();
    public List<BBaseCommand> activePerTurnCommands = new List<BBaseCommand>();
    public List<BBaseCommand> activeDurationCommands = new List<BBaseCommand>();

    public BCommandManager()
    {
    }

    public void Update(float timeDelta)
    {
    }

    public void UseSkill(BSkillModel skill)
    {

    }

    public void ProcessNextTurn()
    {
    }

    /// <summary>
    /// Creates a new builder for every call, so no builder state carries over from one skill to the
    /// next. The result is whatever the builder produces for this skill.
    /// </summary>
    public BApplySkillModel BuildFromSkillModel(BSkillModel skill)
    {
        BApplySkillModelBuilder builder = new BApplySkillModelBuilder();
        BApplySkillModel applySkillModel = builder.BuildFromSkillModel(skill);
        return applySkillModel;
    }
}
