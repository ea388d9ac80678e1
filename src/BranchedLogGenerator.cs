/*
 * Builds a log with randomly placed branches. GenerateNewLog fills in random settings when given
 * the default value. GenerateBranchedLog then looks up the prefab data for the wood type, places
 * the log under a new root at the spawn anchor, and scatters branches over a grid of surface
 * slots, using each slot at most once.
 */
using UnityEngine;

public class BranchedLogGenerator : MonoBehaviour
{
    public static int minBranchesCount = 7;
    public static int maxBranchesCount = 10;

    public LogGenerationData[] logGenerationData;
    public Transform generatedLogsAnchor;

    public BranchedLog lastGeneratedLog;

    [Header("Testings")]
    public BranchedLogSettings initialLogGenerationSettings;

    public void Initialize()
    {

    }

    public BranchedLog GenerateNewLog(BranchedLogSettings settings)
    {
        if(settings.Equals(default(BranchedLogSettings)))
        {
            // Random.Range with ints excludes the maximum, so a log gets 7 to 9 branches, and the
            // wood type is drawn from values 3 to 7. Both are written into
            // initialLogGenerationSettings.
            initialLogGenerationSettings.branchesCount = Random.Range(minBranchesCount, maxBranchesCount);
            initialLogGenerationSettings.woodType = (WoodType)Random.Range(3, 8);
            lastGeneratedLog = GenerateBranchedLog(initialLogGenerationSettings);
        }
        else
        {
            lastGeneratedLog = GenerateBranchedLog(settings);
        }
        return lastGeneratedLog;
    }

    public BranchedLog GenerateBranchedLog(BranchedLogSettings settings)
    {
        // These wood types are built with the OAK data.
        if (settings.woodType == WoodType.PINE || settings.woodType == WoodType.MAPLE || settings.woodType == WoodType.HEVEA)
        {
            settings.woodType = WoodType.OAK;
        }
        // GetData returns null when no entry matches the wood type.
        LogGenerationData dataToGenerate = GetData(settings);
        BranchedLog lastGeneratedLog = Instantiate(dataToGenerate.mainLogPrefab);
        GameObject rootViaAnchor = new GameObject("GeneratedLogRoot");
        rootViaAnchor.transform.SetParent(settings.spawnAnchor);
        rootViaAnchor.transform.position = settings.spawnAnchor.position;
        rootViaAnchor.transform.rotation = settings.spawnAnchor.rotation;
        lastGeneratedLog.transform.SetParent(rootViaAnchor.transform);
        lastGeneratedLog.rootT = rootViaAnchor.transform;
        lastGeneratedLog.transform.localPosition = new Vector3(0f, 0f, 0f);
        lastGeneratedLog.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);


        // Slot grid: with the defaults, 5 / 0.25 = 20 rings along the log and 360 / 30 = 12 slots
        // around each ring, 240 slots in all.
        int lengthSegments = (int)(dataToGenerate.logLength / dataToGenerate.lengthSegment);
        int radialSegments = (int)(360f / dataToGenerate.radialSegment);
        System.Collections.Generic.List<Vector2> branchesCatalog = new System.Collections.Generic.List<Vector2>(lengthSegments * radialSegments);

        // The first and last three rings are left out, so with the defaults i runs from 36 to 203,
        // giving 168 slots. Each slot stores its distance along the log and its angle: i = 36 is
        // ring 3, giving 3 / 20 × 5 = 0.75 units at 0 degrees.
        for (int i = radialSegments * 3; i < (lengthSegments * radialSegments) - radialSegments * 3; i++)
        {
            branchesCatalog.Add(new Vector2(((float)(i / radialSegments) / lengthSegments) * dataToGenerate.logLength, ((float)(i % radialSegments) / radialSegments) * 360f));

        }
        lastGeneratedLog.branches = new Branch[settings.branchesCount];

        for (int i = 0; i < settings.branchesCount; i++)
        {
            // Removing the chosen slot keeps two branches from sharing it, so branchesCount must
            // not exceed the catalog size.
            int randomBranchPos = Random.Range(0, branchesCatalog.Count);
            float randomBranchLongitude = branchesCatalog[randomBranchPos].x;
            float randomBranchAngle = branchesCatalog[randomBranchPos].y;

            branchesCatalog.RemoveAt(randomBranchPos);

            // Places the branch on the log surface, logRadius from the axis, at the slot's
            // distance along the log's forward axis and at the slot's angle around it.
            Branch branch = Instantiate(dataToGenerate.branchePrefabs[Random.Range(0, dataToGenerate.branchePrefabs.Length)],
                lastGeneratedLog.transform.position + lastGeneratedLog.transform.forward * randomBranchLongitude + lastGeneratedLog.transform.rotation * Quaternion.Euler(0f, 0f, randomBranchAngle) * (
                Vector3.right * dataToGenerate.logRadius),
                Quaternion.FromToRotation(lastGeneratedLog.transform.rotation * Quaternion.Euler(0f, 0f, -randomBranchAngle + 180f) * Vector3.right, lastGeneratedLog.transform.right));

            // Branches are parented to rootT, not to the log object itself.
            branch.transform.SetParent(lastGeneratedLog.rootT);
            branch.Initialize(lastGeneratedLog);
            lastGeneratedLog.branches[i] = branch;
        }
        Vector3 rgLsc = lastGeneratedLog.rootT.localScale;

        return (lastGeneratedLog);
    }

    LogGenerationData GetData(BranchedLogSettings settings)
    {
        for (int i = 0; i < logGenerationData.Length; i++)
        {
            if (settings.woodType == logGenerationData[i].woodType)
            {
                return logGenerationData[i];
            }
        }
        return null;
    }
}


[System.Serializable]
public class LogGenerationData
{
    public WoodType woodType;

    public BranchedLog mainLogPrefab;
    public Branch[] branchePrefabs;

    public float logRadius = 1f;
    public float logLength = 5f;
    /// <summary>
    /// Spacing in units along the log; radialSegment is the spacing in degrees between slots around
    /// it.
    /// </summary>
    public float lengthSegment = 0.25f;
    public float radialSegment = 30f;
}
