/*
 * Creates two mirror-image copies of a unit on its team. They are built from a TeamMemberDef
 * holding the owner's unit code, level, position and a cloned weapon, with an emptied skill list
 * and a fixed max HP. BuildTeamMemberDef records the owner and HP, Init stores the definition, and
 * Apply spawns both images. Apply depends on teamMember having been set. Undo removes the images
 * through the stored owner rather than through the target passed in.
 */
using UnityEngine;

public class BMirrorImageCommand : BBaseCommand
{
    public BUnitModel skillOwner = null;
    public TeamMemberDef teamMember = null;
    public int maxHP;

    public BMirrorImageCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        // The clone refers to the same TeamMemberDef object; only the owner is mapped into the
        // cloned combat.
        return new BMirrorImageCommand
        {
            teamMember = teamMember,
            maxHP = maxHP,
            skillOwner = cloneCombat.GetConvertUnit(skillOwner),
        };
    }

    public TeamMemberDef BuildTeamMemberDef(BUnitModel skillOwner, int maxHP)
    {
        this.skillOwner = skillOwner;
        this.maxHP = maxHP;
        TeamMemberDef rs = new TeamMemberDef();
        rs.unitCode = skillOwner.unitCode;
        rs.level = skillOwner.level;
        rs.row = skillOwner.row;
        rs.column = skillOwner.col;
        rs.weapon = skillOwner.teamMember.weapon.Clone();
        return rs;
    }

    public void Init(TeamMemberDef teamMember)
    {
        this.teamMember = teamMember;
        // Clearing the list leaves the spawned images with no skills of their own.
        this.teamMember.skills = new System.Collections.Generic.List<SkillLevelDef>();
    }

    void SpawnUnit(BUnitModel target)
    {
        BUnitModel mirrorImage = new BUnitModel();
        // Both spawns call this on the same shared definition, switching its asset to the
        // mirror-image unit.
        teamMember.OverrideUnitAsset(UnitCode.SorceressMirrorImage);
        mirrorImage.Init(teamMember, target.team);
        // Max HP and current HP are both set from the stored value, so each image starts at full
        // health.
        mirrorImage.stats.maxHP = maxHP;
        mirrorImage.hp = maxHP;
        mirrorImage.summoned = true;
        mirrorImage.mirrorImageOwner = target;
        target.mirrorImages.Add(mirrorImage);
        // The index is the list count after adding, so with an empty list the two images get 1 and
        // 2.
        mirrorImage.mirrorImageIndex = target.mirrorImages.Count;
        target.CombatModel.SpawnUnit(mirrorImage);
    }

    public override void Apply(BUnitModel target)
    {
        SpawnUnit(target);
        SpawnUnit(target);

        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "############ Mirror Image " + teamMember.unitCode, true);
    }

    public  override void Undo(BUnitModel target)
    {
        skillOwner.KillMirrorImages();
    }
}
