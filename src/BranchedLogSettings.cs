using UnityEngine;

/// <summary>
/// A struct, so copies made from defaultSettings can be changed without touching it, and a value
/// equal to its default means no settings were supplied.
/// </summary>
[System.Serializable]
public struct BranchedLogSettings
{
    public WoodType woodType;
    public int branchesCount;
    public Transform spawnAnchor;
}
