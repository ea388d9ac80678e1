/// <summary>
/// The five species are the values 3..7 (GameData.WoodTypesStartIndex and WoodTypesCount); the
/// wood-typed stocks save each species under its number. NONE, ALL and RANDOM lie below them, and
/// NONE is the default.
/// </summary>
public enum WoodType
{
    NONE = 0,
    ALL = 1,
    RANDOM = 2,
    OAK = 3,
    BIRCH = 4,
    PINE = 5,
    MAPLE = 6,
    HEVEA = 7
}
