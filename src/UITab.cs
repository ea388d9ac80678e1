/*
 * Base for a content tab that slides its root rect horizontally and, when needsCameraViewport is
 * set, shifts the current process camera's viewport with it. Show activates the tab, starts its
 * slide over switchSpeed seconds and then calls Hide on the previous tab with the opposite
 * direction; Hide slides out and deactivates when done. Both tweens target the tab, so the
 * controller can complete them by killing on the tab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITab : MonoBehaviour, IUITab
{
    public int tabID;
    
    public bool needsCameraViewport;
    
    public RectTransform rootRect;
    public Vector2 tabsHiddenOffsetMin;
    public Vector2 tabsShownOffsetMin;
    public Vector2 tabsHiddenOffsetMax;
    public Vector2 tabsShownOffsetMax;

    /// <summary>
    /// Duration in seconds of both the show and hide slides.
    /// </summary>
    protected float switchSpeed = 0.5f;

    public GameObject activationObject;

    public Tween tween;
    
    private Camera cachedCamera;

    public int GetID()
    {
        return tabID;
    }

    public virtual void Hide(int direction)
    {
        cachedCamera = Game.instance.currentProcess.GetMiscellaneous().camera;
        
        // Moves from the tabsHidden offsets to the tabsShown offsets, with x multiplied by
        // direction so -1 mirrors the slide; the viewport x goes from 0 to direction, one full
        // width off.
        tween = DOTween.To(() => 0f, (x) =>
        {
            rootRect.offsetMin = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMin.x, tabsHiddenOffsetMin.y), new Vector2(direction * tabsShownOffsetMin.x, tabsShownOffsetMin.y), x);
            rootRect.offsetMax = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMax.x, tabsHiddenOffsetMax.y), new Vector2(direction * tabsShownOffsetMax.x, tabsShownOffsetMax.y), x);
            if (needsCameraViewport)
            {
                cachedCamera.rect = new Rect(direction*x, 0, 1, 1);
            }
        }, 1, switchSpeed).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() =>
        {
            activationObject.SetActive(false);
        });
    }

    public virtual void Show(int direction, IUITab prevTab)
    {
        Debug.Log("****");
        Debug.Log(Game.instance==null);
        Debug.Log(Game.instance.currentProcess==null);
        cachedCamera = Game.instance.currentProcess.GetMiscellaneous().camera;

        
        if (needsCameraViewport)
        {
            cachedCamera.enabled = true;
        }
        
        activationObject.SetActive(true);
        Debug.Log("ACTIVATWE " + gameObject.name);
        // x runs from 1 to 0, so the rect moves from the tabsShown offsets to the tabsHidden
        // offsets, the reverse of Hide, and the viewport returns from direction to 0.
        DOTween.To(() => 1f, (x) =>
        {
            
            rootRect.offsetMin = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMin.x, tabsHiddenOffsetMin.y), new Vector2(direction * tabsShownOffsetMin.x, tabsShownOffsetMin.y), x);
            rootRect.offsetMax = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMax.x, tabsHiddenOffsetMax.y), new Vector2(direction * tabsShownOffsetMax.x, tabsShownOffsetMax.y), x);
            if (needsCameraViewport)
            {
                cachedCamera.rect = new Rect(Mathf.Lerp(direction, 0, 1-x), 0, 1, 1);
            }
        }, 0, switchSpeed).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() =>
        {
            // The camera stays enabled only for tabs that need the viewport.
            cachedCamera.enabled = needsCameraViewport;
        });

        // Called after this tab's tween starts; prevTab must not be null.
        prevTab.Hide(-direction);
    }
}
