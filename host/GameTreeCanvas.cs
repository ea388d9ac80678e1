using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game canvas: tabs (craft 0, storage 1, process 2, sell 3, main 4), the navigation bar, the
/// process content (start/suspend/switch buttons, resources drawer, process tree) and the top bar.
/// Every tab holder stays active; its activationObject is a content child that the tab slides and
/// switches on and off. A tab content's rect has zero size at its holder's origin, so its shown
/// offsets are all zero and the hidden ones mirror with the slide direction.
/// </summary>
public static partial class GameTree
{
    static readonly string[] TabNames = { "Craft", "Storage", "Process", "Sell", "Main" };

    static CanvasContentController content;

    static void BuildCanvas()
    {
        canvasRect = Rect("GameCanvas", root.transform, ScreenWidth * 0.5f, ScreenHeight * 0.5f, ScreenWidth, ScreenHeight);
        canvas = Kit.Add<Canvas>(canvasRect.gameObject);
        CanvasScaler scaler = Kit.Add<CanvasScaler>(canvasRect.gameObject);
        scaler.referenceResolution = new Vector2(ScreenWidth, ScreenHeight);
        gameCanvas = Kit.Add<GameCanvas>(canvasRect.gameObject);
        gameCanvas.sizeGetCanvas = canvasRect;

        UITabsController tabs = Kit.Add<UITabsController>(Panel("Tabs", canvasRect).gameObject);
        GameObject[] holders = new GameObject[5];
        tabs.craftTab = BuildCraftTab(tabs.transform, out holders[0]);
        tabs.storageTab = BuildStorageTab(tabs.transform, out holders[1]);
        tabs.processTab = BuildProcessTab(tabs.transform, out holders[2]);
        tabs.sellTab = BuildSellTab(tabs.transform, out holders[3]);
        holders[4] = BuildMainTab(tabs.transform);
        tabs.tabsHolders = holders;
        processItemsController.storageTab = tabs.storageTab;

        NavigationButtonsController navigation = BuildNavigation(scaler);

        gameCanvas.navigation = navigation;
        gameCanvas.content = content;
        gameCanvas.tabsController = tabs;
        BuildNotifications();
        BuildAchievementsUI();
        BuildTutorial();
        BuildFX();
        BuildFPS();
    }

    static void TabSlide(UITab tab, RectTransform contentRect)
    {
        tab.rootRect = contentRect;
        tab.activationObject = contentRect.gameObject;
        tab.tabsShownOffsetMin = V2Zero;
        tab.tabsShownOffsetMax = V2Zero;
        tab.tabsHiddenOffsetMin = new Vector2(ScreenWidth, 0f);
        tab.tabsHiddenOffsetMax = new Vector2(ScreenWidth, 0f);
    }

    static RectTransform TabContent(string name, Transform holder, bool active)
    {
        RectTransform rect = Rect(name, holder, 0f, 0f, 0f, 0f);
        rect.gameObject.SetActive(active);
        return rect;
    }

    // ---- navigation ----

    /// <summary>
    /// The bar's origin is the screen's bottom-left corner, so the controller's centres (canvas
    /// units from the left) are screen x. The tab segments are children of the background button,
    /// which takes their pointer events and picks the segment from the x of the tap.
    /// </summary>
    static NavigationButtonsController BuildNavigation(CanvasScaler scaler)
    {
        RectTransform navRect = Rect("Navigation", canvasRect, -ScreenWidth * 0.5f, -ScreenHeight * 0.5f, ScreenWidth, 130f);
        navRect.pivot = V2Zero;
        NavigationButtonsController nav = Kit.Add<NavigationButtonsController>(navRect.gameObject);

        RectTransform barRect = Rect("NavBar", navRect, 0f, 0f, ScreenWidth, 130f);
        barRect.pivot = V2Zero;
        Kit.Add<Image>(barRect.gameObject);
        SimpleButton bar = Kit.Add<SimpleButton>(barRect.gameObject);

        float segment = ScreenWidth / 6f;
        RectTransform selected = Img("NavSelected", barRect, ScreenWidth * 0.5f, 65f, segment * 2f, 110f).rectTransform;
        RectTransform[] borders = new RectTransform[4];
        float[] borderX = { segment, segment * 2f, segment * 4f, segment * 5f };
        for (int i = 0; i < borders.Length; i++)
            borders[i] = Img("NavBorder" + i, barRect, borderX[i], 65f, 4f, 90f).rectTransform;

        // Tab 2 starts active in the middle; the others sit on the collapsed centres.
        float[] startX = { segment * 0.5f, segment * 1.5f, ScreenWidth * 0.5f, segment * 4.5f, segment * 5.5f };
        NavigationButtonsController.NavigationTab[] navTabs = new NavigationButtonsController.NavigationTab[5];
        for (int i = 0; i < 5; i++)
        {
            bool active = i == 2;
            RectTransform rect = Rect("Nav" + TabNames[i], barRect, startX[i], active ? 65f : 55f, active ? segment * 2f : segment, 110f);
            navTabs[i] = new NavigationButtonsController.NavigationTab
            {
                rect = rect,
                image = Kit.Add<Image>(rect.gameObject),
                text = Text("Label", rect, 0f, -30f, TabNames[i], segment, 40f)
            };
        }

        nav.backgroundButton = bar;
        nav.backgroundButtonRect = barRect;
        nav.selectedRect = selected;
        nav.borderRects = borders;
        nav.rootRect = navRect;
        nav.canvasScaler = scaler;
        nav.tabs = navTabs;
        nav.tabsShownOffsetMin = new Vector2(-ScreenWidth * 0.5f, -ScreenHeight * 0.5f);
        nav.tabsShownOffsetMax = new Vector2(ScreenWidth * 0.5f, -ScreenHeight * 0.5f + 130f);
        nav.tabsHiddenOffsetMin = new Vector2(-ScreenWidth * 0.5f, -ScreenHeight * 0.5f - 200f);
        nav.tabsHiddenOffsetMax = new Vector2(ScreenWidth * 0.5f, -ScreenHeight * 0.5f - 70f);
        nav.tabExpandedSize = new Vector2(segment * 2f, 110f);
        nav.collapsedTabYPos = 55f;
        nav.activatedTabYPos = 65f;
        return nav;
    }

    // ---- process tab: top bar, process content, resources drawer, tree ----

    static ProcessTab.ValuesDrawer Counter(string name, Transform parent, float x, float y, string label, out RectTransform rect)
    {
        rect = Rect(name, parent, P(x, y), 150f, 60f);
        Img("Icon", rect, -50f, 0f, 50f, 50f);
        return new ProcessTab.ValuesDrawer { text = Text(label, rect, 25f, 0f, "0", 100f, 50f), transform = rect };
    }

    static RectTransform coinsCounterRect, gemsCounterRect, expCounterRect;

    static ProcessTab BuildProcessTab(Transform tabsRoot, out GameObject holder)
    {
        RectTransform holderRect = Panel("ProcessTab", tabsRoot);
        holder = holderRect.gameObject;
        ProcessTab tab = Kit.Add<ProcessTab>(holder);
        tab.tabID = 2;
        tab.needsCameraViewport = true;
        TabSlide(tab, TabContent("ProcessContent", holderRect, true));
        RectTransform contentPanel = tab.rootRect;

        // Top bar: the counters stay on screen in every tab.
        RectTransform topBar = Panel("TopBar", holderRect);
        RectTransform levelRect;
        tab.coinsDrawer = Counter("CoinsCounter", topBar, 100f, 1230f, "CoinsText", out coinsCounterRect);
        tab.gemsDrawer = Counter("GemsCounter", topBar, 260f, 1230f, "GemsText", out gemsCounterRect);
        tab.expLevelDrawer = Counter("LevelCounter", topBar, 420f, 1230f, "ExpLevelText", out levelRect);
        tab.expDrawer = Counter("ExpCounter", topBar, 590f, 1230f, "ExpText", out expCounterRect);
        tab.expProgressBar = ProgressBar("ExpBar", topBar, P(590f, 1190f).x, P(590f, 1190f).y, 160f, 14f);

        // Dialog buttons; the group fades out while a process runs.
        RectTransform topButtons = Panel("TopButtons", topBar);
        CanvasGroup topButtonsGroup = Kit.Add<CanvasGroup>(topButtons.gameObject);
        NDialogsHandler dialogs = BuildDialogsHandlerObject();
        Button("SettingsButton", topButtons, P(660f, 1130f), 100f, 70f, "Settings", dialogs.OpenSettingsDialog);
        Button("OrdersButton", topButtons, P(660f, 1040f), 100f, 70f, "Orders", dialogs.OpenOrdersDialog);
        Button("WoodmanButton", topButtons, P(660f, 950f), 100f, 70f, "Woodman", dialogs.OpenWoodmanDialog);
        Button("AchievementsButton", topButtons, P(60f, 1130f), 100f, 70f, "Achievements", dialogs.OpenAchievementsDialog);
        Button("SkillRiseButton", topButtons, P(60f, 1040f), 100f, 70f, "Level", dialogs.OpenSkillRiseDialog);
        RectTransform badge = Img("AchievementsBadge", topButtons, P(100f, 1165f), 40f, 40f).rectTransform;
        tab.achievementNotificationGroup = badge;
        tab.achievementNotificationValue = Text("AchievementsBadgeValue", badge, 0f, 0f, "0", 40f, 40f);
        badge.localScale = Vector3.zero;
        badge.gameObject.SetActive(false);

        tab.resourcesDrawer = BuildResourcesDrawer(contentPanel);
        content = BuildContent(contentPanel, topButtonsGroup);
        return tab;
    }

    static ProcessResourcesDrawer BuildResourcesDrawer(Transform parent)
    {
        ProcessResourcesDrawer drawer = Kit.Add<ProcessResourcesDrawer>(Panel("ResourcesDrawer", parent).gameObject);
        drawer.normalResourceValueColor = Color.white;
        drawer.currentDrawRequest = new ProcessResourcesDrawer.DrawRequest { items = new List<ProcessResourcesDrawer.DrawItem>() };
        drawer.drawGroups = new List<ProcessResourcesDrawer.ItemDrawGroup>();
        for (int i = 0; i < 3; i++)
        {
            RectTransform group = Rect("Resource" + i, drawer.transform, P(110f + i * 150f, 1030f), 140f, 80f);
            Image icon = Img("ResourceIcon" + i, group, -40f, 0f, 50f, 50f);
            TextMeshProUGUI value = Text("ResourceValue" + i, group, 30f, 0f, "0", 80f, 50f);
            RectTransform noResources = Rect("NoResources" + i, group, 0f, -80f, 120f, 60f);
            RectTransform badgeBody = Img("NoResourcesBadge" + i, noResources, 0f, 0f, 120f, 60f).rectTransform;
            Text("NoResourcesCount" + i, badgeBody, 0f, 0f, "0", 100f, 50f);
            badgeBody.localScale = Vector3.zero;
            noResources.gameObject.SetActive(false);
            group.gameObject.SetActive(false);
            drawer.drawGroups.Add(new ProcessResourcesDrawer.ItemDrawGroup
            {
                groupRoot = group.gameObject,
                noResourcesGroup = noResources,
                itemValue = value,
                itemIcon = icon
            });
        }
        return drawer;
    }

    static CanvasContentController BuildContent(Transform parent, CanvasGroup inProcessDisableGroup)
    {
        RectTransform contentRect = Panel("Content", parent);
        CanvasContentController c = Kit.Add<CanvasContentController>(contentRect.gameObject);
        c.contentRoot = contentRect;
        c.inProcessDiableGroup = inProcessDisableGroup;
        c.startProcessButton = Button("StartButton", contentRect, P(360f, 260f), 260f, 110f, "Start", c.StartProcess);
        c.suspendProcessButton = Button("SuspendButton", contentRect, P(610f, 260f), 160f, 110f, "Stop", c.SuspendProcess);
        c.suspendProcessButton.gameObject.SetActive(false);
        c.switchProcessButton = Button("SwitchButton", contentRect, P(110f, 260f), 160f, 110f, "Processes", () => c.ShowWorkContentGroup(true));
        BuildProcessTree(c, contentRect);
        return c;
    }

    static ProcessTreeNode TreeNode(string name, Transform parent, ProcessType type, Vector2 pos, UIProcessTree tree)
    {
        UIAnimButton button = Button(name, parent, pos, 150f, 150f, type.ToString(), null);
        ProcessTreeNode node = Kit.Add<ProcessTreeNode>(button.gameObject);
        node.processType = type;
        node.nodeRootRect = button.rootRect;
        node.childNodes = new List<ProcessTreeNode>();
        node.buttonImage = button.backgroundImage;
        node.iconBackgroundImage = Img("IconBackground", button.rootRect, 0f, 10f, 100f, 100f);
        node.iconImage = new[] { Img("Icon", button.rootRect, 0f, 10f, 80f, 80f) };
        node.lockIconRect = Img("Lock", button.rootRect, 50f, 50f, 40f, 40f).rectTransform;
        node.requiredLevelText = Text("LevelRequired", button.rootRect, 0f, -50f, "", 140f, 40f);
        node.button = button;
        node.buttonNormalColor = Rgba(0.35f, 0.75f, 0.35f, 1f);
        node.buttonLockedColor = Rgba(0.5f, 0.5f, 0.5f, 1f);
        node.buttonSelectedColor = Rgba(0.95f, 0.8f, 0.3f, 1f);
        node.itemBackgroundNormalColor = Color.white;
        node.itemBackgroundLockedColor = Rgba(0.7f, 0.7f, 0.7f, 1f);
        node.itemNormalColor = Color.white;
        node.itemLockedColor = Rgba(0.3f, 0.3f, 0.3f, 1f);
        node.lockedPathColor = Rgba(0.4f, 0.4f, 0.4f, 1f);
        node.unlockedPathColor = Rgba(0.9f, 0.9f, 0.9f, 1f);
        node.incomingPaths = new Image[0];
        if (tree != null)
            button.OnClickUnityEvent.AddListener(node.HandleClick);
        return node;
    }

    static void Link(ProcessTreeNode parent, ProcessTreeNode child)
    {
        parent.childNodes.Add(child);
        child.parentNode = parent;
        Vector2 mid = Vector2.Lerp(parent.nodeRootRect.anchoredPosition, child.nodeRootRect.anchoredPosition, 0.5f);
        child.incomingPaths = new[] { Img("PathTo" + child.processType, child.nodeRootRect.parent, mid, 12f, 80f) };
    }

    static CraftComponentDrawer ComponentDrawer(string name, Transform parent, Vector2 pos)
    {
        RectTransform rect = Rect(name, parent, pos, 110f, 110f);
        return new CraftComponentDrawer
        {
            root = rect.gameObject,
            rootRect = rect,
            rootT = rect,
            icon = Img("Icon", rect, 0f, 15f, 70f, 70f),
            countText = Text("Count", rect, 0f, -40f, "0/0", 110f, 36f)
        };
    }

    /// <summary>
    /// The tree panel (inactive until the switch button opens it): a node per hands-on process in
    /// a moving content rect, the info window with the unlock button, and the go-to button.
    /// </summary>
    static void BuildProcessTree(CanvasContentController c, Transform parent)
    {
        RectTransform groupRect = Panel("ProcessTreeGroup", parent);
        c.processTreeGroup = Kit.Add<CanvasGroup>(groupRect.gameObject);
        Img("TreeBackground", groupRect, 0f, 0f, ScreenWidth, ScreenHeight);
        UIProcessTree tree = Kit.Add<UIProcessTree>(Panel("ProcessTree", groupRect).gameObject);
        c.processTree = tree;

        tree.treeContentRoot = Rect("TreeContentRoot", tree.transform, P(360f, 760f), 10f, 10f);
        RectTransform treeContent = Rect("TreeContent", tree.transform, P(360f, 760f), 10f, 10f);
        tree.contentRect = treeContent;
        tree.selectedNodeOutline = Img("NodeOutline", treeContent, 0f, 0f, 160f, 160f).rectTransform;

        ProcessTreeNode cutBranched = TreeNode("NodeCUT_BRANCHED_LOG", treeContent, ProcessType.CUT_BRANCHED_LOG, new Vector2(0f, 0f), tree);
        ProcessTreeNode cutLog = TreeNode("NodeCUT_LOG", treeContent, ProcessType.CUT_LOG, new Vector2(-180f, 170f), tree);
        ProcessTreeNode debarking = TreeNode("NodeDEBARKING", treeContent, ProcessType.DEBARKING, new Vector2(180f, 170f), tree);
        ProcessTreeNode cutShortLog = TreeNode("NodeCUT_SHORT_LOG", treeContent, ProcessType.CUT_SHORT_LOG, new Vector2(-180f, 340f), tree);
        ProcessTreeNode furnace = TreeNode("NodeFURNACE_COAL", treeContent, ProcessType.FURNACE_COAL, new Vector2(0f, 420f), tree);
        Link(cutBranched, cutLog);
        Link(cutBranched, debarking);
        Link(cutLog, cutShortLog);
        Link(cutShortLog, furnace);
        tree.nodes = new List<ProcessNode>();
        foreach (ProcessTreeNode n in new[] { cutBranched, cutLog, cutShortLog, debarking, furnace })
            tree.nodes.Add(new ProcessNode { uiNode = n });

        RectTransform infoAnchor = Rect("TreeInfoAnchor", tree.transform, P(250f, 340f), 10f, 10f);
        RectTransform info = Img("TreeInfo", infoAnchor, 0f, 0f, 420f, 360f).rectTransform;
        info.localScale = Vector3.zero;
        tree.infoWindowRect = info;
        tree.requiredLevel = Text("TreeRequiredLevel", info, -120f, 140f, "", 160f, 50f);
        tree.processUnlockPrice = Text("TreeUnlockPrice", info, 100f, 140f, "", 160f, 50f);
        tree.coinSpawnAnchor = Rect("CoinSpawnAnchor", info, 100f, 140f, 10f, 10f);
        tree.coinSprite = NewSprite("coin");
        tree.componentDrawers = new[]
        {
            ComponentDrawer("UnlockComponent0", info, new Vector2(-130f, 30f)),
            ComponentDrawer("UnlockComponent1", info, new Vector2(0f, 30f)),
            ComponentDrawer("UnlockComponent2", info, new Vector2(130f, 30f))
        };
        Button("TreeUnlockButton", info, new Vector2(0f, -110f), 240f, 90f, "Unlock", tree.UnlockProcessButtonClick);

        RectTransform goToAnchor = Rect("GoToAnchor", tree.transform, P(560f, 330f), 10f, 10f);
        UIAnimButton goTo = Button("GoToProcessButton", goToAnchor, V2Zero, 220f, 110f, "Go", tree.GoToProcessButtonClick);
        goTo.rootRect.localScale = Vector3.zero;
        tree.goToProcessButton = goTo.rootRect;

        Button("TreeCloseButton", groupRect, P(660f, 860f), 100f, 70f, "Close", () => c.ShowWorkContentGroup(false));
        groupRect.gameObject.SetActive(false);
    }

    // ---- storage tab ----

    static readonly string[] WoodNames = { "OAK", "BIRCH", "PINE", "MAPLE", "HEVEA" };

    static WTUIProcessItemDrawer StockDrawer(string name, Transform parent, Vector2 pos)
    {
        RectTransform rect = Rect(name, parent, pos, 150f, 150f);
        WTUIProcessItemDrawer d = Kit.Add<WTUIProcessItemDrawer>(rect.gameObject);
        Img("Icon", rect, 0f, 45f, 50f, 50f);
        RectTransform group = Rect("CapacityGroup", rect, 0f, 0f, 150f, 40f);
        d.capacityCountGroupT = group;
        d.totalCountText = Text("Count", group, -40f, 0f, "0", 70f, 40f);
        d.capacityCountSeparatorText = Img("Separator", group, 0f, 0f, 6f, 36f);
        d.totalCapacityText = Text("Capacity", group, 40f, 0f, "0", 70f, 40f);
        d.typedItemsCountText = new TextMeshProUGUI[5];
        for (int i = 0; i < 5; i++)
            d.typedItemsCountText[i] = Text(WoodNames[i], rect, -60f + i * 30f, -45f, "0", 30f, 30f);
        d.filledProgressBarColor = Rgba(1f, 0.6f, 0.2f, 1f);
        d.normalProgressBarColor = Rgba(0.3f, 0.8f, 0.3f, 1f);
        d.fullFilledAnimGradient = new Gradient();
        return d;
    }

    static UIStorageListItem StorageRow(string name, Transform parent, ProcessType type, int order, Vector2 pos,
        ItemType[] inputs, ItemType[] outputs)
    {
        RectTransform itemRect = Rect(name + "Item", parent, pos, 660f, 200f);
        UIStorageListItem item = Kit.Add<UIStorageListItem>(itemRect.gameObject);
        RectTransform body = Img(name + "Row", itemRect, 0f, 0f, 660f, 200f).rectTransform;
        UIButton button = Kit.Add<UIButton>(body.gameObject);
        button.OnClickUnityEvent.AddListener(item.OnClick);

        RectTransform drawerRect = Rect("Drawer", body, 0f, 0f, 660f, 200f);
        UIProcessDrawer drawer = Kit.Add<UIProcessDrawer>(drawerRect.gameObject);
        Text("Title", drawerRect, -220f, 75f, type.ToString(), 200f, 40f);
        drawer.productionSpeedText = Text("Speed", drawerRect, 230f, 75f, "", 160f, 40f);
        drawer.progressBar = ProgressBar("Progress", drawerRect, 0f, -85f, 600f, 16f);
        drawer.inputItemDrawers = new List<UIProcessItemDrawer>();
        drawer.outputItemDrawers = new List<UIProcessItemDrawer>();
        for (int i = 0; i < inputs.Length; i++)
            drawer.inputItemDrawers.Add(StockDrawer("In_" + inputs[i], drawerRect, new Vector2(-220f + i * 160f, -5f)));
        for (int i = 0; i < outputs.Length; i++)
            drawer.outputItemDrawers.Add(StockDrawer("Out_" + outputs[i], drawerRect, new Vector2(60f + i * 160f, -5f)));

        item.state = UIStorageListItem.State.normal;
        item.drawer = drawer;
        item.miscellaneous = new StorageListItemMiscellaneous();
        item.itemOrderID = order;
        item.processType = type;
        item.mainItemTransform = itemRect;
        item.buttonBody = body;
        item.mMBodyHeight = new Vector2(200f, 360f);
        return item;
    }

    static StorageTab BuildStorageTab(Transform tabsRoot, out GameObject holder)
    {
        RectTransform holderRect = Panel("StorageTab", tabsRoot);
        holder = holderRect.gameObject;
        StorageTab tab = Kit.Add<StorageTab>(holder);
        tab.tabID = 1;
        TabSlide(tab, TabContent("StorageContent", holderRect, false));
        RectTransform list = Panel("StorageList", tab.rootRect);

        // The rows are the list's first children (their order IDs are their sibling indices); the
        // shadow mask is their sibling so it can sit just below an expanded row.
        tab.items = new List<UIStorageListItem>
        {
            StorageRow("GetBranchedLog", list, ProcessType.GET_BRANCHED_LOG, 0, P(360f, 900f),
                new ItemType[0], new[] { ItemType.BRANCHED_LOG }),
            StorageRow("CutBranchedLog", list, ProcessType.CUT_BRANCHED_LOG, 1, P(360f, 640f),
                new[] { ItemType.BRANCHED_LOG }, new[] { ItemType.LOG, ItemType.BRANCH })
        };
        Image shadow = Img("StorageShadow", list, 0f, 0f, ScreenWidth, ScreenHeight);
        shadow.color = Rgba(0f, 0f, 0f, 0f);
        tab.shadowMaskImage = shadow;
        tab.shadowMaskButton = Kit.Add<SimpleButton>(shadow.gameObject);
        shadow.gameObject.SetActive(false);
        tab.branchedLogStock = (WoodTypedStock<BranchedLogItem>)gameData.stock[0];
        return tab;
    }

    // ---- sell tab ----

    static SellItemDrawer SellDrawer(string name, Transform parent)
    {
        UIAnimButton button = Button(name, parent, V2Zero, 150f, 150f, "", null);
        SellItemDrawer d = Kit.Add<SellItemDrawer>(button.gameObject);
        d.rect = button.rootRect;
        d.image = Img("Icon", button.rootRect, 0f, 15f, 90f, 90f);
        d.countText = Text("Count", button.rootRect, 0f, -55f, "", 140f, 40f);
        button.OnClickUnityEvent.AddListener(d.HandleClick);
        return d;
    }

    static SellTab BuildSellTab(Transform tabsRoot, out GameObject holder)
    {
        RectTransform holderRect = Panel("SellTab", tabsRoot);
        holder = holderRect.gameObject;
        SellTab tab = Kit.Add<SellTab>(holder);
        Kit.Add<SellHandler>(holder);
        tab.tabID = 3;
        RectTransform contentRect = TabContent("SellContent", holderRect, false);
        tab.rootRect = contentRect;
        tab.activationObject = contentRect.gameObject;
        tab.tabsShownOffsetMin = V2Zero;
        tab.tabsShownOffsetMax = V2Zero;
        tab.tabsHiddenOffsetMin = new Vector2(ScreenWidth, 0f);
        tab.tabsHiddenOffsetMax = new Vector2(ScreenWidth, 0f);

        RectTransform grid = Rect("SellGrid", contentRect, P(360f, 1010f), 10f, 10f);
        tab.contentRoot = grid;
        tab.rowSize = 4;
        tab.baseOffset = new Vector2(-270f, 0f);
        tab.itemsOffset = new Vector2(180f, -180f);
        tab.itemSize = Vector3.one;
        tab.scrollStartDelay = 0.5f;
        tab.totalWrapTime = 3f;
        tab.growthCurve = Curve(0f, 0f, 1f, 1f);
        tab.itemDrawerPrefab = Kit.Prefab("SellItemDrawer", go =>
        {
            SellDrawer("SellItem", go.transform);
        }).transform.GetChild(0).GetComponent<SellItemDrawer>();

        // Drawers are reused by index and placed when drawn; the grid's slots are named by
        // position (slot 0 holds the item with the most stock).
        tab.cachedItemDrawers = new List<SellItemDrawer>();
        for (int i = 0; i < SellTypes.Length; i++)
        {
            SellItemDrawer d = SellDrawer("SellSlot" + i, grid);
            d.sellTab = tab;
            d.gameObject.SetActive(false);
            tab.cachedItemDrawers.Add(d);
        }
        tab.drawnItems = new List<SellItem>();
        RectTransform selection = Img("SellSelection", grid, tab.baseOffset, 165f, 165f).rectTransform;
        selection.gameObject.SetActive(false);
        tab.itemSelection = selection;

        WTSellItemDetailsDrawer details = BuildSellDetails(grid, tab);
        SimpleSIDetailsDrawer plain = Kit.Add<SimpleSIDetailsDrawer>(Rect("SellPlainDetails", grid, 0f, 0f, 10f, 10f).gameObject);
        tab.items = BuildSellItems(details, plain);

        tab.itemIcon = Img("SellIcon", contentRect, P(150f, 520f), 110f, 110f);
        tab.defaultIconSprite = NewSprite("sell_default");
        tab.itemCountText = Text("SellCountText", contentRect, P(330f, 520f).x, P(330f, 520f).y, "0x", 160f, 60f);
        tab.itemCountTextT = tab.itemCountText.transform;
        tab.totalPriceText = Text("SellPriceText", contentRect, P(530f, 520f).x, P(530f, 520f).y, "0", 160f, 60f);
        tab.totalPriceTextT = tab.totalPriceText.transform;
        tab.coinsEffectSpawn = Rect("SellCoinsSpawn", contentRect, P(360f, 320f), 10f, 10f);
        Button("SellMin", contentRect, P(110f, 400f), 110f, 80f, "Min", tab.ToMinCount);
        tab.removeItemButton = Button("SellMinus", contentRect, P(250f, 400f), 110f, 80f, "-", tab.RemoveCount);
        tab.addItemButton = Button("SellPlus", contentRect, P(470f, 400f), 110f, 80f, "+", tab.AddCount);
        Button("SellMax", contentRect, P(610f, 400f), 110f, 80f, "Max", tab.ToMaxCount);
        Button("SellButton", contentRect, P(360f, 260f), 260f, 100f, "Sell", tab.SellItemButtonPressed);
        return tab;
    }

    /// <summary>The pop-up under a wood-typed item: a button per species, in species order.</summary>
    static WTSellItemDetailsDrawer BuildSellDetails(Transform grid, SellTab tab)
    {
        RectTransform rect = Img("SellDetails", grid, 0f, -175f, 660f, 150f).rectTransform;
        WTSellItemDetailsDrawer details = Kit.Add<WTSellItemDetailsDrawer>(rect.gameObject);
        details.sellTab = tab;
        SetField(details, "mTransorm", rect);
        details.startScale = Vector3.one;
        details.rect = rect;
        details.arrowRect = Img("Arrow", rect, 0f, 85f, 30f, 20f).rectTransform;
        details.itemSelectionOutline = Img("SubSelection", rect, -240f, 0f, 125f, 125f).rectTransform;
        details.buttons = new List<WTSellItemDetailsDrawer.ItemDetailsButton>();
        for (int i = 0; i < GameData.WoodTypesCount; i++)
        {
            int id = i;
            UIAnimButton b = Button("SellWood" + WoodNames[i], rect, new Vector2(-240f + i * 120f, 0f), 110f, 120f, WoodNames[i], () => details.GetItemButtonClick(id));
            details.buttons.Add(new WTSellItemDetailsDrawer.ItemDetailsButton
            {
                woodType = (WoodType)(GameData.WoodTypesStartIndex + i),
                gameObject = b.gameObject,
                animButton = b,
                countText = Text("Count", b.rootRect, 0f, -40f, "0", 100f, 36f),
                itemIcon = Img("Icon", b.rootRect, 0f, 10f, 70f, 70f)
            });
        }
        rect.localScale = Vector3.zero;
        return details;
    }

    // ---- craft tab ----

    static CraftableItemDrawer CraftDrawer(string name, Transform parent, Vector2 pos, CraftTab tab)
    {
        UIAnimButton button = Button(name, parent, pos, 170f, 170f, "", null);
        CraftableItemDrawer d = Kit.Add<CraftableItemDrawer>(button.gameObject);
        d.button = button;
        d.rootRect = button.rootRect;
        d.rootT = button.rootRect;
        d.icon = Img("Icon", button.rootRect, 0f, 15f, 100f, 100f);
        d.itemCountText = Text("Count", button.rootRect, 0f, -60f, "x0", 150f, 40f);
        d.itemLevelRequiredText = Text("LevelRequired", button.rootRect, 0f, -60f, "", 150f, 40f);
        RectTransform lockRect = Img("Lock", button.rootRect, 55f, 55f, 50f, 50f).rectTransform;
        d.lockRect = lockRect;
        d.lockGroup = Kit.Add<CanvasGroup>(lockRect.gameObject);
        if (tab != null)
            button.OnClickUnityEvent.AddListener(d.HandleClick);
        return d;
    }

    static CraftTab BuildCraftTab(Transform tabsRoot, out GameObject holder)
    {
        RectTransform holderRect = Panel("CraftTab", tabsRoot);
        holder = holderRect.gameObject;
        CraftTab tab = Kit.Add<CraftTab>(holder);
        tab.tabID = 0;
        RectTransform contentRect = TabContent("CraftContent", holderRect, false);
        tab.rootRect = contentRect;
        tab.activationObject = contentRect.gameObject;
        tab.tabsShownOffsetMin = V2Zero;
        tab.tabsShownOffsetMax = V2Zero;
        tab.tabsHiddenOffsetMin = new Vector2(ScreenWidth, 0f);
        tab.tabsHiddenOffsetMax = new Vector2(ScreenWidth, 0f);
        tab.canvas = canvas;
        tab.canvasT = canvasRect;
        tab.craftedItemScaleCurve = Curve(0f, 1f, 0.5f, 1.3f, 1f, 0.6f);

        RectTransform grid = Rect("CraftGrid", contentRect, P(360f, 1010f), 10f, 10f);
        tab.gridRoot = grid;
        tab.items = BuildCraftItems();
        tab.itemDrawers = new List<CraftableItemDrawer>();
        for (int i = 0; i < tab.items.Count; i++)
            tab.itemDrawers.Add(CraftDrawer("CraftItem" + tab.items[i].itemType, grid, new Vector2(-200f + i * 200f, 0f), tab));
        tab.selectionRect = Img("CraftSelection", grid, new Vector2(-200f, 0f), 185f, 185f).rectTransform;
        tab.craftableItemDrawerPrefab = Kit.Prefab("CraftableItemDrawer", go =>
        {
            CraftDrawer("CraftItem", go.transform, V2Zero, null);
        }).transform.GetChild(0).GetComponent<CraftableItemDrawer>();
        tab.craftItemDrawerCopy = new List<Transform>();

        // The recipe panel: the result drawer (its body is what flies to the grid on a craft),
        // the component drawers and the batch and craft buttons.
        RectTransform result = Rect("CraftResult", contentRect, P(360f, 700f), 200f, 200f);
        CraftableItemDrawer resultDrawer = Kit.Add<CraftableItemDrawer>(result.gameObject);
        RectTransform body = Img("CraftResultBody", result, 0f, 0f, 180f, 180f).rectTransform;
        resultDrawer.rootRect = result;
        resultDrawer.rootT = body;
        resultDrawer.icon = Img("Icon", body, 0f, 15f, 110f, 110f);
        resultDrawer.itemCountText = Text("CraftResultCount", body, 0f, -65f, "x0", 150f, 40f);
        resultDrawer.itemLevelRequiredText = Text("LevelRequired", result, 0f, -120f, "", 150f, 40f);
        resultDrawer.itemLevelRequiredText.gameObject.SetActive(false);
        resultDrawer.lockRect = Img("Lock", result, 70f, 70f, 40f, 40f).rectTransform;
        resultDrawer.lockGroup = Kit.Add<CanvasGroup>(resultDrawer.lockRect.gameObject);
        resultDrawer.lockRect.gameObject.SetActive(false);
        tab.craftItemDrawer = resultDrawer;

        tab.componentDrawers = new[]
        {
            ComponentDrawer("CraftComponent0", contentRect, P(200f, 500f)),
            ComponentDrawer("CraftComponent1", contentRect, P(360f, 500f)),
            ComponentDrawer("CraftComponent2", contentRect, P(520f, 500f))
        };
        Button("CraftMinus", contentRect, P(170f, 370f), 110f, 80f, "-", () => tab.AddItem(-1));
        Button("CraftPlus", contentRect, P(550f, 370f), 110f, 80f, "+", () => tab.AddItem(1));
        Button("CraftButton", contentRect, P(360f, 260f), 260f, 100f, "Craft", tab.CraftButtonClick);
        return tab;
    }

    static GameObject BuildMainTab(Transform tabsRoot)
    {
        RectTransform holderRect = Panel("MainTab", tabsRoot);
        MainTab tab = Kit.Add<MainTab>(holderRect.gameObject);
        tab.tabID = 4;
        TabSlide(tab, TabContent("MainContent", holderRect, false));
        return holderRect.gameObject;
    }
}
