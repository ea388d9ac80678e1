/*
 * Root of the in-game UI. Initialize publishes the static instance, then initializes effects,
 * tabs, navigation and notifications in that order. OnStartInitialize runs a second pass for
 * notifications and then tabs.
 */
using Firebase.Analytics;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameCanvas : MonoBehaviour
{
    public static GameCanvas instance;

    public NavigationButtonsController navigation;
    public CanvasContentController content;
    public UITabsController tabsController;
    public InGameNotificationManager notificationManager;
    public NDialogsHandler notificationDialogsHandler;
    public FXManager fxManager;

    public RectTransform sizeGetCanvas;

    public void Initialize()
    {
        // Assigned before the children initialize, so it is already set while they run.
        instance = this;

        fxManager.Initialize();
        tabsController.Initialize();
        navigation.Initialize();
        notificationManager.Initialize();

        notificationDialogsHandler.Initialize();
    }

    public void OnStartInitialize()
    {
        notificationManager.OnStartInitalize();
        tabsController.OnStartInitialize();
    }
}
