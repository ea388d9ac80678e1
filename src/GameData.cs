/*
 * Keeps the game's shared state: coin, gem, exp and exp-level totals in static fields, the list of
 * item stocks, the list of industrial processes, and lookups over them. Each value setter fires
 * its change event with old and new values before storing. The silent add methods change a value
 * without any event, and UpdateSilentAddedValue later reports the change since the last report in
 * one event. Initialize must run first: it sets the singleton, loads values and saved process
 * states from EncryptedPlayerPrefs, loads each stock and forwards its changes to
 * OnAnyStockChanged, then resolves unlock components and level-locked processes. SaveAllData
 * writes everything back and flushes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameData : SerializedMonoBehaviour
{
    private static GameData _instance;

    /// <summary>
    /// Odin shows this error unless CheckIfPrefab returns true, so the list is meant to be edited
    /// on the prefab asset rather than on a scene copy.
    /// </summary>
    [ValidateInput("CheckIfPrefab", "[ONLY PREFAB EDITING]", InfoMessageType.Error)]
    public List<IItemStock> stock;
    public List<IndustrialProcess> processes;

    public Dictionary<ItemType, Sprite> itemTypeSprites;

    /// <summary>
    /// Filled at the end of Initialize from the stocks found for BRANCHED_LOG, LOG and BRANCH; null
    /// until then.
    /// </summary>
    public static WoodTypedStock<BranchedLogItem> branchedLogStock;
    public static WoodTypedStock<LogItem> logStock;
    public static WoodTypedStock<BranchItem> branchStock;

    /// <summary>
    /// Backing values; the silent add methods write these directly, so no change event fires.
    /// </summary>
    private static int _Gems;
    private static int _ExpLevel;
    private static int _Exp;
    private static int _Coins;

    /// <summary>
    /// Each of the four setters passes (old, new) to its event before assigning, so a listener
    /// reading the property still sees the old value; the event fires even when the new value
    /// equals the old one.
    /// </summary>
    public static int Gems
    {
        get { return _Gems; }
        set
        {
            if (OnGemsChanged != null) OnGemsChanged(_Gems, value);
            _Gems = value;
        }
    }
    public static int ExpLevel
    {
        get { return _ExpLevel; }
        set
        {
            if (OnExpLevelChanged != null) OnExpLevelChanged(_ExpLevel, value);
            _ExpLevel = value;
        }
    }
    public static int Exp
    {
        get { return _Exp; }
        set
        {
            if (OnExpChanged != null) OnExpChanged(_Exp, value);
            _Exp = value;
        }
    }
    public static int Coins
    {
        get { return _Coins; }
        set {
            if (OnCoinsChanged != null) OnCoinsChanged(_Coins, value);
            _Coins = value;
        }
    }

    /// <summary>
    /// Last value reported to listeners for each total; UpdateSilentAddedValue uses it as the old
    /// value, so one event can cover several silent adds.
    /// </summary>
    private static int _CoinsCachedSilentValue;
    private static int _GemsCachedSilentValue;
    private static int _ExpCachedSilentValue;
    private static int _ExpLevelCachedSilentValue;

    public static Action<int, int> OnCoinsChanged;
    public static Action<int, int> OnExpChanged;
    public static Action<int, int> OnExpLevelChanged;
    public static Action<int, int> OnGemsChanged;

    public SkillManager skillManager;

    /// <summary>
    /// Fires one change event from the cached value to the current one, then makes the cache
    /// current. Example: cached coins 50, two silent adds of 10 and 5 bring coins to 65, and this
    /// call reports (50, 65). Any type other than COINS, GEMS or EXP falls to the exp-level branch.
    /// </summary>
    public static void UpdateSilentAddedValue(ValuesType valueType)
    {
        if(valueType == ValuesType.COINS)
        {
            if (OnCoinsChanged != null) OnCoinsChanged(_CoinsCachedSilentValue, _Coins);
            _CoinsCachedSilentValue = _Coins;
        }
        else if (valueType == ValuesType.GEMS)
        {
            if (OnGemsChanged != null) OnGemsChanged(_GemsCachedSilentValue, _Gems);
            _GemsCachedSilentValue = _Gems;
        }
        else if (valueType == ValuesType.EXP)
        {
            if (OnExpChanged != null) OnExpChanged(_ExpCachedSilentValue, _Exp);
            _ExpCachedSilentValue = _Exp;
        }
        else
        {
            if (OnExpLevelChanged != null) OnExpLevelChanged(_ExpLevelCachedSilentValue, _ExpLevel);
            _ExpLevelCachedSilentValue = _ExpLevel;
        }
    }

    /// <summary>
    /// Adds to the chosen total without firing any change event and also moves that total's cached
    /// value; anything but COINS, GEMS or EXP goes to exp level.
    /// </summary>
    public static void AddValueSilent(ValuesType valueType, int value)
    {
        if (valueType == ValuesType.COINS)
        {
            _CoinsCachedSilentValue = _Coins;
            _Coins += value;
        }
        else if (valueType == ValuesType.GEMS)
        {
            _Gems += value;
            _GemsCachedSilentValue = _Gems;
        }
        else if (valueType == ValuesType.EXP)
        {
            _Exp += value;
            _ExpCachedSilentValue = _Exp;
        }
        else
        {
            _ExpLevel += value;
            _ExpLevelCachedSilentValue = _ExpLevel;
        }
    }

    /// <summary>
    /// Unlike AddValueSilent these four leave the cache untouched, so several calls accumulate
    /// until UpdateSilentAddedValue reports them in one event.
    /// </summary>
    public static void AddCoinsValueSilent(int value)
    {
        _Coins += value;
    }

    public static void AddExpValueSilent(int value)
    {
        _Exp += value;
    }

    public static void AddExpLevelValueSilent(int value)
    {
        _ExpLevel += value;
    }

    public static void AddGemsValueSilent(int value)
    {
        _Gems += value;
    }

    /// <summary>
    /// Lazy singleton: if Initialize has not set it, loads the Management/Game resource,
    /// instantiates a copy and keeps it across scene loads; Initialize is not called on that copy
    /// here.
    /// </summary>
    public static GameData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Instantiate(Resources.Load<GameData>("Management/Game"));
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Odin inspector button that clears every saved value from the editor.
    /// </summary>
    [Button("DeleteAll PlayerPrefs", ButtonSizes.Medium)]
    private void DeleteAllPlayerPrefs()
    {
        EncryptedPlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Order matters: skillManager.Initialize sets SkillManager.instance and LoadData gives it its
    /// current level, both before the process loop asks SkillManager.GetExpLevel, which returns -1
    /// without an instance.
    /// </summary>
    public void Initialize()
    {
        _instance = this;

        skillManager.Initialize();

        LoadData();

        // Each stock loads its saved counts and gets the forwarding listener.
        for (int i = 0; i < stock.Count; i++)
        {
            stock[i].LoadData();
            stock[i].AddListener(OnAnyStockChangedInvoker);
        }

        for (int i = 0; i < processes.Count; i++)
        {
            // Processes without unlock components skip both the stock caching and the level check
            // below, so their state stays as loaded.
            if (processes[i].unlockComponents != null)
            {
                for (int j = 0; j < processes[i].unlockComponents.Count; j++)
                {
                    processes[i].unlockComponents[j].cachedStock = GetItemStock(processes[i].unlockComponents[j].itemType);
                }

                ProcessUnlockState unlockState = processes[i].unlockState;
                // A process locked only by level becomes able_to_unlock once the current level
                // reaches requiredLevel, e.g. level 3 against requiredLevel 3; the new state is
                // stored only on the next SaveAllData.
                if (unlockState == ProcessUnlockState.locked_level)
                {
                    if (SkillManager.GetExpLevel() >= processes[i].requiredLevel)
                    {
                        processes[i].unlockState = ProcessUnlockState.able_to_unlock;
                    }
                }
            }
        }

        // Reference casts: the stock registered for each of these item types must be the matching
        // WoodTypedStock type, or the cast throws; a missing stock gives null.
        branchedLogStock = (WoodTypedStock<BranchedLogItem>)GetItemStock(ItemType.BRANCHED_LOG);
        logStock = (WoodTypedStock<LogItem>)GetItemStock(ItemType.LOG);
        branchStock = (WoodTypedStock<BranchItem>)GetItemStock(ItemType.BRANCH);
    }

    /// <summary>
    /// Stocks are subscribed to the private invoker, which reads this field at call time, so
    /// listeners added here after Initialize still receive every stock change.
    /// </summary>
    public Action<StockChangedEvent> OnAnyStockChanged;

    private void OnAnyStockChangedInvoker(StockChangedEvent e)
    {
        if(OnAnyStockChanged != null)
        {
            OnAnyStockChanged(e);
        }
    }

    /// <summary>
    /// A prefab asset is not in a loaded scene, so its scene name is null; scene instances return
    /// false and show the error.
    /// </summary>
    private bool CheckIfPrefab(List<IItemStock> value)
    {
        return gameObject.scene.name == null;
    }

    /// <summary>
    /// Matches by exact stock class through IsItemTypeOf, e.g.
    /// GetItemStock&lt;SimpleItemStock&gt;() returns the first SimpleItemStock whatever its item
    /// type; default(T), null here, when none match.
    /// </summary>
    public T GetItemStock<T>() where T : IItemStock
    {
        Type target = typeof(T);
        for (int i = stock.Count, j = 0; j < i; j++)
        {
            if (stock[j].IsItemTypeOf(target))
            {
                return (T)stock[j];
            }
        }
        return default(T);
    }

    /// <summary>
    /// First process with the given type, or null.
    /// </summary>
    public IndustrialProcess GetIndustrialProcess(ProcessType processType)
    {
        for (int i = 0; i < processes.Count; i++)
        {
            if (processes[i].processType == processType)
            {
                return processes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First stock whose item type matches, or null; Initialize, IndustrialProcess and the putitem
    /// command all resolve stocks this way.
    /// </summary>
    public IItemStock GetItemStock(ItemType itemType)
    {
        for (int i = 0; i < stock.Count; i++)
        {
            if(stock[i].GetItemType() == itemType)
            {
                return stock[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Goes through the public setters, so each value fires its change event on load; defaults are
    /// 50 coins, 0 exp, level 1 and 0 gems. Each cache is then set to the loaded value so the next
    /// UpdateSilentAddedValue starts from it.
    /// </summary>
    private void LoadData()
    {
        Coins = EncryptedPlayerPrefs.GetInt("coins", 50);
        _CoinsCachedSilentValue = Coins;
        Exp = EncryptedPlayerPrefs.GetInt("exp", 0);
        _ExpCachedSilentValue = Exp;
        ExpLevel = EncryptedPlayerPrefs.GetInt("expLevel", 1);
        _ExpLevelCachedSilentValue = ExpLevel;
        Gems = EncryptedPlayerPrefs.GetInt("gems", 0);
        _GemsCachedSilentValue = Gems;

        // Unlock state is stored per process as an int under '<processType>_UNLOCK'; with no saved
        // entry the inspector value stays.
        for (int i = 0; i < processes.Count; i++)
        {
            processes[i].unlockState =
                (ProcessUnlockState) EncryptedPlayerPrefs.GetInt(processes[i].processType + "_UNLOCK",
                    (int) processes[i].unlockState);
        }

        // Runs last because SkillManager.LoadData reads ExpLevel and only then subscribes to
        // OnExpChanged, so loading exp above does not raise a level notice.
        skillManager.LoadData();
    }

    /// <summary>
    /// Every value, process state, stock and achievement is written first, and the single Save call
    /// at the end flushes them together.
    /// </summary>
    public void SaveAllData()
    {
        EncryptedPlayerPrefs.SetInt("coins", Coins, true);
        EncryptedPlayerPrefs.SetInt("exp", Exp, true);
        EncryptedPlayerPrefs.SetInt("expLevel", ExpLevel, true);
        EncryptedPlayerPrefs.SetInt("gems", Gems, true);
        Debug.Log(Coins + " " + Exp + " " + ExpLevel + " " + Gems);

        for (int i = 0; i < processes.Count; i++)
        {
            EncryptedPlayerPrefs.SetInt(processes[i].processType + "_UNLOCK", (int)processes[i].unlockState, true);
        }

        for (int i = 0; i < stock.Count; i++)
        {
            stock[i].SaveData();
        }

        AchievementsManager.instance.SaveData();

        EncryptedPlayerPrefs.Save();
    }

    /// <summary>
    /// Appends '_STOCK'; ItemTypeFromStock reverses this by cutting at the last underscore, so
    /// BRANCHED_LOG gives BRANCHED_LOG_STOCK and back. Enum.Parse throws for names that are not
    /// ItemType members.
    /// </summary>
    public static string StockName(ItemType item)
    {
        return item + "_STOCK";
    }

    public static ItemType ItemTypeFromStock(string stockName)
    {
        return (ItemType)Enum.Parse(typeof(ItemType), stockName.Substring(0, stockName.LastIndexOf('_')));
    }

    public static ItemType ItemTypeFromName(string itemTypeName)
    {
        return (ItemType)Enum.Parse(typeof(ItemType), itemTypeName);
    }

    /// <summary>
    /// Uniform over wood type values 3 to 7, since Random.Range with ints excludes the upper bound;
    /// a call with no arguments binds here, not to the overload with the optional array.
    /// </summary>
    public static WoodType GetRandomWoodType()
    {
        return (WoodType)Random.Range(3, 3 + 5);
    }

    /// <summary>
    /// chances holds one entry per wood type 3 to 7, matched to woodTypes by index; when null, the
    /// defaults give 10 and 8 to the first two types and 0 to the other three.
    /// </summary>
    public static WoodType GetRandomWoodType(int[] chances = null)
    {//Length = 5
        int[] woodTypes = new int[5];
        for (int i = 0; i < woodTypes.Length; i++)
        {
            woodTypes[i] = 3 + i;
        }
        if (chances == null)
        {
            chances = new int[5];
            chances[0] = 10;
            chances[1] = 8;
            chances[2] = 0;
            chances[3] = 0;
            chances[4] = 0;
        }
        return (WoodType)FUtils.GetValueWithChance(woodTypes, chances);
    }

    /// <summary>
    /// The same 5 and 3 appear as literals in GetRandomWoodType and in WoodTypedStock's save and
    /// load loops, so changing these constants alone does not change those.
    /// </summary>
    public const int WoodTypesCount = 5;
    public const int WoodTypesStartIndex = 3;

    /// <summary>
    /// Debug console command: putitem &lt;itemType&gt; &lt;args&gt; &lt;count&gt;, with names
    /// parsed case-insensitively. An args value of 0 means no put arguments; any other value is
    /// read as a wood type name, used only when the stock's runtime type name contains WoodTyped
    /// and ignored for other stocks.
    /// </summary>
    [IngameDebugConsole.ConsoleMethod("putitem", "Adds items to stock")]
    public static void PutItemCommand(string itemType, string args, int count)
    {
        ItemType it = (ItemType) Enum.Parse(typeof (ItemType), itemType, true);
        IItemStock stock = instance.GetItemStock(it);
        object objArgs = null;
        if (args == "0")
        {
            objArgs = null;
        }
        else
        {
            if (stock.GetType().ToString().Contains("WoodTyped"))
            {
                objArgs = new WoodTypedItemPutArgs((WoodType) Enum.Parse(typeof (WoodType), args, true));
            }
        }

        stock.Put(count, objArgs);
    }

    /// <summary>
    /// Debug console command: addv &lt;valueType&gt; &lt;count&gt;, parsing the value type
    /// case-insensitively and passing the change to FXManager with a fixed screen position.
    /// </summary>
    [IngameDebugConsole.ConsoleMethod("addv", "Adds values")]
    public static void AddValues(string valueType, int count)
    {
        FXManager.instance.AddValuesWithAnimationScreenSpace((ValuesType)Enum.Parse(typeof(ValuesType), valueType, true), count, new Vector2(0.2f, 0.2f));
    }
}

/// <summary>
/// Payload sent to stock listeners and OnAnyStockChanged; both counts are stock-wide totals, and
/// the stocks shown here leave args null.
/// </summary>
public class StockChangedEvent
{
    public ItemType itemType;
    public int previousCount, newCount;
    public object args;
}
