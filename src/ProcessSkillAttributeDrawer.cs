/*
 * Shows a process unlocked by a skill rise: Draw picks the scene node that matches the attribute's
 * process type, activates it and draws it in the unlocked state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProcessSkillAttributeDrawer : SkillAttributeDrawer {
    public TMPro.TextMeshProUGUI coinsText;
    public RectTransform coinsSpawnRect;

    public ProcessTreeNode cutLogProcess;
    public ProcessTreeNode cutShortLogProcess;
    public ProcessTreeNode debarkingProcess;
    public ProcessTreeNode furnaceCoalProcess;

    /// <summary>
    /// Holds the value from the last Draw call; each Draw overwrites it.
    /// </summary>
    ProcessSkillRiseAttribute attribute;

    public override void Draw (object _attribute) {
        attribute = (ProcessSkillRiseAttribute)_attribute;

        // Only these four process types map to a node; any other type shows none.
        ProcessTreeNode node = null;

        if(attribute.processType == ProcessType.CUT_LOG) {
            node = cutLogProcess;
        } else if(attribute.processType == ProcessType.CUT_SHORT_LOG) {
            node = cutShortLogProcess;
        } else if(attribute.processType == ProcessType.DEBARKING) {
            node = debarkingProcess;
        } else if(attribute.processType == ProcessType.FURNACE_COAL) {
            node = furnaceCoalProcess;
        }

        if(node == null) {
            return;
        }

        node.gameObject.SetActive(true);
        // Only the matched node is switched on and redrawn here; the other three nodes keep
        // whatever state they already had.
        node.DrawState(ProcessUnlockState.unlocked);
    }

    public override void OnClose () {
    }
}
