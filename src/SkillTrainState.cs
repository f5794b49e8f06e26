public enum SkillTrainState
{
    MaxLevel, //use skill book to unlock next level .. only way to get level 4 skills
    HasAncient, //can level up with skill scroll
    HasNormal, //can level up from playground or by using skill scroll with ancient version
    NotLearnt,
    UseSP, //can train with soul skill use for free
    UseGems,
}
