/*
 * Defines wood item classes that all share WoodTypedItem's fields: a wood type, an amount, and a
 * defaultAmount used when no saved amount exists. The subclasses add only constructors, and their
 * third constructor argument is ignored.
 */
using UnityEngine;


    public class BranchItem : WoodTypedItem
    {
        public BranchItem() : base()
        {

        }

        public BranchItem(WoodType w, int a, int c) : base(w, a)
        {
        }
    }

    public class BilletItem : WoodTypedItem
    {
        public BilletItem() : base()
        {

        }

        public BilletItem(WoodType w, int a, int c) : base(w, a)
        {
        }
    }

    public class LogItem : WoodTypedItem
    {
        public LogItem() : base()
        {

        }

        public LogItem(WoodType w, int a, int c) : base(w, a)
        {
        }
    }

    public class BranchedLogItem : WoodTypedItem
    {
        public BranchedLogItem() : base()
        {

        }

        public BranchedLogItem(WoodType w, int a, int c) : base(w, a)
        {
        }
    }

    public class ShortLogItem : WoodTypedItem
    {
        public ShortLogItem() : base()
        {

        }

        public ShortLogItem(WoodType w, int a, int c) : base(w, a)
        {
        }
    }

    public class DebarkedLog : WoodTypedItem
    {
        public DebarkedLog() : base()
        {

        }

        public DebarkedLog(WoodType w, int a, int c) : base(w, a)
        {
        }
    }

    public class WoodTypedItem
    {
        public WoodType woodType;
        public int amount;
        /// <summary>
        /// Read by WoodTypedStock.LoadData as the fallback amount for this entry's type.
        /// </summary>
        public int defaultAmount;

        public WoodTypedItem()
        {
        }

        public WoodTypedItem(WoodType w, int a)
        {
            woodType = w;
            amount = a;
        }

        /// <summary>
        /// Lets generic code build a T through the new() constraint, since it cannot call the
        /// two-argument constructor; WoodTypedStock.Pick uses it for the item lists it returns.
        /// </summary>
        public static K GetObject<K>(WoodType w, int a) where K : WoodTypedItem, new()
        {
            K item = new K();
            item.woodType = w;
            item.amount = a;
            return item;
        }
    }
