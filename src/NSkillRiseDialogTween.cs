/*
 * Shows and hides a dialog window and a character image with DOTween, and keeps the character
 * playing the happiness clip. Awake calls SetDialogInitialState to park both hidden.
 * OpenDialogTween scales the window in; 0.15 s later it scales the character in and swings it from
 * -90 to -3.753 degrees. CloseDialogTween shrinks both and slides them half a canvas height down.
 * On open, the character's scale and rotation are set, but its anchored position is not.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class NSkillRiseDialogTween : IGNDialogBaseTween
{
    public RectTransform windowRect;
    public RectTransform woodmanRect;
    public Animator woodmanAnimator;
    
    private float lastMuscleAnimationTime;
    
    private void Update()
    {
        // Replays the clip every 12 to 18 s: after each play, the base is reset to now plus a
        // random offset of up to 3 s either way.
        if (Time.time >= lastMuscleAnimationTime + 15)
        {
            lastMuscleAnimationTime = Time.time + UnityEngine.Random.Range(-3f, 3f);
            woodmanAnimator.CrossFade(FUtils.GetRandomFromList<string>(new string[] { "happiness", "happiness" }), 0.1f);
        }
    }
    
    public override void Awake()
    {
        SetDialogInitialState();
    }
    
    public override void CloseDialogTween()
    {
        dialogActive = false;
        
        var canvasSize = FUtils.ActualCanvasSize();
        woodmanRect.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack);
        woodmanRect.DOAnchorPos(new Vector2(0, -(canvasSize.y * 0.5f)), 0.3f).SetEase(Ease.InBack);

        windowRect.DOAnchorPos(new Vector2(0, -(canvasSize.y * 0.5f)), 0.3f).SetEase(Ease.InBack);
        windowRect.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack);
    }

    public override void OpenDialogTween()
    {
        // Backdates the timer by 10 s so the next clip comes about 5 s after opening.
        lastMuscleAnimationTime = Time.time - 10f;
        
        dialogActive = true;
        var canvasSize = FUtils.ActualCanvasSize();
        windowRect.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.OutSine);
        windowRect.DOAnchorPos(new Vector2(0, -0.14375f * canvasSize.y), 0.3f).SetEase(Ease.OutSine);

        CoroutineManager.instance.RunAction(() =>
        {
            woodmanRect.rotation = Quaternion.Euler(0, 0, -90);
            woodmanRect.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutSine);
            woodmanRect.DORotate(new Vector3(0, 0, -3.753f), 0.45f, RotateMode.Fast).SetEase(Ease.OutSine);
        }, 0.15f);
        

        InGameNotificationManager.instance.inGameNotificationList.FadeBackground(true, 0.4f);
        
        // Starts the clip right away instead of waiting for the timer.
        woodmanAnimator.Play("happiness");
    }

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
