/*
 * Builds the notification and dialog UI under the canvas. This covers the settings, orders and
 * achievements dialog items, prefabs for the skill-rise and woodman dialogs, skill reward drawers,
 * achievement rows and the two tutorial stages, plus the achievement popup, FX manager and FPS
 * counter. The builders share static fields, so order matters. BuildDialogsHandlerObject must run
 * before BuildNotifications, which reads dialogsHandler. BuildNotifications sets
 * achievementsDialog through BuildAchievementsItem, and BuildAchievementsUI later hands that
 * dialog to achievementsManager. Prefabs are made by Kit.Prefab with a setup callback, and the
 * needed component is taken from the result.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notification manager and its list, the dialog items (settings, orders and achievements in
/// the tree; skill rise and woodman as prefabs the manager instantiates), the achievements popup
/// and rows, the tutorial with its two stage prefabs, the FX manager and the FPS counter.
/// A dialog sits at its item's origin (the canvas centre) and moves to the dialog canvas while open.
/// </summary>
public static partial class GameTree
{
    /// <summary>Where the settings dialog's link points.</summary>
    const string SettingsLinkUrl = "https://game-server.example/privacy";

    /// <summary>
    /// Set by BuildDialogsHandlerObject and read by BuildNotifications, which would hit a null
    /// reference if called first.
    /// </summary>
    static NDialogsHandler dialogsHandler;
    /// <summary>
    /// Set in BuildAchievementsItem and passed to achievementsManager in BuildAchievementsUI.
    /// </summary>
    static NAchievementsDialog achievementsDialog;

    /// <summary>Made while the top bar is built, since its buttons call the handler.</summary>
    static NDialogsHandler BuildDialogsHandlerObject()
    {
        // Kept in the static field and also returned, so the top bar and the notification builder
        // work on one handler.
        dialogsHandler = Kit.Add<NDialogsHandler>(Panel("DialogsHandler", canvasRect).gameObject);
        return dialogsHandler;
    }

    static void BuildNotifications()
    {
        RectTransform managerRect = Panel("Notifications", canvasRect);
        InGameNotificationManager notificationManager = Kit.Add<InGameNotificationManager>(managerRect.gameObject);
        RectTransform listRect = Panel("NotificationList", managerRect);
        UIInGameNotificationList list = Kit.Add<UIInGameNotificationList>(listRect.gameObject);
        // A full-screen background at 60% black. The list gets it as a CanvasGroup, whose alpha
        // and raycast settings apply to the whole background object.
        Image background = Img("NotificationBackground", listRect, 0f, 0f, ScreenWidth, ScreenHeight);
        background.color = Rgba(0f, 0f, 0f, 0.6f);
        list.background = Kit.Add<CanvasGroup>(background.gameObject);
        // Created after the notification panel under the same parent, so as a later sibling it
        // draws on top of the notification list.
        RectTransform dialogCanvasRect = Panel("DialogCanvas", canvasRect);

        notificationManager.inGameNotificationList = list;
        notificationManager.dialogCanvas = dialogCanvasRect;
        // Indexed by IGN; Achievements, Orders and Settings reopen their items in the tree.
        notificationManager.itemPrefabs = new UIInGameNotificationItem[5];
        // Only the SkillRise and Woodman slots receive prefabs; any IGN value used as an index
        // must be below the array length of 5.
        notificationManager.itemPrefabs[(int)IGN.SkillRise] = BuildSkillRisePrefab();
        notificationManager.itemPrefabs[(int)IGN.Woodman] = BuildWoodmanPrefab();

        // The manager and the handler share this one dialog canvas, so dialogs from either one
        // open on the same layer.
        dialogsHandler.dialogCanvas = dialogCanvasRect;
        // The three tree items are children of the handler's own object rather than the canvas.
        dialogsHandler.settingsDialogItem = BuildSettingsItem(dialogsHandler.transform);
        dialogsHandler.ordersDialogItem = BuildOrdersItem(dialogsHandler.transform);
        dialogsHandler.achievementsDialogItem = BuildAchievementsItem(dialogsHandler.transform);

        gameCanvas.notificationManager = notificationManager;
        gameCanvas.notificationDialogsHandler = dialogsHandler;
    }

    /// <summary>An item with its dialog child; T is the dialog class.</summary>
    static T DialogItem<T>(string name, Transform parent, out UIInGameNotificationItem item, out RectTransform dialogRect)
        where T : InGameNotificationDialog
    {
        // Names come from the prefix, so "Settings" yields "SettingsItem" with a child
        // "SettingsDialog". The T component sits on the child and is linked through item.dialog.
        // The out rect lets the caller build the dialog's content on it.
        RectTransform itemRect = Panel(name + "Item", parent);
        item = Kit.Add<UIInGameNotificationItem>(itemRect.gameObject);
        dialogRect = Panel(name + "Dialog", itemRect);
        T dialog = Kit.Add<T>(dialogRect.gameObject);
        item.dialog = dialog;
        return dialog;
    }

    static UIInGameNotificationItem BuildSettingsItem(Transform parent)
    {
        UIInGameNotificationItem item;
        RectTransform d;
        NSettingsDialog dialog = DialogItem<NSettingsDialog>("Settings", parent, out item, out d);
        // Each of the three tree dialogs gets the same base tween on its dialog object.
        Kit.Add<IGNDialogBaseTween>(d.gameObject);
        dialog.dialogBackgroundHolder = Img("SettingsBackground", d, 0f, 0f, 560f, 720f).rectTransform;
        Text("SettingsTitle", d, 0f, 300f, "Settings", 300f, 60f);
        // The lambda captures this dialog, so the button opens the link through it.
        Button("SettingsLinkButton", d, new Vector2(0f, 0f), 320f, 90f, "Privacy policy", () => dialog.OpenURL(SettingsLinkUrl));
        // Sits inside the 560 by 720 background, whose half sizes are 280 and 360, near its top
        // right corner.
        Button("SettingsCloseButton", d, new Vector2(230f, 310f), 80f, 80f, "X", dialog.Close);
        return item;
    }

    static UIInGameNotificationItem BuildOrdersItem(Transform parent)
    {
        UIInGameNotificationItem item;
        RectTransform d;
        NOrdersDialog dialog = DialogItem<NOrdersDialog>("Orders", parent, out item, out d);
        Kit.Add<IGNDialogBaseTween>(d.gameObject);
        dialog.dialogBackgroundHolder = Img("OrdersBackground", d, 0f, 0f, 560f, 720f).rectTransform;
        Text("OrdersTitle", d, 0f, 300f, "Orders", 300f, 60f);
        // Lower than the settings close button (260 versus 310), still inside the same 560 by 720
        // background.
        Button("OrdersCloseButton", d, new Vector2(230f, 260f), 80f, 80f, "X", dialog.Close);
        return item;
    }

    static UIInGameNotificationItem BuildAchievementsItem(Transform parent)
    {
        UIInGameNotificationItem item;
        RectTransform d;
        NAchievementsDialog dialog = DialogItem<NAchievementsDialog>("Achievements", parent, out item, out d);
        Kit.Add<IGNDialogBaseTween>(d.gameObject);
        dialog.dialogBackgroundHolder = Img("AchievementsBackground", d, 0f, 0f, 620f, 1000f).rectTransform;
        Text("AchievementsTitle", d, 0f, 440f, "Achievements", 300f, 60f);
        // An 800-high scroll view inside the 1000-high background, leaving room for the title at y
        // 440.
        RectTransform scroll = Rect("AchievementsScroll", d, 0f, 0f, 600f, 800f);
        dialog.scrollRect = Kit.Add<ScrollRect>(scroll.gameObject);
        dialog.listRoot = Rect("AchievementsList", scroll, 0f, 250f, 600f, 10f);
        // Starts empty; the dialog fills it from itemPrefab.
        dialog.instantiatedItems = new List<AchievementItemDrawer>();
        dialog.itemPrefab = BuildAchievementRowPrefab();
        // Paired with BuildAchievementsUI, which sets achievementsManager.dialog to this dialog,
        // so the manager and the dialog reference each other.
        dialog.manager = achievementsManager;
        // The second colour is each RGB channel 0.1 darker than the first.
        dialog.background1CustomColor = Rgba(0.9f, 0.9f, 0.85f, 1f);
        dialog.background2CustomColor = Rgba(0.8f, 0.8f, 0.75f, 1f);
        // Inside the 620 by 1000 background (half sizes 310 and 500), level with the title.
        Button("AchievementsCloseButton", d, new Vector2(260f, 440f), 80f, 80f, "X", dialog.Close);
        achievementsDialog = dialog;
        return item;
    }

    // ---- prefabs the manager and the dialogs instantiate ----

    static RectTransform PrefabRoot(GameObject go, float w, float h)
    {
        // Gives the prefab root a RectTransform sized w by h through sizeDelta, so it can be laid
        // out in the UI.
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(w, h);
        return rect;
    }

    static UIInGameNotificationItem BuildSkillRisePrefab()
    {
        // A full-screen prefab. The window is 560 by 700 and the background inside it is 540 by
        // 680, leaving a 10-unit margin on each side.
        return Kit.Prefab("SkillRiseItem", go =>
        {
            PrefabRoot(go, ScreenWidth, ScreenHeight);
            UIInGameNotificationItem item = Kit.Add<UIInGameNotificationItem>(go);
            RectTransform d = Panel("SkillRiseDialog", go.transform);
            NSkillRiseDialog dialog = Kit.Add<NSkillRiseDialog>(d.gameObject);
            NSkillRiseDialogTween tween = Kit.Add<NSkillRiseDialogTween>(d.gameObject);
            item.dialog = dialog;

            RectTransform window = Img("SkillRiseWindow", d, 0f, 0f, 560f, 700f).rectTransform;
            dialog.dialogBackgroundHolder = Img("SkillRiseBackground", window, 0f, 0f, 540f, 680f).rectTransform;
            Text("SkillRiseTitle", window, 0f, 300f, "Level up", 300f, 60f);
            dialog.levelText = Text("SkillRiseLevel", window, 0f, 220f, "", 200f, 80f);
            dialog.attributesListRoot = Rect("SkillRiseRewards", window, 0f, 0f, 500f, 300f);
            dialog.drawers = new List<SkillAttributeDrawer>();
            // One drawer prefab for each rise type used in BuildSkillLevels: coins, gems, craft
            // and process.
            dialog.drawersPrefabs = new SkillAttributeDrawer[]
            {
                BuildCoinsRewardPrefab(), BuildGemsRewardPrefab(), BuildCraftRewardPrefab(), BuildProcessRewardPrefab()
            };
            Button("SkillRiseCloseButton", window, new Vector2(230f, 300f), 80f, 80f, "X", dialog.Close);

            // The woodman hangs from the dialog, not the window, so the tween can move the two
            // rects separately.
            RectTransform woodman = Img("SkillRiseWoodman", d, -200f, -300f, 200f, 300f).rectTransform;
            tween.windowRect = window;
            tween.woodmanRect = woodman;
            tween.woodmanAnimator = Kit.Add<Animator>(woodman.gameObject);
        }).GetComponent<UIInGameNotificationItem>();
    }

    /// <summary>
    /// Built like the skill-rise prefab, but the character sits inside an anchor rect that the hero
    /// tween also receives.
    /// </summary>
    static UIInGameNotificationItem BuildWoodmanPrefab()
    {
        return Kit.Prefab("WoodmanItem", go =>
        {
            PrefabRoot(go, ScreenWidth, ScreenHeight);
            UIInGameNotificationItem item = Kit.Add<UIInGameNotificationItem>(go);
            RectTransform d = Panel("WoodmanDialog", go.transform);
            NWoodmanDialog dialog = Kit.Add<NWoodmanDialog>(d.gameObject);
            IGNDialogHeroTween tween = Kit.Add<IGNDialogHeroTween>(d.gameObject);
            item.dialog = dialog;

            RectTransform window = Img("WoodmanWindow", d, 0f, 0f, 560f, 700f).rectTransform;
            dialog.dialogBackgroundHolder = Img("WoodmanBackground", window, 0f, 0f, 540f, 680f).rectTransform;
            Text("WoodmanTitle", window, 0f, 300f, "Woodman", 300f, 60f);
            Button("WoodmanCloseButton", window, new Vector2(230f, 300f), 80f, 80f, "X", dialog.Close);

            // A 10 by 10 anchor at (-200, -300), the same spot as the skill-rise woodman; the
            // character is centred on it.
            RectTransform anchor = Rect("WoodmanAnchor", d, -200f, -300f, 10f, 10f);
            RectTransform woodman = Img("WoodmanCharacter", anchor, 0f, 0f, 200f, 300f).rectTransform;
            tween.windowRect = window;
            tween.woodmanRect = woodman;
            tween.woodmanAnchor = anchor;
            tween.woodmanAnimator = Kit.Add<Animator>(woodman.gameObject);
        }).GetComponent<UIInGameNotificationItem>();
    }

    /// <summary>
    /// The amount text starts empty. The spawn rect sits at the icon's centre (0, 20).
    /// </summary>
    static SkillAttributeDrawer BuildCoinsRewardPrefab()
    {
        return Kit.Prefab("CoinsReward", go =>
        {
            PrefabRoot(go, 150f, 150f);
            CoinsSkillAttributeDrawer d = Kit.Add<CoinsSkillAttributeDrawer>(go);
            Img("Icon", go.transform, 0f, 20f, 90f, 90f);
            d.coinsText = Text("CoinsRewardText", go.transform, 0f, -50f, "", 140f, 40f);
            d.coinsSpawnRect = Rect("CoinsSpawn", go.transform, 0f, 20f, 10f, 10f);
        }).GetComponent<SkillAttributeDrawer>();
    }

    /// <summary>
    /// Laid out like the coins reward, with the same icon, text and spawn positions.
    /// </summary>
    static SkillAttributeDrawer BuildGemsRewardPrefab()
    {
        return Kit.Prefab("GemsReward", go =>
        {
            PrefabRoot(go, 150f, 150f);
            GemsSkillAttributeDrawer d = Kit.Add<GemsSkillAttributeDrawer>(go);
            Img("Icon", go.transform, 0f, 20f, 90f, 90f);
            d.gemsText = Text("GemsRewardText", go.transform, 0f, -50f, "", 140f, 40f);
            d.gemsSpawnRect = Rect("GemsSpawn", go.transform, 0f, 20f, 10f, 10f);
        }).GetComponent<SkillAttributeDrawer>();
    }

    static SkillAttributeDrawer BuildCraftRewardPrefab()
    {
        return Kit.Prefab("CraftReward", go =>
        {
            // The root rect is kept so it can be handed to the drawer as itemRect below.
            RectTransform rect = PrefabRoot(go, 150f, 150f);
            CraftSkillRiseAttributeDrawer d = Kit.Add<CraftSkillRiseAttributeDrawer>(go);
            d.itemIcon = Img("CraftRewardIcon", go.transform, 0f, 20f, 90f, 90f);
            d.itemRect = rect;
            Text("CraftRewardText", go.transform, 0f, -50f, "New recipe", 140f, 40f);
        }).GetComponent<SkillAttributeDrawer>();
    }

    /// <summary>The process reward shows a preset node per process, hidden until drawn.</summary>
    static SkillAttributeDrawer BuildProcessRewardPrefab()
    {
        // The label and spawn point are stored in the drawer's coinsText and coinsSpawnRect
        // fields. The four nodes match the four processes that PROCESS rises name in
        // BuildSkillLevels, so a rise naming any other process has no node here.
        return Kit.Prefab("ProcessReward", go =>
        {
            PrefabRoot(go, 150f, 150f);
            ProcessSkillAttributeDrawer d = Kit.Add<ProcessSkillAttributeDrawer>(go);
            d.coinsText = Text("ProcessRewardText", go.transform, 0f, -90f, "New process", 160f, 40f);
            d.coinsSpawnRect = Rect("ProcessRewardSpawn", go.transform, 0f, 0f, 10f, 10f);
            d.cutLogProcess = TreeNode("RewardNodeCUT_LOG", go.transform, ProcessType.CUT_LOG, V2Zero, null);
            d.cutShortLogProcess = TreeNode("RewardNodeCUT_SHORT_LOG", go.transform, ProcessType.CUT_SHORT_LOG, V2Zero, null);
            d.debarkingProcess = TreeNode("RewardNodeDEBARKING", go.transform, ProcessType.DEBARKING, V2Zero, null);
            d.furnaceCoalProcess = TreeNode("RewardNodeFURNACE_COAL", go.transform, ProcessType.FURNACE_COAL, V2Zero, null);
            d.cutLogProcess.gameObject.SetActive(false);
            d.cutShortLogProcess.gameObject.SetActive(false);
            d.debarkingProcess.gameObject.SetActive(false);
            d.furnaceCoalProcess.gameObject.SetActive(false);
        }).GetComponent<SkillAttributeDrawer>();
    }

    /// <summary>
    /// A 90 by 50 group 40 below the row's centre, with the icon 25 left of the group's centre and
    /// the count 20 right of it, starting at "0". Callers space the three groups 100 apart: coins
    /// at -100, gems at 0, exp at 100.
    /// </summary>
    static RectTransform RewardGroup(string name, Transform parent, float x, out TextMeshProUGUI text)
    {
        RectTransform rect = Rect(name, parent, x, -40f, 90f, 50f);
        Img("Icon", rect, -25f, 0f, 36f, 36f);
        text = Text(name + "Text", rect, 20f, 0f, "0", 50f, 40f);
        return rect;
    }

    /// <summary>A row of the achievements dialog: texts, three stars, rewards, bar, claim button.</summary>
    static AchievementItemDrawer BuildAchievementRowPrefab()
    {
        // The group fills the 580 by 150 root. background2 is a 110-wide panel at the left edge (x
        // -230) behind the stars.
        return Kit.Prefab("AchievementRow", go =>
        {
            RectTransform rect = PrefabRoot(go, 580f, 150f);
            AchievementItemDrawer d = Kit.Add<AchievementItemDrawer>(go);
            RectTransform group = Rect("Group", rect, 0f, 0f, 580f, 150f);
            d.rootRect = rect;
            d.groupRoot = group.gameObject;
            d.canvasT = canvasRect;
            d.background1 = Img("Background1", group, 0f, 0f, 580f, 150f);
            d.background2 = Img("Background2", group, -230f, 0f, 110f, 140f);
            d.achievementHeadline = Text("AchievementHeadline", group, -40f, 45f, "", 260f, 40f);
            d.achievementDescription = Text("AchievementDescription", group, -40f, 5f, "", 260f, 36f);
            d.starImages = new Image[3];
            d.starRects = new RectTransform[3];
            for (int i = 0; i < 3; i++)
            {
                // Three stars 35 apart: x is -265, -230 and -195.
                d.starImages[i] = Img("Star" + i, group, -265f + i * 35f, 45f, 32f, 32f);
                d.starRects[i] = d.starImages[i].rectTransform;
            }
            // Each row gets its own pair of star sprites.
            d.starActivatedSprite = NewSprite("star_on");
            d.starDeactivatedSprite = NewSprite("star_off");
            d.coinsRewardGroup = RewardGroup("CoinsReward", group, -100f, out d.coinsRewardText);
            d.gemsRewardGroup = RewardGroup("GemsReward", group, 0f, out d.gemsRewardText);
            d.expRewardGroup = RewardGroup("ExpReward", group, 100f, out d.expRewardText);
            RectTransform progressRoot = Rect("ProgressRoot", group, 200f, 10f, 160f, 60f);
            d.progressBarRoot = progressRoot;
            d.progressBar = ProgressBar("Progress", progressRoot, 0f, -10f, 150f, 16f);
            d.progressBarTitle = Text("ProgressText", progressRoot, 0f, 15f, "", 150f, 30f);
            // The claim button and the Completed image share the position (200, 10) and the size
            // 150 by 70. Completed starts hidden.
            UIAnimButton claim = Button("ClaimButton", group, new Vector2(200f, 10f), 150f, 70f, "Claim", d.OnClaimReward);
            d.claimButton = claim.rootRect;
            RectTransform completed = Img("Completed", group, 200f, 10f, 150f, 70f).rectTransform;
            completed.gameObject.SetActive(false);
            d.achievementCompletedRect = completed;
        }).GetComponent<AchievementItemDrawer>();
    }

    // ---- achievements popup, tutorial, FX, FPS ----

    static void BuildAchievementsUI()
    {
        // The popup starts inactive and its root starts at scale 0. Its stored path runs from y
        // 800 to y 480 and from scale 0 to 1, and the starting values match the root's initial
        // state.
        RectTransform popupRect = Panel("AchievementPopup", canvasRect);
        AchievementPopup popup = Kit.Add<AchievementPopup>(popupRect.gameObject);
        RectTransform popupRoot = Img("PopupRoot", popupRect, 0f, 800f, 520f, 170f).rectTransform;
        popupRoot.localScale = Vector3.zero;
        popup.popupRoot = popupRoot;
        popup.headerText = Text("PopupHeader", popupRoot, 0f, 45f, "", 480f, 50f);
        popup.progressBar = ProgressBar("PopupProgress", popupRoot, 0f, -15f, 440f, 20f);
        popup.progressBarText = Text("PopupProgressText", popupRoot, 0f, -55f, "", 200f, 40f);
        popup.progressBarTextT = popup.progressBarText.transform;
        popup.startAnchorPos = new Vector2(0f, 800f);
        popup.endAnchorPos = new Vector2(0f, 480f);
        popup.startScale = Vector3.zero;
        popup.endScale = Vector3.one;
        popupRect.gameObject.SetActive(false);

        // Gives the manager the dialog built in BuildNotifications, so BuildNotifications must run
        // first.
        achievementsManager.dialog = achievementsDialog;
        achievementsManager.achievementCanvas = canvas;
        achievementsManager.popupDrawer = popup;
    }

    static void BuildTutorial()
    {
        // The mask is 300 by 300, and its dark background is three screens wide and high. The
        // background reaches 1.5 screens from the mask's centre, while any on-screen point is
        // within half a screen of the screen centre, so the whole screen stays covered wherever on
        // screen the mask centre is placed.
        RectTransform tutorialRect = Panel("Tutorial", canvasRect);
        tutorialManager = Kit.Add<TutorialManager>(tutorialRect.gameObject);
        RectTransform mask = Rect("TutorialMask", tutorialRect, 0f, 0f, 300f, 300f);
        tutorialManager.maskRect = mask;
        tutorialManager.mask = Kit.Add<sunny.mask.UIAdvancedMask>(mask.gameObject);
        Image background = Img("TutorialMaskBackground", mask, 0f, 0f, ScreenWidth * 3f, ScreenHeight * 3f);
        background.color = Rgba(0f, 0f, 0f, 0.6f);
        tutorialManager.maskBackgroundRect = background.rectTransform;
        tutorialManager.maskBackgroundImage = background;
        // Indexed by MaskTextAlignment: RIGHT, TOP, LEFT, BOTTOM.
        tutorialManager.maskTextHolders = new[]
        {
            Text("TutorialTextRight", mask, 260f, 0f, "", 240f, 80f),
            Text("TutorialTextTop", mask, 0f, 220f, "", 300f, 80f),
            Text("TutorialTextLeft", mask, -260f, 0f, "", 240f, 80f),
            Text("TutorialTextBottom", mask, 0f, -220f, "", 300f, 80f)
        };
        // The stage lists start empty apart from the two prefabs. Each stage's ID matches its
        // index: 0 for the start stage, 1 for the unlock stage.
        tutorialManager.masks = new List<TutorialManager.TutorialMaskArgs>();
        tutorialManager.stageRoot = Panel("TutorialStages", tutorialRect);
        tutorialManager.stages = new List<TutorialStageBase> { BuildStartStagePrefab(), BuildUnlockStagePrefab() };
        tutorialManager.leftStages = new List<TutorialStageBase>();
        tutorialManager.instantiatedStages = new List<TutorialStageBase>();
        // The mask is hidden until a stage shows it.
        mask.gameObject.SetActive(false);
    }

    /// <summary>Stage 0: press Start, then collect the first branch.</summary>
    static TutorialStageBase BuildStartStagePrefab()
    {
        // The hand starts inactive and the notification at scale 0, so the stage must reveal both.
        return Kit.Prefab("TSStartProcess", go =>
        {
            PrefabRoot(go, ScreenWidth, ScreenHeight);
            TSStartProcess stage = Kit.Add<TSStartProcess>(go);
            stage.ID = 0;
            RectTransform hand = Img("SliceHand", go.transform, 0f, 150f, 120f, 120f).rectTransform;
            hand.gameObject.SetActive(false);
            stage.sliceHand = hand;
            RectTransform notification = Img("CollectLogsNotification", go.transform, 0f, 420f, 400f, 120f).rectTransform;
            Text("CollectLogsText", notification, 0f, 0f, "Cut off the branches", 380f, 60f);
            notification.localScale = Vector3.zero;
            stage.collectLogsNotification = notification;
        }).GetComponent<TutorialStageBase>();
    }

    /// <summary>Stage 1: after the first level-up, suspend, open the tree, select, unlock, go.</summary>
    static TutorialStageBase BuildUnlockStagePrefab()
    {
        return Kit.Prefab("TSUnlockProcess", go =>
        {
            // Only the ID is set here; this stage adds no child objects.
            PrefabRoot(go, ScreenWidth, ScreenHeight);
            TSUnlockProcess stage = Kit.Add<TSUnlockProcess>(go);
            stage.ID = 1;
        }).GetComponent<TutorialStageBase>();
    }

    static FXManager.ValuesCurvedAnimators ValuesAnimator(Transform prefab, RectTransform endRect)
    {
        // All three value animators share these settings at speed 1.25 and differ only in the
        // counter rect they fly to.
        return new FXManager.ValuesCurvedAnimators
        {
            effectPrefab = prefab,
            endRect = endRect,
            scaleModifier = 1f,
            animationArgs = new FXManager.CurvedMotionAnimationArgs
            {
                speed = 1.25f,
                scaleModifier = 1f,
                scaleCurve = Curve(0f, 0.6f, 0.5f, 1.2f, 1f, 1f),
                positionCurve = Curve(0f, 0f, 1f, 1f)
            }
        };
    }

    /// <summary>
    /// The FX layer sits at the canvas centre with scale 1, so screen percent (0.5, 0.5) is the
    /// screen centre. The flying icon has an Image and a text child at index 0.
    /// </summary>
    static void BuildFX()
    {
        FXManager fx = Kit.Add<FXManager>(Panel("FX", canvasRect).gameObject);
        fx.fxCanvas = canvas;
        fx.fxCanvasT = Panel("FXLayer", canvasRect);
        // One icon prefab is shared by the coins, gems and exp animators. The Image is on the root
        // itself, and the amount text is its child.
        Transform icon = Kit.Prefab("ValueIcon", go =>
        {
            PrefabRoot(go, 60f, 60f);
            Text("Amount", go.transform, 0f, -35f, "", 120f, 40f);
            Kit.Add<Image>(go);
        }).transform;
        // The counter rects are read here, so the top bar that sets them must be built before
        // BuildFX.
        fx.coinsAnimator = ValuesAnimator(icon, coinsCounterRect);
        fx.gemsAnimator = ValuesAnimator(icon, gemsCounterRect);
        fx.expAnimator = ValuesAnimator(icon, expCounterRect);
        gameCanvas.fxManager = fx;
    }

    static void BuildFPS()
    {
        // A 110 by 30 rect whose text child has the same size, so the text fills the counter.
        RectTransform rect = Rect("FPSCounter", canvasRect, P(660f, 1270f), 110f, 30f);
        FPSCounter fps = Kit.Add<FPSCounter>(rect.gameObject);
        fps.text = Text("FPSText", rect, 0f, 0f, "", 110f, 30f);
    }
}
