using DG.Tweening;
using UnityEngine;

/// <summary>
/// Open and close motion of a notification dialog, on the dialog's object. This base only shows and
/// hides that object; IGNDialogHeroTween and NSkillRiseDialogTween animate their rects instead and
/// leave the object active.
/// </summary>
public class IGNDialogBaseTween : MonoBehaviour
{
    protected bool dialogActive;

    public virtual void Awake()
    {
        // An open that activates the object runs Awake inside SetActive, after dialogActive is set,
        // so the dialog is not hidden again.
        if (!dialogActive)
            SetDialogInitialState();
    }

    public virtual void CloseDialogTween()
    {
        dialogActive = false;
        gameObject.SetActive(false);
    }

    public virtual void OpenDialogTween()
    {
        dialogActive = true;
        gameObject.SetActive(true);

        InGameNotificationManager.instance.inGameNotificationList.FadeBackground(true, 0.4f);
    }

    /// <summary>
    /// targetSize is ignored.
    /// </summary>
    public virtual void OpenDialogTween(Vector2 targetSize)
    {
        OpenDialogTween();
    }

    public virtual void SetDialogInitialState()
    {
        dialogActive = false;
        gameObject.SetActive(false);
    }

    public virtual void HolderTweenKiller()
    {
        DOTween.Kill(transform);
    }

    protected virtual void OnDestroy()
    {
        HolderTweenKiller();
    }
}
