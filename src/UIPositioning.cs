/*
 * Moves from onto to over one second with an OutCubic ease, bending the path toward the canvas's
 * top-centre and scaling from by up to 1.5× as weighted by FUtils.OneUpDownFunc.
 */
using DG.Tweening;
using UnityEngine;

public class UIPositioning : MonoBehaviour
{
    public RectTransform from, to;
    public Canvas canvas;

    public void StartAnimation()
    {
        Vector3 middle = canvas.transform.position + Vector3.up * canvas.GetComponent<RectTransform>().sizeDelta.y * canvas.transform.localScale.y * 0.5f;
        Vector3 targetPosition = to.position;
        Vector3 startPsoition = from.position;
        Vector3 startLocalScale = from.localScale;
        DG.Tweening.DOTween.To(() => 0f, x => {
            // to.position is read on every step, so the path follows a moving target.
            targetPosition = Vector3.Lerp(middle, to.position, x);
            from.position = Vector3.Lerp(startPsoition, targetPosition, x);
            from.localScale = Vector3.Lerp(startLocalScale, startLocalScale * 1.5f, FUtils.OneUpDownFunc(x));
        }, 1f, 1f).SetEase(DG.Tweening.Ease.OutCubic);
    }
}
