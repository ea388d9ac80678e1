/// <summary>
/// Value types passed to and returned from stock Pick and Put calls: pick args name a wood type and
/// whether only that type may be taken, strict by default, and put args name the target type.
/// </summary>
public struct WoodTypedItemPickArgs
{
    public bool isTypeStrict;
    public WoodType woodType;

    public WoodTypedItemPickArgs(WoodType w, bool strict = true)
    {
        isTypeStrict = strict;
        woodType = w;
    }
}

public struct WoodTypedItemPutArgs
{
    public WoodType woodType;

    public WoodTypedItemPutArgs(WoodType w)
    {
        woodType = w;
    }
}

public struct ItemPickResult
{
    public bool success;
    public int count;

    public ItemPickResult(bool s, int c)
    {
        success = s;
        count = c;
    }
}

public struct ItemPutResult
{
    public ItemPutResultInfo resultInfo;
    public int leftCapacity;

    public ItemPutResult(ItemPutResultInfo r, int c)
    {
        resultInfo = r;
        leftCapacity = c;
    }
}
