/*
 * Slides a popup in, counts its text from a start value to an end value, then slides it out after
 * a pause. Show raises OnStartShow and sets IsShowing. The slide-in's completion starts the count
 * tween, whose completion schedules the slide-out. Only the end of the slide-out clears IsShowing
 * and raises OnEndShow.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class AchievementPopup : MonoBehaviour
{
    public RectTransform popupRoot;
    public TextMeshProUGUI headerText;
    public TextMeshProUGUI progressBarText;
    public Transform progressBarTextT;
    public UIProgressBar progressBar;

    public Vector2 startAnchorPos;
    public Vector2 endAnchorPos;

    public Vector3 startScale;
    public Vector3 endScale;

    private bool isShowing = false;

    public bool IsShowing => isShowing;

    public Action OnEndShow;
    public Action OnStartShow;

    public void Show(AchievementPopupArgs args)
    {
        if (OnStartShow != null) OnStartShow();
        isShowing = true;

        headerText.text = args.header;
        // Both ints are cast to float so the bar starts at the true fraction, for example 3 of 10
        // gives 0.3.
        progressBar.SetValueInstant((float)args.startValue / (float)args.maxValue);

        // Killing the earlier slide tweens, without their callbacks, keeps them from blending with
        // the new ones and from ending the new popup early.
        DOTween.Kill(popupRoot);
        DOTween.Kill(progressBarTextT.transform, true);

        string textAdditionalString = "/" + args.maxValue;
        int newValue = args.startValue;
        int lastValue = args.startValue;
        float lastX = 0f;

        progressBarText.text = newValue + textAdditionalString;

        popupRoot.DOScale(endScale, 0.3f).SetEase(Ease.OutBack);
        popupRoot.DOAnchorPos(endAnchorPos, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // Mathf.Lerp clamps its factor, so the last steps past 1 still give endValue.
            DOTween.To(
                () => 0f,
                x =>
                {
                    progressBar.SetValue(1f);
                    newValue = Mathf.RoundToInt(Mathf.Lerp(args.startValue, args.endValue, x));
                    // Text moves only when the rounded value changes and x has gained over 0.3
                    // since the last change. From 0 to 10 this shows roughly 3, 6, 9, and the
                    // completion sets the exact 10.
                    if (lastValue != newValue && x > lastX + 0.3f)
                    {
                        progressBarText.text = newValue + textAdditionalString;
                        // Finishing the running punch first keeps punches from stacking on the
                        // scale.
                        progressBarTextT.DOComplete();
                        progressBarTextT.DOPunchScale(progressBarTextT.localScale * 0.075f, 0.3f, 10);
                        lastValue = newValue;
                        lastX = x;
                    }
                },
                1.01f,
                0.3f
            ).SetEase(Ease.Linear).SetDelay(0.3f).OnComplete(() =>
            {
                progressBarText.text = args.endValue + textAdditionalString;
                // The popup stays shown about 3.2 s after counting ends. Only the position tween
                // reports the end.
                popupRoot.DOScale(startScale, 0.4f).SetDelay(3.3f).SetEase(Ease.InExpo);
                popupRoot.DOAnchorPos(startAnchorPos, 0.3f).SetDelay(3.2f).SetEase(Ease.InExpo).OnComplete(() =>
                {
                    isShowing = false;
                    if (OnEndShow != null) OnEndShow();
                });
            });
        });
    }
}
