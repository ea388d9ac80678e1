/*
 * Holds the reusable dialog items for the settings, orders and achievements screens and opens
 * dialogs through InGameNotificationManager. Initialize must run before the open methods, because
 * it sets the static instance and binds the settings and orders items to dialogCanvas.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class NDialogsHandler : MonoBehaviour
{
    public static NDialogsHandler instance;

    public Transform dialogCanvas;

    public UIInGameNotificationItem settingsDialogItem;
    public UIInGameNotificationItem ordersDialogItem;
    public UIInGameNotificationItem achievementsDialogItem;

    public void Initialize()
    {
        instance = this;

        settingsDialogItem.Init(new NSettings(DateTime.Now), null, dialogCanvas);
        ordersDialogItem.Init(new NOrders(), null, dialogCanvas);
    }

    public void OpenSettingsDialog()
    {
        // Builds a new NSettings with the current time on every open.
        InGameNotificationManager.instance.OpenExistingNotificationItem(settingsDialogItem, new NSettings(DateTime.Now));
    }

    public void OpenOrdersDialog()
    {
        InGameNotificationManager.instance.OpenExistingNotificationItem<NOrders>(ordersDialogItem, null);
    }

    public void OpenWoodmanDialog()
    {
        // Creates a new notification on each call instead of reusing a held item.
        InGameNotificationManager.instance.Create(new NWoodman(DateTime.Now));
    }

    public void OpenSkillRiseDialog()
    {
        // Opens nothing itself; it only sets experience to the current skill level's end value.
        GameData.Exp = SkillManager.instance.currentSkillLevel.endExpValue;
    }

    public void OpenAchievementsDialog()
    {
        InGameNotificationManager.instance.OpenExistingNotificationItem(achievementsDialogItem, new NAchievements());
    }
}
