/*
 * Controls the process buttons and the process tree panel on the game canvas. Start and suspend
 * requests go to Game.instance, and the UI changes only when the returned result is success.
 * Starting hides the tabs, the switch and start buttons, and fades out the group that is disabled
 * during a process; suspending brings them back. Listeners learn about process start and about the
 * tree opening or closing through the public actions.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CanvasContentController : MonoBehaviour
{
    public Transform contentRoot;

    public UIAnimButton startProcessButton;
    public UIAnimButton suspendProcessButton;
    public UIAnimButton switchProcessButton;
    public CanvasGroup inProcessDiableGroup;

    public CanvasGroup processTreeGroup;
    public UIProcessTree processTree;

    public Action OnProcessStart;
    public Action OnProcessSuspend;
    public Action<bool> OnProcessTreeOpen;

    /// <summary>
    /// Opening hides the start and switch buttons and fades the tree in. Closing shows the switch
    /// button, and the start button only if the current process is not running, then deactivates
    /// the tree once its 0.3 s fade ends.
    /// </summary>
    public void ShowWorkContentGroup(bool show)
    {
        if (show)
        {
            startProcessButton.ShowButton(false, false);
            switchProcessButton.ShowButton(false, false);
            // Alpha is reset before activation so the fade always starts from transparent.
            processTreeGroup.alpha = 0;
            processTreeGroup.gameObject.SetActive(true);
            processTreeGroup.DOFade(1, 0.3f);
            processTree.OnOpen();
            OnProcessTreeOpen?.Invoke(true);
        }
        else
        {
            if (Game.instance.currentProcess.GetProcessState() != ProcessState.running)
            {
                startProcessButton.ShowButton(true, false);
            }

            switchProcessButton.ShowButton(true, false);
            processTreeGroup.DOFade(0, 0.3f).OnComplete(() => processTreeGroup.gameObject.SetActive(false));
            processTree.OnClose();
            OnProcessTreeOpen?.Invoke(false);
        }
    }

    public void ShowSwitchProcessButton(bool show)
    {
        switchProcessButton.ShowButton(show, false);
    }

    /// <summary>
    /// Only success and no_resources are handled, and any other result leaves the UI unchanged. The
    /// start button hides 0.15 s after the fade-out begins.
    /// </summary>
    public void StartProcess()
    {
        ProcessStartResult result = Game.instance.TryStartProcess();
        if (result.result == ProcessStartResultType.success)
        {
            GameCanvas.instance.navigation.ShowTabs(false);
            switchProcessButton.ShowButton(false, false);
            inProcessDiableGroup.DOFade(0, 0.3f).OnComplete(() => inProcessDiableGroup.gameObject.SetActive(false));
            CoroutineManager.instance.RunAction(() => startProcessButton.ShowButton(false, false), 0.15f);

            OnProcessStart?.Invoke();
        }
        else if(result.result == ProcessStartResultType.no_resources)
        {
            ProcessTab.instance.resourcesDrawer.OnStartProcessNoResources();
        }
    }

    /// <summary>
    /// On success the suspend button hides after 0.2 s and the process tab refreshes after 0.5 s.
    /// OnProcessSuspend is not raised here; OnProcessSuspended raises it.
    /// </summary>
    public void SuspendProcess()
    {
        ProcessSuspendResult result = Game.instance.TrySuspendProcess();
        Debug.Log(result.result);
        if (result.result == ProcessSuspendResultType.success)
        {
            GameCanvas.instance.navigation.ShowTabs(true);
            inProcessDiableGroup.gameObject.SetActive(true);
            inProcessDiableGroup.DOFade(1, 0.3f);
            startProcessButton.ShowButton(true, false);
            switchProcessButton.ShowButton(true, false);
            CoroutineManager.instance.RunAction(() =>
            {
                suspendProcessButton.ShowButton(false, false);
            }, 0.2f);

            CoroutineManager.instance.RunAction(() => GameCanvas.instance.tabsController.processTab.Refresh(), 0.5f);
        }
    }

    /// <summary>
    /// Resets the two buttons and notifies listeners, without touching the tabs or the disabled
    /// group.
    /// </summary>
    public void OnProcessSuspended()
    {
        startProcessButton.ShowButton(true, false);
        suspendProcessButton.ShowButton(false, false);

        OnProcessSuspend?.Invoke();
    }
}
