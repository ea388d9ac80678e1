/*
 * Builds the game's static data once and wires it into the shared managers. It creates a sprite
 * per item type, empty stocks, the six industrial processes, five skill levels, two automated
 * streams and the achievement handlers. These go into gameData, skillManager,
 * processItemsController and achievementsManager. Component, BuildSellItems and BuildCraftItems
 * all index itemSprites, which BuildData fills, so BuildData has to run before any of them.
 * BuildData itself calls only Component (through BuildProcesses); BuildSellItems and
 * BuildCraftItems are left for a caller that supplies, for sell items, the two detail drawers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game data in plain values: stocks, processes, automated streams, skill levels, sell items,
/// craft recipes and achievement handlers.
/// </summary>
public static partial class GameTree
{
    /// <summary>
    /// The sprite table is keyed only by these seven types, so Component, BuildSellItems or
    /// BuildCraftItems given any other ItemType would throw KeyNotFoundException on the dictionary
    /// lookup.
    /// </summary>
    static readonly ItemType[] AllItemTypes =
    {
        ItemType.BRANCHED_LOG, ItemType.LOG, ItemType.BRANCH, ItemType.SHORT_LOG, ItemType.BILLET, ItemType.DEBARKED_LOG, ItemType.COAL
    };

    /// <summary>
    /// Null until BuildData runs. The same instance is read by the item builders below and handed
    /// to gameData as itemTypeSprites, so both see the same sprites.
    /// </summary>
    static Dictionary<ItemType, Sprite> itemSprites;

    static void BuildData()
    {
        // A new dictionary on every call, so calling BuildData again replaces the sprites instead
        // of adding to them. The indexer assignment overwrites a repeated key rather than
        // throwing.
        itemSprites = new Dictionary<ItemType, Sprite>();
        // Each sprite is requested by the enum name; ItemType.LOG, for example, asks NewSprite for
        // "LOG".
        for (int i = 0; i < AllItemTypes.Length; i++)
            itemSprites[AllItemTypes[i]] = NewSprite(AllItemTypes[i].ToString());

        // A fresh game starts with every stock empty; the automated streams fill the branched-log
        // stock, then cut branched logs into logs and branches. Capacity is replaced on load by the
        // saved one or by defaultCapacity, so both are set alike.
        gameData.stock = new List<IItemStock>
        {
            WoodStock<BranchedLogItem>(ItemType.BRANCHED_LOG, 10),
            WoodStock<LogItem>(ItemType.LOG, 50),
            WoodStock<BranchItem>(ItemType.BRANCH, 300),
            WoodStock<ShortLogItem>(ItemType.SHORT_LOG, 100),
            WoodStock<BilletItem>(ItemType.BILLET, 200),
            WoodStock<DebarkedLog>(ItemType.DEBARKED_LOG, 50),
            SimpleStock(ItemType.COAL, 100)
        };
        // Built before the skill levels, whose PROCESS rises name processes from this list.
        gameData.processes = BuildProcesses();
        gameData.itemTypeSprites = itemSprites;
        // gameData and skillManager point at each other; both this line and the next assignment
        // are needed for the link to work both ways.
        gameData.skillManager = skillManager;

        skillManager.gameData = gameData;
        // Array order is level order: level 1 is element 0.
        skillManager.skillLevels = BuildSkillLevels();

        // The controller gets the same gameData instance, so the automated streams read and fill
        // the stocks built above.
        processItemsController.data = gameData;
        processItemsController.processStreams = new List<ProcessStream>
        {
            new ProcessStream
            {
                // Delivery has no input and one BRANCHED_LOG output. Its span value of 3 sits in
                // the same field as the cutting stream's 6, so cutting takes twice as long as
                // delivery. The cutting stream's input and output types match the CUT_BRANCHED_LOG
                // process in BuildProcesses.
                processType = ProcessType.GET_BRANCHED_LOG,
                isAutomated = true,
                supplementSpan = new TimeSpanStruct(0, 0, 0, 3, 0),
                productionHandler = new GetBranchedLogPPH(),
                productionInput = new List<ProductionItem>(),
                productionOutput = new List<ProductionItem> { new ProductionItem { itemType = ItemType.BRANCHED_LOG } }
            },
            new ProcessStream
            {
                processType = ProcessType.CUT_BRANCHED_LOG,
                isAutomated = true,
                supplementSpan = new TimeSpanStruct(0, 0, 0, 6, 0),
                productionHandler = new CutBranchedLogPPH(),
                productionInput = new List<ProductionItem> { new ProductionItem { itemType = ItemType.BRANCHED_LOG } },
                productionOutput = new List<ProductionItem>
                {
                    new ProductionItem { itemType = ItemType.LOG },
                    new ProductionItem { itemType = ItemType.BRANCH }
                }
            }
        };

        // Replaces any handler list the achievements manager held with the five handlers built
        // below.
        achievementsManager.achievementHandlers = BuildAchievements();
    }

    /// <summary>
    /// Builds a species-split stock: one zero-amount entry per wood species from
    /// WoodTypesStartIndex up to WoodTypesStartIndex + WoodTypesCount - 1. With a start of 1 and a
    /// count of 3, for example, the entries are species 1, 2 and 3. The new() constraint is what
    /// lets the loop create each T.
    /// </summary>
    static WoodTypedStock<T> WoodStock<T>(ItemType itemType, int capacity) where T : WoodTypedItem, new()
    {
        WoodTypedStock<T> stock = new WoodTypedStock<T>();
        List<T> typed = new List<T>();
        for (int w = GameData.WoodTypesStartIndex; w < GameData.WoodTypesStartIndex + GameData.WoodTypesCount; w++)
        {
            T item = new T();
            item.woodType = (WoodType)w;
            item.amount = 0;
            item.defaultAmount = 0;
            typed.Add(item);
        }
        // Fields are set by name strings, so renaming a member of the stock class is not caught by
        // the compiler.
        SetField(stock, "itemType", itemType);
        SetField(stock, "capacity", capacity);
        // Capacity and defaultCapacity start equal, so the value is the same whether a load keeps
        // the saved capacity or falls back to the default.
        SetField(stock, "defaultCapacity", capacity);
        SetField(stock, "typedStocks", typed);
        return stock;
    }

    /// <summary>
    /// Coal's stock has no per-species list, which is why Component and BuildSellItems treat COAL
    /// apart from the wood types.
    /// </summary>
    static SimpleItemStock SimpleStock(ItemType itemType, int capacity)
    {
        SimpleItemStock stock = new SimpleItemStock();
        SetField(stock, "itemType", itemType);
        SetField(stock, "capacity", capacity);
        SetField(stock, "defaultCapacity", capacity);
        return stock;
    }

    /// <summary>Takes the count from any species, named species first (none for ALL).</summary>
    static object AnyWood()
    {
        return new WoodTypedItemPickArgs(WoodType.ALL, false);
    }

    /// <summary>
    /// Builds one unlock or recipe ingredient. Coal gets null pick args because its stock is not
    /// split by species; every other type may be drawn from any species. The icon lookup requires
    /// the type to be in AllItemTypes.
    /// </summary>
    static CraftComponent Component(ItemType itemType, int count)
    {
        return new CraftComponent
        {
            itemType = itemType,
            count = count,
            iconSprite = itemSprites[itemType],
            itemPickArgs = itemType == ItemType.COAL ? null : AnyWood(),
            itemAmountArgs = null
        };
    }

    /// <summary>
    /// The scene name is the enum name, so CUT_LOG loads a scene named "CUT_LOG". The input and
    /// output arrays are copied into new lists.
    /// </summary>
    static IndustrialProcess Process(ProcessType type, string displayName, ItemType[] inputs, ItemType[] outputs,
        ProcessUnlockState state, int requiredLevel, int price, CraftComponent[] components, int exp)
    {
        return new IndustrialProcess
        {
            processType = type,
            processSceneName = type.ToString(),
            processDisplayName = displayName,
            incomingItems = new List<ItemType>(inputs),
            outcomingItems = new List<ItemType>(outputs),
            unlockState = state,
            requiredLevel = requiredLevel,
            unlockPrice = price,
            unlockComponents = new List<CraftComponent>(components),
            expAmountOnComplete = exp
        };
    }

    /// <summary>
    /// One per ProcessType. CUT_BRANCHED_LOG is open from the start; CUT_LOG waits for level 2
    /// (the first level-up), which the tutorial's second stage unlocks.
    /// </summary>
    static List<IndustrialProcess> BuildProcesses()
    {
        // Each PROCESS rise in BuildSkillLevels names the process that opens at the next level.
        // Level 1 names CUT_LOG (required level 2), level 2 names CUT_SHORT_LOG (3), level 3 names
        // DEBARKING (4) and level 4 names FURNACE_COAL (5). Unlock prices climb by 100, from 100
        // to 400. Exp per completed run is 0, 5, 8, 10, 12 and 15, so delivery itself never gives
        // exp.
        return new List<IndustrialProcess>
        {
            Process(ProcessType.GET_BRANCHED_LOG, "Branched logs delivery",
                new ItemType[0], new[] { ItemType.BRANCHED_LOG },
                ProcessUnlockState.unlocked, 1, 0, new CraftComponent[0], 0),
            Process(ProcessType.CUT_BRANCHED_LOG, "Cut branches",
                new[] { ItemType.BRANCHED_LOG }, new[] { ItemType.LOG, ItemType.BRANCH },
                ProcessUnlockState.unlocked, 1, 0, new CraftComponent[0], 5),
            Process(ProcessType.CUT_LOG, "Saw logs",
                new[] { ItemType.LOG }, new[] { ItemType.SHORT_LOG },
                ProcessUnlockState.locked_level, 2, 100, new[] { Component(ItemType.BRANCH, 5) }, 8),
            Process(ProcessType.CUT_SHORT_LOG, "Chop short logs",
                new[] { ItemType.SHORT_LOG }, new[] { ItemType.BILLET },
                ProcessUnlockState.locked_level, 3, 200, new[] { Component(ItemType.LOG, 3), Component(ItemType.SHORT_LOG, 4) }, 10),
            Process(ProcessType.DEBARKING, "Debark logs",
                new[] { ItemType.LOG }, new[] { ItemType.DEBARKED_LOG },
                ProcessUnlockState.locked_level, 4, 300, new[] { Component(ItemType.BILLET, 8) }, 12),
            Process(ProcessType.FURNACE_COAL, "Burn coal",
                new[] { ItemType.BILLET }, new[] { ItemType.COAL },
                ProcessUnlockState.locked_level, 5, 400, new[] { Component(ItemType.BILLET, 10), Component(ItemType.DEBARKED_LOG, 2) }, 15)
        };
    }

    /// <summary>
    /// attributeValue is a plain object, and nothing here checks that the tag matches the payload
    /// class, so COINS must be kept paired with CoinsSkillRiseAttribute, and so on.
    /// </summary>
    static SkillRiseAttribute Rise(SkillRiseAttributeType type, object value)
    {
        return new SkillRiseAttribute { type = type, attributeValue = value };
    }

    /// <summary>
    /// Level n is skillLevels[n - 1]. Two branch-cutting runs (5 exp each) reach level 2. The last
    /// level targets itself: SkillManager clamps to Length + 1, which would index past the array.
    /// </summary>
    static SkillLevel[] BuildSkillLevels()
    {
        // Each level starts at the exp the previous one ends at (0-10, 10-40, 40-100, 100-200,
        // 200-1000000), so there are no gaps between levels. The spans needed per level are 10,
        // 30, 60 and 100.
        return new[]
        {
            new SkillLevel
            {
                // The level-1 rewards are granted on reaching level 2. They are 100 coins, 2 gems
                // and the CUT_LOG process, whose required level is exactly 2.
                level = 1, targetLevel = 2, startExpValue = 0, endExpValue = 10,
                riseAttributes = new List<SkillRiseAttribute>
                {
                    Rise(SkillRiseAttributeType.COINS, new CoinsSkillRiseAttribute { count = 100 }),
                    Rise(SkillRiseAttributeType.GEMS, new GemsSkillRiseAttribute { count = 2 }),
                    Rise(SkillRiseAttributeType.PROCESS, new ProcessSkillRiseAttribute { processType = ProcessType.CUT_LOG })
                }
            },
            new SkillLevel
            {
                level = 2, targetLevel = 3, startExpValue = 10, endExpValue = 40,
                riseAttributes = new List<SkillRiseAttribute>
                {
                    Rise(SkillRiseAttributeType.COINS, new CoinsSkillRiseAttribute { count = 150 }),
                    Rise(SkillRiseAttributeType.CRAFT, new CraftSkillRiseAttribute { itemType = ItemType.BILLET }),
                    Rise(SkillRiseAttributeType.PROCESS, new ProcessSkillRiseAttribute { processType = ProcessType.CUT_SHORT_LOG })
                }
            },
            new SkillLevel
            {
                level = 3, targetLevel = 4, startExpValue = 40, endExpValue = 100,
                riseAttributes = new List<SkillRiseAttribute>
                {
                    Rise(SkillRiseAttributeType.COINS, new CoinsSkillRiseAttribute { count = 200 }),
                    Rise(SkillRiseAttributeType.GEMS, new GemsSkillRiseAttribute { count = 5 }),
                    Rise(SkillRiseAttributeType.PROCESS, new ProcessSkillRiseAttribute { processType = ProcessType.DEBARKING })
                }
            },
            new SkillLevel
            {
                level = 4, targetLevel = 5, startExpValue = 100, endExpValue = 200,
                riseAttributes = new List<SkillRiseAttribute>
                {
                    Rise(SkillRiseAttributeType.COINS, new CoinsSkillRiseAttribute { count = 300 }),
                    Rise(SkillRiseAttributeType.GEMS, new GemsSkillRiseAttribute { count = 10 }),
                    Rise(SkillRiseAttributeType.PROCESS, new ProcessSkillRiseAttribute { processType = ProcessType.FURNACE_COAL })
                }
            },
            new SkillLevel
            {
                level = 5, targetLevel = 5, startExpValue = 200, endExpValue = 1000000,
                riseAttributes = new List<SkillRiseAttribute>
                {
                    Rise(SkillRiseAttributeType.COINS, new CoinsSkillRiseAttribute { count = 500 })
                }
            }
        };
    }

    /// <summary>
    /// BRANCHED_LOG is absent, so it cannot be sold. COAL is the only entry without species
    /// children.
    /// </summary>
    static readonly ItemType[] SellTypes =
    {
        ItemType.LOG, ItemType.BRANCH, ItemType.SHORT_LOG, ItemType.BILLET, ItemType.DEBARKED_LOG, ItemType.COAL
    };

    /// <summary>
    /// COAL has no case of its own and falls to the default of 4, as would any other unlisted type.
    /// </summary>
    static int SellPrice(ItemType type)
    {
        switch (type)
        {
            case ItemType.LOG: return 5;
            case ItemType.BRANCH: return 1;
            case ItemType.SHORT_LOG: return 3;
            case ItemType.BILLET: return 2;
            case ItemType.DEBARKED_LOG: return 12;
            default: return 4;
        }
    }

    /// <summary>
    /// Wood-typed items draw details with a child per species (sellArgs is the boxed species,
    /// picks are strict to it); coal is a plain item.
    /// </summary>
    static List<SellItem> BuildSellItems(SellItemDetailsDrawer woodDetails, SellItemDetailsDrawer plainDetails)
    {
        // Builds one parent entry per sell type; the parent's sellArgs and stockPickArgs stay
        // null, and only its children are bound to a species.
        List<SellItem> items = new List<SellItem>();
        for (int i = 0; i < SellTypes.Length; i++)
        {
            ItemType type = SellTypes[i];
            int price = SellPrice(type);
            SellItem item = new SellItem
            {
                itemType = type,
                itemSprite = itemSprites[type],
                price = price,
                sellArgs = null,
                stockPickArgs = null,
                needsDrawDetails = type != ItemType.COAL,
                detailsDrawer = type != ItemType.COAL ? woodDetails : plainDetails,
                childItems = new List<SellItem>()
            };
            if (item.needsDrawDetails)
            {
                // Offset from zero and then shifted by the start index, which covers the same
                // species range as WoodStock.
                for (int w = 0; w < GameData.WoodTypesCount; w++)
                {
                    WoodType wood = (WoodType)(GameData.WoodTypesStartIndex + w);
                    // Child prices rise by max(1, price / 4), using integer division, for each
                    // species step. For LOG (5) the step is 1, giving 5, 6, 7, and so on. For
                    // DEBARKED_LOG (12) the step is 3, giving 12, 15, 18. For BRANCH (1), 1 / 4 is
                    // 0, so the Max keeps the step at 1.
                    item.childItems.Add(new SellItem
                    {
                        itemType = type,
                        itemSprite = item.itemSprite,
                        price = price + w * System.Math.Max(1, price / 4),
                        sellArgs = wood,
                        stockPickArgs = new WoodTypedItemPickArgs(wood, true),
                        needsDrawDetails = false,
                        detailsDrawer = plainDetails,
                        childItems = new List<SellItem>()
                    });
                }
            }
            items.Add(item);
        }
        return items;
    }

    /// <summary>
    /// Coal from branches and short logs from logs are open at level 1; billets from short logs wait
    /// for level 3 (the level-2 rise shows it as its craft reward).
    /// </summary>
    static List<CraftableItem> BuildCraftItems()
    {
        // Three recipes. Ten branches of any species make one coal, with no put args because coal
        // has no species. One log makes two short logs of a random species. One short log makes
        // four billets. Only the billet starts locked, at level 3; the other two use state none
        // with required level 1.
        return new List<CraftableItem>
        {
            new CraftableItem
            {
                itemType = ItemType.COAL, state = CraftableItemState.none, requiredLevel = 1,
                itemAmountArgs = null, itemPutArgs = null, itemName = "Coal", productionCount = 1,
                iconSprite = itemSprites[ItemType.COAL],
                components = new[] { Component(ItemType.BRANCH, 10) }
            },
            new CraftableItem
            {
                itemType = ItemType.SHORT_LOG, state = CraftableItemState.none, requiredLevel = 1,
                itemAmountArgs = null, itemPutArgs = new WoodTypedItemPutArgs(WoodType.RANDOM), itemName = "Short log",
                productionCount = 2, iconSprite = itemSprites[ItemType.SHORT_LOG],
                components = new[] { Component(ItemType.LOG, 1) }
            },
            new CraftableItem
            {
                itemType = ItemType.BILLET, state = CraftableItemState.locked_level, requiredLevel = 3,
                itemAmountArgs = null, itemPutArgs = new WoodTypedItemPutArgs(WoodType.RANDOM), itemName = "Billet",
                productionCount = 4, iconSprite = itemSprites[ItemType.BILLET],
                components = new[] { Component(ItemType.SHORT_LOG, 1) }
            }
        };
    }

    /// <summary>
    /// Wraps texts and a coins, gems and exp reward into one achievement stage.
    /// </summary>
    static AchievementProperties Stage(string headline, string description, int coins, int gems, int exp)
    {
        return new AchievementProperties
        {
            headline = headline,
            description = description,
            reward = new AchievementReward { coins = coins, gems = gems, exp = exp }
        };
    }

    /// <summary>
    /// targets needs at least three entries: with fewer, building the stages throws
    /// IndexOutOfRangeException, and entries past the third get no stage. Rewards depend only on
    /// the stage index, so every achievement pays 20/0/2, then 50/1/5, then 100/3/10 coins, gems
    /// and exp. The description appends the target, so "Collect logs:" with 5 reads "Collect logs:
    /// 5".
    /// </summary>
    static SimpleAchievementHandler Handler(Achievement type, string headline, string what, int[] targets)
    {
        SimpleAchievementHandler h = new SimpleAchievementHandler();
        h.type = type;
        h.targetValues = targets;
        h.stageProperties = new[]
        {
            Stage(headline, what + " " + targets[0], 20, 0, 2),
            Stage(headline, what + " " + targets[1], 50, 1, 5),
            Stage(headline, what + " " + targets[2], 100, 3, 10)
        };
        return h;
    }

    /// <summary>One handler per Achievement value, three stages each, the first one close.</summary>
    static List<AchievementHandler> BuildAchievements()
    {
        // The first targets are 1 or 5, so an early action can finish stage one. The branch
        // thresholds (5, 50, 200) are higher because one cut yields more branches than logs, in
        // line with the larger branch stock.
        return new List<AchievementHandler>
        {
            Handler(Achievement.COLLECT_LOG, "Lumberjack", "Collect logs:", new[] { 1, 5, 20 }),
            Handler(Achievement.COLLECT_BRANCH, "Pruner", "Cut branches:", new[] { 5, 50, 200 }),
            Handler(Achievement.DO_SAW_LOG, "Sawyer", "Saw logs:", new[] { 1, 5, 20 }),
            Handler(Achievement.CHOP_SHORTLOG, "Chopper", "Chop short logs:", new[] { 1, 5, 20 }),
            Handler(Achievement.LAUNCH_FURNACE, "Stoker", "Burn coal:", new[] { 1, 3, 10 })
        };
    }
}
