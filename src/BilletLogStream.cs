/*
 * Spawns billet logs for AxeProcess. RequestBilletLog instantiates the prefab for the requested
 * wood type at the spawn anchor, keeps at most three spawned logs by destroying the oldest, and
 * hands the new log to the request's callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BilletLogStream : MonoBehaviour {

    public Transform billetSpawnAnchor;

    public BilletLogGenerationData[] generationData;

    public List<BilletLog> spawnedBilletLogs;

    public void RequestBilletLog(BilletLogRequest request)
    {
        BilletLogGenerationData data = FUtils.Get(ref generationData, x => x.woodType == request.billetLogSettings.woodType);
        BilletLog go = Instantiate(data.prefab, billetSpawnAnchor.position, billetSpawnAnchor.rotation);
        spawnedBilletLogs.Add(go);
        // The fourth spawn destroys the first, so no more than three remain.
        if(spawnedBilletLogs.Count > 3)
        {
            Destroy(spawnedBilletLogs[0].gameObject);
            spawnedBilletLogs.RemoveAt(0);
        }
        if (request.onBilletLogReceived != null)
        {
            request.onBilletLogReceived(go);
        }
    }
}

/// <summary>
/// onBilletLogReceived runs synchronously inside RequestBilletLog.
/// </summary>
public class BilletLogRequest
{
    public BilletLogSettings billetLogSettings;
    public System.Action<BilletLog> onBilletLogReceived;
}

[System.Serializable]
public class BilletLogSettings
{
    public float cutThreshold = 10f;
    public WoodType woodType;
    public bool isTutorialMode = false;
}

[System.Serializable]
public class BilletLogGenerationData
{
    public WoodType woodType;
    public BilletLog prefab;
}
