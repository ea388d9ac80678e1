/*
 * Shows branch and log counts as labels, for example "Logs 3/10" for 3 of 10 logs, and forwards
 * the collect button to BranchProcessController to ship all logs. The static instance is set only
 * when Initialize runs.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class BranchProcessCanvas : MonoBehaviour
{
    public static BranchProcessCanvas instance;

    public TextMeshProUGUI branchesCountText;
    public TextMeshProUGUI logsCountText;

    public void Initialize()
    {
        instance = this;
    }

    public void SetBranchesCount(int branchesCount)
    {
        branchesCountText.text = "Branches " + branchesCount;
    }

    public void SetLogsCount(int currentLogsCount, int logsCapacity)
    {
        logsCountText.text = "Logs " + currentLogsCount + "/" + logsCapacity;
    }

    public void CollectLogsButtonClick()
    {
        BranchProcessController.instance.ShipAllLogs();
    }

    public void CollectLogsNotification()
    {
    }
}
