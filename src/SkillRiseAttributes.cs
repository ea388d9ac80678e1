/// <summary>
/// Coins granted on a level rise.
/// </summary>
[System.Serializable]
public class CoinsSkillRiseAttribute
{
    public int count;
}

/// <summary>
/// Gems granted on a level rise.
/// </summary>
[System.Serializable]
public class GemsSkillRiseAttribute
{
    public int count;
}

/// <summary>
/// Craft item shown as unlocked on a level rise; its icon comes from GameData.itemTypeSprites.
/// </summary>
[System.Serializable]
public class CraftSkillRiseAttribute
{
    public ItemType itemType;
}

/// <summary>
/// Process node shown as unlocked on a level rise.
/// </summary>
[System.Serializable]
public class ProcessSkillRiseAttribute
{
    public ProcessType processType;
}
