/// <summary>
/// Inspector group of a storage list row. No code reads it yet.
/// </summary>
[System.Serializable]
public class StorageListItemMiscellaneous
{
}
