/*
 * Tutorial stage that highlights the Start button and waits for a process to start. When it
 * starts, the stage hides the mask, disables the suspend button, pops a notification and shakes a
 * slicing hand until a branch is collected. Each handler unsubscribes itself once it has run. Exit
 * unsubscribes the start and branch handlers again, reports completion to TutorialManager and
 * destroys this stage object.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TSStartProcess : TutorialStageBase
{
    public RectTransform sliceHand;
    public RectTransform collectLogsNotification;
    Tween sliceHandTween;

    public override void Initialize()
    {
        base.Initialize();

        GameCanvas.instance.content.OnProcessStart += OnProcessStart;

        TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
            GameCanvas.instance.content.startProcessButton.rootRect.position,
            new Vector2(300, 300),
            "Press \"Start\"",
            TutorialManager.MaskTextAlignment.TOP));
    }

    void OnProcessStart() {
        TutorialManager.instance.HideMask();

        // The hand appears 2 s after the start. The null check skips this if the hand object has
        // been destroyed by then, for example when the stage exits first.
        CoroutineManager.instance.RunAction(()=> {
            if(sliceHand != null) {
                sliceHand.gameObject.SetActive(true);
            }
        }, 2f);

        // The shake starts at once, even though the hand stays hidden for 2 s. It loops forever
        // (SetLoops(-1)), so OnBranchCollect must kill it through sliceHandTween.
        sliceHandTween = this.sliceHand.DOShakeAnchorPos(3f, 300, 10, 90, false, true).SetLoops(-1);
        this.collectLogsNotification.DOScale(0.3f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
        // Stops the player from suspending the process during this stage. TSUnlockProcess makes
        // the button interactable again.
        GameCanvas.instance.content.suspendProcessButton.isInteractable = false;
        GameCanvas.instance.content.OnProcessStart -= OnProcessStart;

        BranchProcessController.instance.OnBranchCollect += OnBranchCollect;
    }

    void OnBranchCollect() {
        sliceHandTween.Kill();
        sliceHand.gameObject.SetActive(false);

        BranchProcessController.instance.OnBranchCollect -= OnBranchCollect;
        

        Exit();
    }

    void OnAnyStockChanged(StockChangedEvent e) {
        if(e.itemType ==  ItemType.LOG && e.newCount >= 5) {
            TutorialManager.instance.CreateMaskAt(new TutorialManager.TutorialMaskArgs(
            GameCanvas.instance.content.suspendProcessButton.rootRect.position,
            new Vector2(150, 150),
            "Stop process",
            TutorialManager.MaskTextAlignment.LEFT));

            this.collectLogsNotification.DOScale(0, 0.2f).SetEase(Ease.OutBack);
            GameCanvas.instance.content.suspendProcessButton.isInteractable = true;
            GameData.instance.OnAnyStockChanged -= OnAnyStockChanged;

            GameCanvas.instance.content.OnProcessSuspend += OnProcessSuspend;
        }
    }

    void OnProcessSuspend() {
        TutorialManager.instance.HideMask();
        GameCanvas.instance.content.OnProcessSuspend -= OnProcessSuspend;


        Exit();
    }

    protected override void Enter()
    {
        base.Enter();
    }

    protected override void Exit()
    {
        GameCanvas.instance.content.OnProcessStart -= OnProcessStart;
        BranchProcessController.instance.OnBranchCollect -= OnBranchCollect;

        base.Exit();
        // base.Exit runs first, so the manager records this stage and may spawn the next one
        // before this object is destroyed.
        Destroy(gameObject);
    }
}
