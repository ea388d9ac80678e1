/*
 * Draws one node of the process unlock tree. Initialize binds the node to its tree and ProcessNode
 * and sets the level label, and clicks are handed back to the tree. DrawState maps an unlock state
 * to colors, lock icon and label visibility. Each draw first completes running color tweens
 * through TweenKiller, then fades button, icon background and icons over 0.3 s and incoming path
 * lines over 2 s. It also rederives the animated button's hover and press colors from the new base
 * color.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ProcessTreeNode : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize and used by HandleClick to report this node.
    /// </summary>
    private UIProcessTree tree;
    public ProcessNode processNode;
    public ProcessType processType;
    public RectTransform nodeRootRect;
    public List<ProcessTreeNode> childNodes;
    public ProcessTreeNode parentNode;
    public ProcessUnlockState state;

    [Header("StatesDraw")]
    public Image buttonImage;
    public Image iconBackgroundImage;
    public Image[] iconImage;
    public RectTransform lockIconRect;
    public TextMeshProUGUI requiredLevelText;
    public UIAnimButton button;

    public Color buttonNormalColor;
    public Color buttonLockedColor;
    public Color buttonSelectedColor;
    public Color itemBackgroundNormalColor;
    public Color itemBackgroundLockedColor;
    public Color itemNormalColor;
    public Color itemLockedColor;

    [Header("Paths")]
    public Image[] incomingPaths;
    public Color lockedPathColor;
    public Color unlockedPathColor;

    public void Initialize(UIProcessTree tree, ProcessNode node)
    {
        this.tree = tree;
        processNode = node;
        requiredLevelText.text = "LVL " + node.process.requiredLevel;
    }

    public void HandleClick()
    {
        tree.TreeNodeClick(this);
    }

    /// <summary>
    /// A state not listed here leaves the node drawn as it was.
    /// </summary>
    public void DrawState(ProcessUnlockState s)
    {
        if (s == ProcessUnlockState.locked)
        {
            DrawLocked();
        }
        else if (s == ProcessUnlockState.locked_level)
        {
            DrawLockedLevel();
        }
        else if (s == ProcessUnlockState.able_to_unlock)
        {
            DrawAbleToUnlock();
        }
        else if (s == ProcessUnlockState.unlocked)
        {
            DrawUnlocked();
        }
    }

    /// <summary>
    /// Matches the unlocked look but with the selected button color.
    /// </summary>
    public void DrawSelectedState()
    {
        TweenKiller();

        buttonImage.DOColor(buttonSelectedColor, 0.3f);
        iconBackgroundImage.DOColor(itemBackgroundNormalColor, 0.3f);

        for (int i = 0; i < iconImage.Length; i++)
        {
            iconImage[i].DOColor(itemNormalColor, 0.3f);
        }

        for (int i = 0; i < incomingPaths.Length; i++)
        {
            incomingPaths[i].DOColor(unlockedPathColor, 2);
        }

        lockIconRect.gameObject.SetActive(false);
        requiredLevelText.gameObject.SetActive(false);

        SetUIAnimButtonColor(buttonSelectedColor);
    }

    private void DrawLocked()
    {
        TweenKiller();

        buttonImage.DOColor(buttonLockedColor, 0.3f);
        iconBackgroundImage.DOColor(itemBackgroundLockedColor, 0.3f);

        for (int i = 0; i < iconImage.Length; i++)
        {
            iconImage[i].DOColor(itemLockedColor, 0.3f);
        }

        for (int i = 0; i < incomingPaths.Length; i++)
        {
            incomingPaths[i].DOColor(lockedPathColor, 2);
        }

        lockIconRect.gameObject.SetActive(true);
        requiredLevelText.gameObject.SetActive(false);

        SetUIAnimButtonColor(buttonLockedColor);
    }

    /// <summary>
    /// Differs from DrawLocked only in also showing the required-level label.
    /// </summary>
    private void DrawLockedLevel()
    {
        TweenKiller();

        buttonImage.DOColor(buttonLockedColor, 0.3f);
        iconBackgroundImage.DOColor(itemBackgroundLockedColor, 0.3f);

        for (int i = 0; i < iconImage.Length; i++)
        {
            iconImage[i].DOColor(itemLockedColor, 0.3f);
        }

        for (int i = 0; i < incomingPaths.Length; i++)
        {
            incomingPaths[i].DOColor(lockedPathColor, 2);
        }

        lockIconRect.gameObject.SetActive(true);
        requiredLevelText.gameObject.SetActive(true);


        SetUIAnimButtonColor(buttonLockedColor);
    }

    /// <summary>
    /// Drawn exactly like the locked look, with the lock icon shown and the level label hidden.
    /// </summary>
    private void DrawAbleToUnlock()
    {

        TweenKiller();

        buttonImage.DOColor(buttonLockedColor, 0.3f);
        iconBackgroundImage.DOColor(itemBackgroundLockedColor, 0.3f);

        for (int i = 0; i < iconImage.Length; i++)
        {
            iconImage[i].DOColor(itemLockedColor, 0.3f);
        }

        for (int i = 0; i < incomingPaths.Length; i++)
        {
            incomingPaths[i].DOColor(lockedPathColor, 2);
        }

        lockIconRect.gameObject.SetActive(true);
        requiredLevelText.gameObject.SetActive(false);

        SetUIAnimButtonColor(buttonLockedColor);
    }

    private void DrawUnlocked()
    {

        TweenKiller();

        buttonImage.DOColor(buttonNormalColor, 0.3f);
        iconBackgroundImage.DOColor(itemBackgroundNormalColor, 0.3f);

        for (int i = 0; i < iconImage.Length; i++)
        {
            iconImage[i].DOColor(itemNormalColor, 0.3f);
        }

        for (int i = 0; i < incomingPaths.Length; i++)
        {
            incomingPaths[i].DOColor(unlockedPathColor, 2);
        }

        lockIconRect.gameObject.SetActive(false);
        requiredLevelText.gameObject.SetActive(false);

        SetUIAnimButtonColor(buttonNormalColor);
    }

    /// <summary>
    /// Hovered and pressed share one shade 0.075 lower in HSV value, clamped at zero: value 0.8
    /// gives 0.725, value 0.05 gives 0.
    /// </summary>
    private void SetUIAnimButtonColor(Color color)
    {
        button.normalColor = color;
        var oldNormalColor = button.normalColor;
        float h, s, v;
        Color.RGBToHSV(oldNormalColor, out h, out s, out v);
        button.hoveredColor = Color.HSVToRGB(h, s, Mathf.Clamp01(v - 0.075f));
        button.pressedColor = button.hoveredColor;
    }

    /// <summary>
    /// Killing with completion jumps running tweens to their end colors, so the next draw fades
    /// from a settled color instead of fighting a tween still in progress.
    /// </summary>
    private void TweenKiller()
    {
        DOTween.Kill(buttonImage, true);
        DOTween.Kill(iconBackgroundImage, true);

        for (int i = 0; i < iconImage.Length; i++)
        {
            DOTween.Kill(iconImage[i], true);
        }

        for (int i = 0; i < incomingPaths.Length; i++)
        {
            DOTween.Kill(incomingPaths[i], true);
        }

        DOTween.Kill(lockIconRect, true);
    }
}
