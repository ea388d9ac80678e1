/*
 * Shows the skill rise notification. When the dialog is about to open, Refresh applies the pending
 * skill rise through SkillManager, shows the target level, and instantiates one drawer prefab per
 * rise attribute, passing each its value. Close lets every drawer run OnClose, closes the dialog
 * and then tells SkillManager. NSkillRise carries the SkillLevel and is removed on exit.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NSkillRiseDialog : InGameNotificationDialog<NSkillRise>
{
    public RectTransform dialogBackgroundHolder;

    SkillLevel level;
    public TMPro.TextMeshProUGUI levelText;
    public Transform attributesListRoot;
    public List<SkillAttributeDrawer> drawers;

    public SkillAttributeDrawer[] drawersPrefabs;

    void Update ()
    {
        // Keypad7 reopens this dialog for the current skill level; Keypad8 closes it.
        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            inGameNotification = new NSkillRise(SkillManager.instance.currentSkillLevel);
            InGameNotificationManager.instance.OpenExistingNotificationItem(transform.parent.GetComponent<UIInGameNotificationItem>(), inGameNotification);
        }

        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            Close();
        }
    }

    void Refresh ()
    {
        level = inGameNotification.level;

        drawers = new List<SkillAttributeDrawer>();

        levelText.text = level.targetLevel.ToString();

        // The rise is applied before the drawers are made, so it happens every time the dialog is
        // about to open.
        ApplySkillRise();

        for (int i = 0; i < level.riseAttributes.Count; i++)
        {
            // Prefabs are indexed by attribute type minus one, so type value 1 uses element 0; the
            // array order must follow the enum.
            var drawer = Instantiate(drawersPrefabs[(int)level.riseAttributes[i].type - 1], attributesListRoot);

            drawer.Draw(level.riseAttributes[i].attributeValue);
            drawers.Add(drawer);
        }
    }

    private void ApplySkillRise ()
    {
        SkillManager.instance.ApplyCurrentSkillRise();
    }

    protected override void OnAboutToOpen()
    {
        Refresh();
    }

    protected override void OnAboutToReturn()
    {
    }

    protected override void OnIGNHasBeenSet()
    {
        customSize = dialogBackgroundHolder.rect.size; 
    }

    protected override void OnOpened()
    {
    }

    protected override void OnRemovedFromList()
    {
    }

    protected override void OnReturned()
    {
    }

    public void Close()
    {
        // drawers is null until the first Refresh, and destroyed drawers compare equal to null in
        // Unity, so both cases are skipped.
        if (drawers != null)
        {
            for (int i = 0; i < drawers.Count; i++)
            {
                if (drawers[i] != null)
                    drawers[i].OnClose();
            }
        }

        Close(false);

        SkillManager.instance.CloseSkillRiseDialog();
    }
}

public class NSkillRise : InGameNotification
{
    public SkillLevel level;

    public NSkillRise (SkillLevel level)
    {
        this.level = level;
    }

    public override System.DateTime Expiration => base.Expiration;
    public override bool IsClearable => true;
    public override IGN Type => IGN.SkillRise;
    public override bool RemoveOnReset => false;
    public override bool RemoveOnExit => true;
    public override bool HasExpiration => false;

    public override void OnCreated ()
    {
        base.OnCreated();
    }
}
