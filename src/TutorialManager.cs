/*
 * Runs the tutorial as a chain of stage prefabs and owns the single highlight mask that stages
 * point at targets. Initialize reads the last passed stage ID from encrypted prefs, keeps the
 * stages after it, and spawns the first remaining one 0.5 s later. A finished stage calls
 * OnCompletedStage, which saves its ID, drops it from the remaining list, and spawns the next
 * stage or closes the tutorial. Stages call CreateMaskAt and HideMask, which tween the mask size,
 * position, background alpha and one of four text holders.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using sunny.mask;
using sunny.Utilities;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    public RectTransform maskRect;
    public RectTransform maskBackgroundRect;
    public Image maskBackgroundImage;
    public TextMeshProUGUI[] maskTextHolders;
    public sunny.mask.UIAdvancedMask mask;
    public List<TutorialMaskArgs> masks;

    [Header("TutorialStages")]
    public List<TutorialStageBase> stages;
    public List<TutorialStageBase> leftStages;
    public List<TutorialStageBase> instantiatedStages;

    public TutorialStageBase currentStage;

    public enum TutorialStage
    {
        none,
        first_enter,
        show_logs_income,
        start_cut_branched_log,
        stop_cut_branched_log,
        sell_item,
        unlock_process_on_level_up
    }
    //This class would keep track of player's  advancement in tutorial. And make the player sequentially complete tutorial stages.

    public int lastPassedStageID;

    Color maskStartColor;
    TutorialMaskArgs currentMaskArgs;
    TextMeshProUGUI lastUsedText;

    bool maskIsShown;
    bool isTracking;
    Transform maskTrackTarget;

    public enum MaskTextAlignment
    {
        RIGHT,
        TOP,
        LEFT,
        BOTTOM
    }

    [Serializable]
    public struct TutorialMaskArgs {
        public Vector3 targetPosition;
        public Vector2 maskSizeDelta;
        public string maskTextContent;
        public MaskTextAlignment textAlignment;
        public Transform trackTarget;
        public bool isTracking;

         public TutorialMaskArgs(Vector3 pos, Vector2 size, string text, MaskTextAlignment alignment, bool _isTracking = false, Transform _trackTarget = null)
        {
            this.targetPosition = pos;
            this.maskSizeDelta = size;
            this.maskTextContent = text;
            this.textAlignment = alignment;
            this.trackTarget = _trackTarget;
            this.isTracking = _isTracking;
        }
    }

    public Transform stageRoot;

    public void Initialize()
    {
        // Stages reach the manager through this static, so Initialize must run before any stage
        // does.
        TutorialManager.instance = this;
        maskStartColor = maskBackgroundImage.color;

        // The default of -1 means no stage has been passed, so every stage is kept.
        this.lastPassedStageID = EncryptedPlayerPrefs.GetInt("tutorialStageID", -1);

        //If tutorial was completed
        if (this.lastPassedStageID >= this.stages.Count-1) {
            CloseTutorial();
            return;
        }

        leftStages = new List<TutorialStageBase>();

        for (int i = 0; i < this.stages.Count; i++)
        {
            if(i > this.lastPassedStageID)
            {
                leftStages.Add(stages[i]);
            }
        }

        CoroutineManager.instance.RunAction(() => {
            ActivateLeftTutorialStage();
        }, 0.5f);
    }

    void Update()
    {
    }

    void ActivateLeftTutorialStage()
    {
        // The first remaining entry is always the next stage, because completed ones are removed
        // from leftStages.
        this.currentStage = Instantiate(leftStages[0], this.stageRoot);
        instantiatedStages.Add(this.currentStage);
        this.currentStage.Initialize();
    }

    void CloseTutorial()
    {
        Destroy(this);
    }

    public void OnCompletedStage(TutorialStageBase stage)
    {
        // Ignores stages this manager did not spawn. A second Exit from the same stage also does
        // nothing, because the first call removes it.
        if (instantiatedStages.Contains(stage))
        {
            EncryptedPlayerPrefs.SetInt("tutorialStageID", stage.ID, true);
            EncryptedPlayerPrefs.Save();

            // leftStages holds prefabs, while stage is a spawned clone, so the entry is matched by
            // ID rather than by reference.
            leftStages.Remove(leftStages.Find(x => x.ID == stage.ID));
            instantiatedStages.Remove(stage);

            if(leftStages.Count > 0) {
                ActivateLeftTutorialStage();
            }
            else {
                CloseTutorial();
            }            
        }
    }

    public void CreateMaskAt(TutorialMaskArgs args)
    {
        currentMaskArgs = args;
        // Indexes the holders by the enum value: RIGHT 0, TOP 1, LEFT 2, BOTTOM 3. The array needs
        // those four entries in that order; LEFT, for example, uses holder 2.
        var maskText = maskTextHolders[(int)args.textAlignment];

        // Fades out the previous holder when the alignment changes.
        if (lastUsedText != null && maskText != lastUsedText) {
            lastUsedText.DOFade(0, 0.3f);
        }

        if (!maskIsShown)
        {
            // A hide still fading out would deactivate the mask when it completes.
            DOTween.Kill(maskBackgroundImage);
            maskRect.gameObject.SetActive(true);
            // Starts the background at alpha 0 and fades it to the alpha it had when Initialize
            // ran.
            maskBackgroundImage.color = new Vector4(maskBackgroundImage.color.r, maskBackgroundImage.color.g, maskBackgroundImage.color.b, 0);
            maskBackgroundImage.DOFade(maskStartColor.a, 0.3f);
            maskText.text = args.maskTextContent;
            maskText.DOFade(1, 0.6f);
        }
        else {
            // When the mask is already up, the text fades out before it is swapped, so the change
            // is never seen at full opacity.
            maskText.DOFade(0, 0.2f).OnComplete(()=> {
                maskText.text = args.maskTextContent;
                maskText.DOFade(1, 0.5f);
            });
        }

        maskRect.DOSizeDelta(args.maskSizeDelta, 0.4f).SetEase(Ease.OutBack);
        // The background is pinned to the screen centre (0.5, 0.5) on every frame of the move and
        // again when it ends.
        maskRect.DOMove(args.targetPosition, 0.3f).SetEase(Ease.OutBack).OnComplete(()=> {
            maskBackgroundRect.position = FXManager.ScreenPercentToWorld(new Vector2(0.5f, 0.5f));
        }).OnUpdate(()=> {
            maskBackgroundRect.position = FXManager.ScreenPercentToWorld(new Vector2(0.5f, 0.5f));
        });

        maskIsShown = true;
        lastUsedText = maskText;
    }

    public void HideMask()
    {
        maskIsShown = false;
        // The mask is deactivated only after the 0.3 s fade. A CreateMaskAt call in that window
        // kills this fade.
        maskBackgroundImage.DOFade(0, 0.3f).OnComplete(()=> {
            maskRect.gameObject.SetActive(false);
        });

        // Fades every holder, because any of them may be showing text.
        for(int i = 0; i < maskTextHolders.Length;i++) {
            maskTextHolders[i].DOFade(0, 0.2f);
        }
    }
}
