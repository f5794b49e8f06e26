public enum SkillTrigger
{
    None = 0, // when skill never triggers automatically (only via instruction)
    OnDamaged, // this skill triggers when the owner is damaged 
    OnAttack, // this skill triggers when owner attacks
    OnKilled, // this skill triggers when owner is killed
    OnKilledTarget, // this skill triggers when the owner kills a target
    OnHpLessThan, // this skill triggers when the owner's health is less than a certain value
};
