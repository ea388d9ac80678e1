using DG.Tweening;
using UnityEngine;

/// <summary>
/// Parent of the items the manager creates, with the background that fades in behind an open
/// dialog. The background is hidden once its fade out ends.
/// </summary>
public class UIInGameNotificationList : MonoBehaviour
{
    public CanvasGroup background;

    public void FadeBackground(bool show, float duration)
    {
        DOTween.Kill(background);

        if (show)
            background.gameObject.SetActive(true);

        background.DOFade(show ? 1f : 0f, duration).OnComplete(() =>
        {
            if (!show)
                background.gameObject.SetActive(false);
        });
    }
}
