/*
 * Spawns saw logs of a requested wood type at a fixed anchor, queues them and hands each one to
 * the requester's callback. A lifetime count of summoned logs is kept in encrypted player prefs,
 * and the first three logs ever spawned start in tutorial mode. Initialize must run before any
 * request, since it creates the queue and loads the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SawLogStream : MonoBehaviour {

    public SawLogGenerationData[] generationData;

    public Queue<SawLog> spawnedLogs;

    public Transform spawnAnchor;

    bool isTutorialMode = false;

    public int totalSummonedLogsCount;

    public void Initialize()
    {
        spawnedLogs = new Queue<SawLog>();
        totalSummonedLogsCount = EncryptedPlayerPrefs.GetInt("totalSummonedSawLogs", 0);
    }

    public void RequestLog(SawLogRequest request)
    {
        // Chooses the generation entry whose wood type matches the request.
        SawLogGenerationData data = FUtils.Get(ref generationData, t => t.woodType == request.sawLogSettings.woodType);

        // The count is raised and saved before spawning, so the first log ever sees 1 and gets
        // tutorial mode.
        totalSummonedLogsCount++;
        EncryptedPlayerPrefs.SetInt("totalSummonedSawLogs", totalSummonedLogsCount);
        EncryptedPlayerPrefs.Save();

        SawLog sawLog = Instantiate(data.prefab, spawnAnchor.position, spawnAnchor.rotation);
        spawnedLogs.Enqueue(sawLog);

        sawLog.Initialize(totalSummonedLogsCount <= 3);
        // The callback runs after the log is initialized and may be null.
        request.onSawLogReceived?.Invoke(sawLog);
    }
}

public class SawLogRequest
{
    public SawLogSettings sawLogSettings;
    public Action<SawLog> onSawLogReceived;
}

[Serializable]
public class SawLogSettings
{
    public WoodType woodType;
}

[Serializable]
public class SawLogGenerationData
{
    public WoodType woodType;
    public SawLog prefab;
}
