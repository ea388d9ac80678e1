/*
 * Drives a tree of industrial-process nodes: each ProcessNode pairs a UI node with the process of
 * the same type from GameData, linked once on the first open. Selecting a node recentres the view
 * on it and redraws every node's lock state, the selection outline, and either the unlock info
 * window or the go-to button. Unlocking spends the listed components and coins, marks the process
 * unlocked and saves. Going to a process asks Game to switch and hides the work content. Two flags
 * remember which animated panels are shown, so their show and hide tweens play only when that
 * changes, and three actions tell listeners about selection, unlock clicks and process switches.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class UIProcessTree : SerializedMonoBehaviour
{

    public RectTransform selectedNodeOutline;
    public Transform treeContentRoot;

    /// <summary>
    /// The selected node; each open resets it to the node of the process the game is running.
    /// </summary>
    public ProcessNode currentNode;
    /// <summary>
    /// Node the outline last popped for; Refresh compares it with currentNode to decide whether to
    /// animate the outline again.
    /// </summary>
    private ProcessNode previousNode;

    /// <summary>
    /// Filled in the inspector; Initialize links each entry's process by type, and an entry whose
    /// UI node type matches no process gets null from Find.
    /// </summary>
    public List<ProcessNode> nodes;
    private List<IndustrialProcess> processes;

    public RectTransform contentRect;

    public RectTransform goToProcessButton;

    [Header("ProcessInfo")]
    public RectTransform infoWindowRect;

    public TextMeshProUGUI processUnlockPrice;
    public TextMeshProUGUI requiredLevel;
    /// <summary>
    /// Slots matched by index with the current process's unlockComponents; slots beyond the
    /// component count are hidden, and the unlock effect reads slot i for component i.
    /// </summary>
    public CraftComponentDrawer[] componentDrawers;

    public Sprite coinSprite;
    public RectTransform coinSpawnAnchor;

    /// <summary>
    /// True while the info window is shown, so ShowCurrentProcessInfo plays its entrance only once
    /// and HideProcessInfo only hides an open window.
    /// </summary>
    private bool processInfoIsOpened;
    private bool goToPrcessButtonIsOpened;

    private bool isInitialized;

    public System.Action<ProcessNode> OnSwitchSelectedNode;
    public System.Action OnUnlockProcessButtonClick;
    public System.Action OnGoToProcess;
    /// <summary>
    /// Clearing the button flag makes Refresh replay the go-to button's entrance when the tree
    /// opens on an unlocked node.
    /// </summary>
    public void OnOpen()
    {
        goToPrcessButtonIsOpened = false;
        Initialize();
        Refresh();
    }

    public void OnClose()
    {
        goToPrcessButtonIsOpened = false;
    }
    public void Initialize()
    {
        // Linking runs only once; later calls only reselect the running process's node and
        // recentre on it.
        if (!isInitialized) {
            isInitialized = true;
            processes = GameData.instance.processes;

            for (int i = 0; i < nodes.Count; i++) {
                // Find calls the lambda at once, inside this iteration, so it reads nodes[i] for
                // the current i.
                nodes[i].process = processes.Find(x => x.processType == nodes[i].uiNode.processType);
                nodes[i].uiNode.Initialize(this, nodes[i]);
            }
        }

        currentNode = nodes.Find(x => x.process.processType == Game.instance.currentProcess.GetProcessType()); ;
        MoveViewToNode(currentNode.uiNode, true);
    }

    /// <summary>
    /// True only if every unlock component can be picked in its required count, coins reach the
    /// unlock price and the experience level reaches the required level; a null component list
    /// skips the stock check, and the loop stops at the first component that fails. CheckPick only
    /// tests the stock, it takes nothing.
    /// </summary>
    bool IsAbleToUnlockCurrentProcess() {
        bool value = true;

        if (currentNode.process.unlockComponents != null) {
            for (int i = 0; i < currentNode.process.unlockComponents.Count; i++) {
                value = currentNode.process.unlockComponents[i].cachedStock.CheckPick(currentNode.process.unlockComponents[i].count, currentNode.process.unlockComponents[i].itemPickArgs).success;
                if (!value) {
                    break;
                }
            }
        }
        
        return value && GameData.Coins >= currentNode.process.unlockPrice && SkillManager.GetExpLevel() >= currentNode.process.requiredLevel;
    }
    public void UnlockProcessButtonClick() {
        var curProcess = currentNode.process;
        // Both able_to_unlock and locked_level lead to the purchase attempt;
        // IsAbleToUnlockCurrentProcess then checks the level itself.
        if (currentNode.process.unlockState == ProcessUnlockState.able_to_unlock || currentNode.process.unlockState == ProcessUnlockState.locked_level)
        {
            if (IsAbleToUnlockCurrentProcess()) {

                if (curProcess.unlockComponents != null)
                {
                    for (int i = 0; i < curProcess.unlockComponents.Count; i++)
                    {
                        // Components are picked in list order, and each spawns a "-count" icon
                        // flying from slot i to the node, so componentDrawers must have at least
                        // as many slots as there are components.
                        curProcess.unlockComponents[i].cachedStock.Pick(curProcess.unlockComponents[i].count, curProcess.unlockComponents[i].itemPickArgs);
                        FXManager.instance.SpawnItemEffect(new FXManager.ItemSpawnEffectArgs("-" + curProcess.unlockComponents[i].count, curProcess.unlockComponents[i].iconSprite, componentDrawers[i].rootRect.position, currentNode.uiNode.nodeRootRect.position, new Vector2(0.5f, 1f), 1f, () => { }, 1f));
                    }
                }
                
                // For example, 500 coins and a price of 120 leave 380.
                GameData.Coins -= curProcess.unlockPrice;
                // Unlocked at once, so a second click cannot pay again and the save below holds it.
                curProcess.unlockState = ProcessUnlockState.unlocked;
                FXManager.instance.SpawnItemEffect(new FXManager.ItemSpawnEffectArgs("-" + curProcess.unlockPrice, coinSprite, coinSpawnAnchor.position, currentNode.uiNode.nodeRootRect.position, new Vector2(0.5f, 1f), 1f, () => {
                    // The tree is redrawn only when the coin effect completes, so until then the
                    // node keeps drawing its old state.
                    Refresh();
                    CoroutineManager.instance.RunAction(() => {
                    }, 0.5f);
                }, 1f));

                IndustrialProcess child = null;
                if (currentNode.uiNode.childNodes != null)
                {
                    for (int i = 0; i < currentNode.uiNode.childNodes.Count; i++)
                    {
                        child = processes.Find(x => x.processType == currentNode.uiNode.childNodes[i].processType);
                        if (child.unlockState == ProcessUnlockState.locked_level) {
                        }
                    }
                }
            }

            // Runs after the attempt whether or not the affordability check passed.
            GameData.instance.SaveAllData();
            Debug.Log("COINS " + GameData.Coins);
        }

        // Fires on every click, including clicks that unlocked nothing.
        if (OnUnlockProcessButtonClick != null) {
            OnUnlockProcessButtonClick();
        }
    }

    public void Refresh()
    {
        ProcessType currentSceneProcess = Game.instance.currentProcess.GetProcessType();

        for (int i = 0; i < nodes.Count; i++)
        {
            // The running process's node is skipped here and gets the selected look below,
            // whatever its unlock state.
            if (nodes[i].process.processType != currentSceneProcess) {
                nodes[i].uiNode.state = nodes[i].process.unlockState;
                nodes[i].uiNode.DrawState(nodes[i].process.unlockState);
            }
        }

        // Expects a node to exist for the running process; the call on Find's result needs a
        // match.
        nodes.Find(x => x.process.processType == currentSceneProcess).uiNode.DrawSelectedState();

        // The outline pops only when the selection changed since it last popped.
        if (previousNode != currentNode)
        {
            previousNode = currentNode;
            // The outline sits on the node, is 7.5% larger than it (a 200x100 node gives
            // 215x107.5), and grows from zero to scale 0.63 in 0.1 s.
            selectedNodeOutline.anchoredPosition = currentNode.uiNode.nodeRootRect.anchoredPosition;
            selectedNodeOutline.sizeDelta = currentNode.uiNode.nodeRootRect.sizeDelta * 1.075f;
            selectedNodeOutline.localScale = new Vector3(0f, 0f, 0f);
            selectedNodeOutline.DOScale(0.63f, 0.1f).SetEase(Ease.OutExpo);
        }

        // An unlocked selection shows the go-to button in place of the info window; any other
        // state shows its level, price and components.
        if (currentNode.process.unlockState == ProcessUnlockState.unlocked) {

            HideProcessInfo();
            Debug.Log("GoToProcess1" + goToPrcessButtonIsOpened);
            ShowGoToProcessButton(true);
            
        }
        else
        {
            ShowCurrentProcessInfo();
            ShowGoToProcessButton(false);
        }
    }

    void ShowCurrentProcessInfo() {

        // The first show puts the window at Y 0, then grows it to 0.63 while sliding it to Y 72;
        // when already open it gives a small punch, so moving between locked nodes updates the
        // texts in place. DOKill(true) completes running tweens first, so a half-done hide ends
        // before the entrance starts.
        if (!processInfoIsOpened) {
            processInfoIsOpened = true;
            infoWindowRect.DOKill(true);
            infoWindowRect.anchoredPosition = new Vector2(infoWindowRect.anchoredPosition.x, 0f);
            infoWindowRect.DOScale(0.63f, 0.3f).SetEase(Ease.OutBack);
            infoWindowRect.DOAnchorPosY(72, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            infoWindowRect.DOPunchScale(new Vector3(0.025f, 0.05f, 0.025f), 0.2f, 10, 1f).SetEase(Ease.OutBack);
        }

        requiredLevel.text = "LVL " + currentNode.process.requiredLevel;
        processUnlockPrice.text = currentNode.process.unlockPrice.ToString();

        if (currentNode.process.unlockComponents != null)
        {
            for (int i = 0; i < componentDrawers.Length; i++)
            {
                if (i < currentNode.process.unlockComponents.Count)
                {
                    componentDrawers[i].root.SetActive(true);
                    componentDrawers[i].icon.sprite = currentNode.process.unlockComponents[i].iconSprite;
                    // Reads "in stock/required", for example "3/5" when 3 of 5 are held.
                    componentDrawers[i].countText.text = currentNode.process.unlockComponents[i].cachedStock.GetAmount(currentNode.process.unlockComponents[i].itemAmountArgs) + "/" + currentNode.process.unlockComponents[i].count;
                }
                else
                {
                    componentDrawers[i].root.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < componentDrawers.Length; i++)
            {
                componentDrawers[i].root.SetActive(false);
            }
        }
    }

    void ShowGoToProcessButton(bool show) {
        // Completing running tweens first puts the button at its last target before a new tween
        // starts.
        goToProcessButton.DOKill(true);
        Debug.Log("123123");
        if (show)
        {
            if (!goToPrcessButtonIsOpened)
            {
                goToPrcessButtonIsOpened = true;
                goToProcessButton.anchoredPosition = new Vector2(0f, 0f);
                goToProcessButton.localScale = new Vector3(0f, 0f, 0f);
                // Slides from the origin to its fixed spot while scaling from 0 to 0.63 in 0.3 s.
                goToProcessButton.DOAnchorPos(new Vector2(-92.60001f, 70.7f), 0.3f).SetEase(Ease.OutBack);
                goToProcessButton.DOScale(new Vector3(0.63f, 0.63f, 0.63f), 0.3f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            if (goToPrcessButtonIsOpened) {
                goToPrcessButtonIsOpened = false;
                goToProcessButton.DOAnchorPos(new Vector2(0f, 0f), 0.3f).SetEase(Ease.OutBack);
                // The scale-out takes 0.15 s, half the time of the slide back.
                goToProcessButton.DOScale(new Vector3(0f, 0f, 0f), 0.15f).SetEase(Ease.OutBack);
            }
        }
    }
    void HideProcessInfo()
    {
        if (processInfoIsOpened) {
            processInfoIsOpened = false;
            infoWindowRect.DOKill(true);
            infoWindowRect.DOScale(0f, 0.1f).SetEase(Ease.InExpo);
            infoWindowRect.DOAnchorPosY(0f, 0.1f).SetEase(Ease.InExpo);
        }
    }
    /// <summary>
    /// Shifts the content by the offset from the node to treeContentRoot's world position, so the
    /// node lands where treeContentRoot is; for example, a node at (300,50) and a root at (100,0)
    /// move the content by (-200,-50). Instant applies the shift at once, otherwise over 0.3 s.
    /// </summary>
    void MoveViewToNode(ProcessTreeNode uiNode, bool instant = false) {

        Vector3 contentStartPos = contentRect.position;
        Vector3 selectedPos = uiNode.nodeRootRect.position;
        
        Vector3 contentCenterPos = treeContentRoot.position;

        if (instant)
        {
            contentRect.position += contentCenterPos - selectedPos;
        }
        else
        {
            contentRect.DOMove(contentStartPos + (contentCenterPos - selectedPos), 0.3f).SetEase(Ease.OutSine);
        }
    }
    /// <summary>
    /// Only an unlocked selection can be entered; the Find below runs after the GoToProcess call
    /// and reads Game's current process at that point.
    /// </summary>
    public void GoToProcessButtonClick()
    {
        if (currentNode.process.unlockState == ProcessUnlockState.unlocked) {

            Game.instance.GoToProcess(currentNode.process.processType);
            nodes
                .Find(x => x.process.processType == Game.instance.currentProcess.GetProcessType())
                .uiNode.DrawState(ProcessUnlockState.unlocked);
            currentNode.uiNode.DrawSelectedState();

            GameCanvas.instance.content.ShowWorkContentGroup(false);
            ShowGoToProcessButton(false);
            if (OnGoToProcess != null) {
                OnGoToProcess();
            }
        }
    }

    /// <summary>
    /// previousNode takes the old selection, so Refresh pops the outline only when a different node
    /// is clicked; clicking the selected node again leaves the outline as it is.
    /// </summary>
    public void TreeNodeClick(ProcessTreeNode buttonNode)
    {
        previousNode = currentNode;
        ProcessNode prNode = nodes.Find(x => x.process.processType == buttonNode.processType);
        currentNode = prNode;

        if (prNode.process.unlockState == ProcessUnlockState.unlocked)
        {
            MoveViewToNode(currentNode.uiNode);
            Refresh();
        }
        else
        {
            MoveViewToNode(currentNode.uiNode);
            Refresh();
            // Fires only for nodes that are not unlocked.
            if (OnSwitchSelectedNode != null) {
                OnSwitchSelectedNode(currentNode);
            }
        }
    }
}


/// <summary>
/// Pairs a tree UI node with its process; only uiNode is serialized, and Initialize fills in the
/// process at runtime.
/// </summary>
[System.Serializable]
public class ProcessNode
{
    public ProcessTreeNode uiNode;

    [System.NonSerialized]
    public IndustrialProcess process;
}
