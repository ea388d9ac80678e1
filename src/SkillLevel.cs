using System.Collections.Generic;

/// <summary>
/// One entry of SkillManager.skillLevels. Exp runs from startExpValue to endExpValue; reaching
/// endExpValue raises the skill-rise notice, which moves to targetLevel and grants riseAttributes.
/// </summary>
[System.Serializable]
public class SkillLevel
{
    public int level;
    public int targetLevel;
    public int startExpValue;
    public int endExpValue;
    public List<SkillRiseAttribute> riseAttributes;
}

/// <summary>
/// Kinds of skill-rise rewards. The values start at 1 because NSkillRiseDialog picks its drawer
/// prefab at index type - 1.
/// </summary>
public enum SkillRiseAttributeType
{
    NONE = 0,
    COINS = 1,
    GEMS = 2,
    CRAFT = 3,
    PROCESS = 4
}

/// <summary>
/// One reward of a skill level. attributeValue holds the payload matching type: a
/// CoinsSkillRiseAttribute, GemsSkillRiseAttribute, CraftSkillRiseAttribute or
/// ProcessSkillRiseAttribute; the drawers cast it and throw on a mismatch.
/// </summary>
[System.Serializable]
public class SkillRiseAttribute
{
    public SkillRiseAttributeType type;
    public object attributeValue;
}
