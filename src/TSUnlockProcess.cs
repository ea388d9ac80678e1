/*
 * Tutorial stage that walks the player through stopping a process and unlocking one in the process
 * tree. Each handler unsubscribes itself and subscribes the next, so the steps can only happen in
 * this order, and each happens once: the skill-rise dialog closes, the process is suspended, the
 * tree opens, a node is selected, the unlock button is clicked, then the player goes to the
 * process. Most steps move the shared tutorial mask after a short delay so the UI can settle. The
 * last step cancels the pending go-to mask, hides the mask and exits.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TSUnlockProcess : TutorialStageBase
{
    Coroutine goToProcessMaskAction;

    public override void Initialize()
    {
        base.Initialize();

        SkillManager.OnCloseSkillRiseDialog += OnCloseSkillRiseDialog;
    }

    void OnCloseSkillRiseDialog() {
        // Undoes the disabling done when the start-process stage saw a process start.
        GameCanvas.instance.content.suspendProcessButton.isInteractable = true;
        // The suspend mask appears 1 s after the dialog closes.
        CoroutineManager.instance.RunAction(()=> {
            TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
            GameCanvas.instance.content.suspendProcessButton.rootRect.position,
            new Vector2(150, 150),
            "Stop process",
            TutorialManager.MaskTextAlignment.LEFT));
        }, 1f);

        SkillManager.OnCloseSkillRiseDialog -= OnCloseSkillRiseDialog;
        GameCanvas.instance.content.OnProcessSuspend += OnProcessSuspend;
    }

    void OnProcessSuspend() {

        TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
            GameCanvas.instance.content.switchProcessButton.rootRect.position,
            new Vector2(150, 150),
            "Click ",
            TutorialManager.MaskTextAlignment.LEFT));

        GameCanvas.instance.content.OnProcessTreeOpen += OnProcessTreeOpen;
        GameCanvas.instance.content.OnProcessSuspend -= OnProcessSuspend;
    }

    /// <summary>
    /// The show flag is not read, so the first tree-open event after the suspend moves the tutorial
    /// on.
    /// </summary>
    void OnProcessTreeOpen(bool show) {

        GameCanvas.instance.content.OnProcessTreeOpen -= OnProcessTreeOpen;
        GameCanvas.instance.content.processTree.OnSwitchSelectedNode += OnProcessTreeNodeSelected;

        CoroutineManager.instance.RunAction(()=> {
            
            TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
            GameCanvas.instance.content.processTree.nodes.Find(x => x.process.processType == ProcessType.CUT_LOG).uiNode.nodeRootRect.position,
            new Vector2(200, 200),
            "Select process",
            TutorialManager.MaskTextAlignment.LEFT));
        }, 0.5f);
    }

    void OnProcessTreeNodeSelected(ProcessNode node) {
        GameCanvas.instance.content.processTree.OnSwitchSelectedNode -= OnProcessTreeNodeSelected;
        GameCanvas.instance.content.processTree.OnUnlockProcessButtonClick += OnUnlockProcessButtonClick;

        // The unlock-price mask follows the node selection by 0.3 s.
        CoroutineManager.instance.RunAction(()=> {
            TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
                GameCanvas.instance.content.processTree.processUnlockPrice.rectTransform.position,
                new Vector2(250, 250),
                "Unlock",
                TutorialManager.MaskTextAlignment.TOP));
        }, 0.3f);
        
    }

    void OnUnlockProcessButtonClick() {

        GameCanvas.instance.content.processTree.OnUnlockProcessButtonClick -= OnUnlockProcessButtonClick;
        GameCanvas.instance.content.processTree.OnGoToProcess += OnGoToProcess;

        goToProcessMaskAction = CoroutineManager.instance.RunAction(()=> {
            // Shown 1.6 s after the unlock click, unless the player has gone to the process by then.
            TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
                GameCanvas.instance.content.processTree.goToProcessButton.position,
                new Vector2(250, 250),
                "Go to process",
                TutorialManager.MaskTextAlignment.LEFT));
        }, 1.6f);
        
    }

    void OnGoToProcess() {
        GameCanvas.instance.content.processTree.OnGoToProcess -= OnGoToProcess;
        // Without this stop, a click within the 1.6 s window would leave the delayed action to
        // reopen the mask after HideMask below.
        CoroutineManager.instance.Stop(goToProcessMaskAction);

        TutorialManager.instance.HideMask();

        Exit();
    }

    protected override void Enter()
    {
        base.Enter();
    }

    protected override void Exit()
    {
        // No handlers are removed here, because each step has already unsubscribed its own.
        base.Exit();
        Destroy(gameObject);
    }
}
