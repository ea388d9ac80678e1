/*
 * Configures one production process: its scene and display name, input and output item types,
 * unlock conditions and exp reward. The two getters map item types to stocks through the GameData
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;


    [System.Serializable]
    public class IndustrialProcess
    {
        public ProcessType processType;
        public string processSceneName;
        public string processDisplayName;
        public List<ItemType> incomingItems;
        public List<ItemType> outcomingItems;

        [Header("UnlockConditions")]
        public ProcessUnlockState unlockState;
        public int requiredLevel;
        public int unlockPrice;
        public List<CraftComponent> unlockComponents;

        [Header("Exp")]
        public int expAmountOnComplete;

        /// <summary>
        /// Returns null rather than an empty array when no items are listed; an entry is null when
        /// GameData has no stock for that type.
        /// </summary>
        public object[] GetInputItemsProcesses()
        {
            if (incomingItems == null || incomingItems.Count == 0)
                return null;

            object[] o = new object[incomingItems.Count];
            for (int i = 0; i < incomingItems.Count; i++)
            {
                o[i] = GameData.instance.GetItemStock(incomingItems[i]);
            }

            return o;
        }

        public object[] GetOutputItemsProcesses()
        {
            if (outcomingItems == null || outcomingItems.Count == 0)
                return null;

            object[] o = new object[outcomingItems.Count];
            for (int i = 0; i < outcomingItems.Count; i++)
            {
                o[i] = GameData.instance.GetItemStock(outcomingItems[i]);
            }

            return o;
        }
    }
