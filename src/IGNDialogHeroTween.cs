/*
 * Animates a dialog window and a character image in and out with DOTween, and makes the character
 * play an idle clip every so often. Awake calls SetDialogInitialState to park both hidden.
 * OpenDialogTween scales and slides them in, with the character following after a short delay, and
 * CloseDialogTween shrinks both and slides them away. woodmanStartAnchorPos keeps the character's
 * Awake position so each open can return it there. Update and OpenDialogTween share
 * lastMuscleAnimationTime to time the idle clips.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class IGNDialogHeroTween : IGNDialogBaseTween
{
    public RectTransform windowRect;
    public RectTransform woodmanRect;
    public RectTransform woodmanAnchor;
    public Animator woodmanAnimator;

    /// <summary>
    /// Time base for the idle clip; Update plays a clip once 15 s have passed since this value.
    /// </summary>
    private float lastMuscleAnimationTime;
    private Vector2 woodmanStartAnchorPos;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            OpenDialogTween();
        }
        
        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            CloseDialogTween();
        }

        // Fires once Time.time reaches the base plus 15 s, then sets the base to now shifted by up
        // to 3 s either way, so clips come 12 to 18 s apart. For example, firing at 100 with an
        // offset of +2 sets the base to 102, and the next clip plays at 117. The check ignores
        // dialogActive, so it also runs while the dialog is closed.
        if (Time.time >= lastMuscleAnimationTime + 15)
        {
            lastMuscleAnimationTime = Time.time + UnityEngine.Random.Range(-3f, 3f);
            woodmanAnimator.CrossFade(FUtils.GetRandomFromList<string>(new string[] { "muscles", "winking" }), 0.1f);
        }
    }

    public override void Awake()
    {
        // Read before anything moves the character: closing slides it down, and open needs this
        // value to bring it back.
        woodmanStartAnchorPos = woodmanRect.anchoredPosition;
        SetDialogInitialState();
    }
    
    public override void CloseDialogTween()
    {
        dialogActive = false;
        
        var canvasSize = FUtils.ActualCanvasSize();
        woodmanRect.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack);
        // Closing moves both rects down to the position SetDialogInitialState gives the window; the
        // next open moves them back up.
        woodmanRect.DOAnchorPos(new Vector2(0, -(canvasSize.y * 0.5f)), 0.3f).SetEase(Ease.InBack);

        windowRect.DOAnchorPos(new Vector2(0, -(canvasSize.y * 0.5f)), 0.3f).SetEase(Ease.InBack);
        windowRect.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack);
    }

    public override void OpenDialogTween()
    {
        // Backdates the timer by 10 s so the first clip plays about 5 s after opening rather than
        // 15.
        lastMuscleAnimationTime = Time.time - 10f;
        
        dialogActive = true;
        var canvasSize = FUtils.ActualCanvasSize();
        windowRect.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.OutSine);
        windowRect.DOAnchorPos(new Vector2(0, -0.17226562f * canvasSize.y), 0.3f).SetEase(Ease.OutSine);

        // The character starts 0.15 s after the window and returns to where it stood at Awake. Its
        // rotation is snapped to -90 on every open, so it always swings up to -10.
        CoroutineManager.instance.RunAction(() =>
        {
            woodmanRect.rotation = Quaternion.Euler(0, 0, -90);
            woodmanRect.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutSine);
            woodmanRect.DOAnchorPos(woodmanStartAnchorPos, 0.2f).SetEase(Ease.OutSine);
            woodmanRect.DORotate(new Vector3(0, 0, -10f), 0.45f, RotateMode.Fast).SetEase(Ease.OutSine);
        }, 0.15f);

        InGameNotificationManager.instance.inGameNotificationList.FadeBackground(true, 0.4f);
    }

    /// <summary>
    /// The requested size is not used.
    /// </summary>
    public override void OpenDialogTween(Vector2 targetSize)
    {
        OpenDialogTween();
    }

    public override void SetDialogInitialState()
    {
        dialogActive = false;
        var canvasSize = FUtils.ActualCanvasSize();
        windowRect.anchoredPosition = new Vector2(0, -(canvasSize.y * 0.5f));
        windowRect.localScale = new Vector3(0, 0, 0);
        woodmanRect.localScale = new Vector3(0, 0, 0);
    }

    public override void HolderTweenKiller()
    {
        base.HolderTweenKiller();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
