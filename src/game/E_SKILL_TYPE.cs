namespace game
{
    /// <summary>
    /// Level bonus skills. The values index CSkillController.activeSkillSprites and SkillActiveTime.
    /// </summary>
    public enum E_SKILL_TYPE
    {
        E_SKILL_FAST_SPEED = 0,
        E_SKILL_FREEZE = 1,
        E_SKILL_RANDOM_RES = 2,
        E_SKILL_PLUS_RES = 3,
        E_SKILL_MORE_RES = 4,
        E_SKILL_PLUS_WORKER = 5
    }
}
