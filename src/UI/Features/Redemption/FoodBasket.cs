/*
 * Keeps one transaction's benefit balances by category and subcategory, and decides which balance
 * each scanned unit draws on as items are added or voided. The constructor copies the starting
 * balances into a remaining list. TryAdd and the void methods decrement or restore that list,
 * while the starting list stays untouched as the base that replays begin from. Each accepted add
 * records one transaction item plus one applied entry per unit. When the exact subcategory is
 * short but a "000" balance could cover the gap, a permutation search moves every affected applied
 * entry between the two balances. Utilization, ClaimFileLines and the amount properties report
 * totals from the applied and transaction lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoliSYSTEMS.WSPI;
using UI.Infrastructure;

namespace UI.Features.Redemption
{
    public class FoodBasket
    {
        readonly log4net.ILog log = log4net.LogManager.GetLogger("FoodBasket");
        #region Constants

        /// <summary>
        /// Subcategory code of the category-wide balance that items flagged hasBroadbandItem may
        /// draw on when their own subcategory balance is missing or short.
        /// </summary>
        private const string BROADBAND_ITEM_SUBCATEGORY = "000";

        #endregion
        #region Private classes
        /// <summary>
        /// One applied unit, or a candidate unit during a search; appliedItems holds one of these
        /// per unit of each accepted add.
        /// </summary>
        private class TempWICItem : ICloneable, IComparable<TempWICItem>
        {
            #region Properties
            public string CategoryCode { get; set; }
            public string SubcategoryCode { get; set; }
            /// <summary>
            /// For category "19" the measure adds the per-unit surcharge, so BenefitQuantity 4.00
            /// with Surcharge 0.20 counts as 4.20; other categories use BenefitQuantity alone.
            /// TrySubset balance checks and the Utilization and ClaimFileLines sums all read this
            /// value.
            /// </summary>
            public decimal Units
            {
                get
                {
                    if ("19".Equals(CategoryCode))
                    {
                        return BenefitQuantity + this.Surcharge;
                    }
                    else
                    {
                        return BenefitQuantity;
                    }
                }
            }
            public decimal BenefitQuantity { get; set; }
            /// <summary>
            /// Set true once the entry is saved to appliedItems; TryAggresiveRedemption uses false
            /// to pick out the new units among the clones.
            /// </summary>
            public bool Applied { get; set; }
            public bool HasBroadbandItem { get; set; }
            /// <summary>
            /// Whether this unit is charged against the "000" balance instead of its own
            /// subcategory; reporting then lists it under subcategory "000".
            /// </summary>
            public bool AppliedOnBroadband { get; set; }
            public TransactionItem TransactionItem { get; set; }
            /// <summary>
            /// Set only by Clone, to the entry that was cloned; ReplaceAppliedItems uses it to find
            /// the slot the clone takes over, and new search entries leave it null.
            /// </summary>
            public TempWICItem OriginalItem { get; set; }
            /// <summary>
            /// False while TransactionItem is null, so a new unit not yet linked to a transaction
            /// item counts as priced and consumes balance in TrySubset.
            /// </summary>
            public bool IsZeroPrice
            {
                get
                {
                    return TransactionItem != null && TransactionItem.ItemPrice == 0;
                }
            }
            public decimal Surcharge { get; set; }

            #endregion

            #region Public methods
            /// <summary>
            /// Shallow copy: the TransactionItem reference is shared, so void code can still match
            /// clones to a transaction item by reference, while flag changes on the clone leave the
            /// original alone until it is swapped in.
            /// </summary>
            public object Clone()
            {
                TempWICItem item = new TempWICItem()
                {
                    CategoryCode = this.CategoryCode,
                    SubcategoryCode = this.SubcategoryCode,
                    BenefitQuantity = this.BenefitQuantity,
                    Applied = this.Applied,
                    HasBroadbandItem = this.HasBroadbandItem,
                    AppliedOnBroadband = this.AppliedOnBroadband,
                    Surcharge = this.Surcharge,
                    TransactionItem = this.TransactionItem,
                    OriginalItem = this
                };

                return item;
            }

            #endregion

            #region IComparable<TempWICItem> Members

            /// <summary>
            /// Same ordering as the typed overload; a null or non-TempWICItem argument gives 1,
            /// placing this instance after it.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj != null)
                {
                    if (obj is TempWICItem)
                    {
                        TempWICItem tempItem = obj as TempWICItem;

                        int compare;

                        compare = this.CategoryCode.CompareTo(tempItem.CategoryCode);
                        if (compare != 0)
                        {
                            return compare;
                        }
                        compare = this.SubcategoryCode.CompareTo(tempItem.SubcategoryCode);
                        if (compare != 0)
                        {
                            return compare;
                        }
                        return this.Units.CompareTo(tempItem.Units);
                    }
                }
                return 1;
            }

            #endregion

            #region IComparable<TempWICItem> Members

            /// <summary>
            /// Orders by category code, then subcategory code, then Units; e.g. two entries in
            /// category 19 subcategory 001 with Units 2 and 3 give -1 from the first. A null
            /// argument gives 1.
            /// </summary>
            public int CompareTo(TempWICItem other)
            {
                if (other != null)
                {
                    int compare;

                    compare = this.CategoryCode.CompareTo(other.CategoryCode);
                    if (compare != 0)
                    {
                        return compare;
                    }
                    compare = this.SubcategoryCode.CompareTo(other.SubcategoryCode);
                    if (compare != 0)
                    {
                        return compare;
                    }
                    return this.Units.CompareTo(other.Units);
                }
                return 1;
            }

            #endregion
        }

        /// <summary>
        /// One per accepted add; the applied units of that add all point at it, and voiding finds
        /// them through this reference.
        /// </summary>
        public class TransactionItem
        {
            #region Properties
            public decimal UPCPLU { get; set; }
            public decimal ItemNumber { get; set; }
            public string ItemDescription { get; set; }
            public string StoreItemDescription { get; set; }
            public string CategoryCode { get; set; }
            public string CategoryDescription { get; set; }
            public string SubcategoryCode { get; set; }
            public string SubcategoryDescription { get; set; }
            public string BroadbandSubcategoryDescription { get; set; }
            public decimal ItemPrice { get; set; }
            /// <summary>
            /// Number of units scanned in the add; VoidMultiplier counts how many of them have been
            /// voided so far.
            /// </summary>
            public int Multiplier { get; set; }
            public int VoidMultiplier { get; set; } 
            #endregion
        }

        /// <summary>
        /// One reporting line per group built in ClaimFileLines.
        /// </summary>
        public class ClaimFileLine
        {
            #region Properties
            public decimal ItemNumber { get; set; }
            public string ItemDescription { get; set; }
            public decimal UPCPLU { get; set; }
            public string CategoryCode { get; set; }
            public string CategoryDescription { get; set; }
            public string SubcategoryCode { get; set; }
            public string SubcategoryDescription { get; set; }
            /// <summary>
            /// Sum of the group's Units, while PurchaseQuantity is the count of applied units in
            /// the group.
            /// </summary>
            public decimal PurchaseUnits { get; set; }
            public decimal PurchaseQuantity { get; set; }
            public decimal ItemPrice { get; set; }

            #endregion
        }

        /// <summary>
        /// Outcome of one replay: copies of the specific and "000" balances with what is left after
        /// placing every unit, each null when availableItems has no such entry.
        /// </summary>
        private class AggresiveRedemptionResult
        {
            #region Properties
            public WICItemStructure SpecificItem { get; set; }
            public WICItemStructure BroadbandItem { get; set; }

            #endregion
            #region Internal methods

            /// <summary>
            /// Prefers the ordering that leaves more "000" units, falling back to more specific
            /// units when there is no "000" entry. Both results come from TrySubset on the same
            /// category and subcategory, so they have a "000" entry or lack it together. E.g. "000"
            /// left 3 against 1 gives true.
            /// </summary>
            internal bool IsBestOf(AggresiveRedemptionResult otherResult)
            {
                if (this.BroadbandItem != null)
                {
                    return this.BroadbandItem.Units > otherResult.BroadbandItem.Units;
                }
                return this.SpecificItem.Units > otherResult.SpecificItem.Units;
            } 
            #endregion
        }

        public enum AddItemResult
        {
            /// <summary>
            /// NoBalanceRemains means no matching balance entry; BalanceExeeded means entries exist
            /// but cannot hold the requested units.
            /// </summary>
            ItemNotFound,
            BalanceExeeded,
            NoBalanceRemains,
            OK
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Starting balances, never decremented here; replays and void resets read full amounts
        /// from it.
        /// </summary>
        private List<WICItemStructure> availableItems;
        /// <summary>
        /// Live balances that adds decrement and voids restore; entries may be swapped for replay
        /// results, so references to them go stale after a search.
        /// </summary>
        private List<WICItemStructure> remainingItems;
        /// <summary>
        /// One entry per applied unit, in add order, each linked to its TransactionItem.
        /// </summary>
        private List<TempWICItem> appliedItems;
        /// <summary>
        /// Accepted adds in order; VoidItem's order argument indexes this list.
        /// </summary>
        private List<TransactionItem> transactionItems;
        /// <summary>
        /// Rate applied to item price to get the per-unit surcharge.
        /// </summary>
        private decimal _surcharge;
        #endregion

        #region Construction

        /// <summary>
        /// Stores the caller's list as availableItems and builds remainingItems from new
        /// WICItemStructure copies, so decrementing remaining units leaves the starting balances
        /// intact.
        /// </summary>
        public FoodBasket(List<WICItemStructure> availableItems, decimal surcharge)
        {
            log.Info("=== Initializing FoodBasket ===");
            log.Info("Available items:");
            availableItems.ForEach(i => log.InfoFormat("Cat/Subcat: {0}/{1} - Units: {2}",i.CategoryCode, i.SubCategoryCode, i.Units));
            this.appliedItems = new List<TempWICItem>();
            this.availableItems = availableItems;
            this.remainingItems = new List<WICItemStructure>(availableItems.Count);
            this.availableItems.ForEach(i => this.remainingItems.Add(new WICItemStructure(i.CategoryCode, i.SubCategoryCode, i.Units)));
            this.transactionItems = new List<TransactionItem>();
            log.Info("Surcharge: " + surcharge);
            _surcharge = surcharge;
        }

        /// <summary>
        /// availableItems is the caller's list itself, so this empties that list too.
        /// </summary>
        public void Clear()
        {
            this.availableItems.Clear();
            this.remainingItems.Clear();
            this.appliedItems.Clear();
            this.transactionItems.Clear();
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Returns the internal list itself, so callers see current units, not a snapshot.
        /// </summary>
        public IEnumerable<WICItemStructure> RemainingItems
        {
            get { return this.remainingItems; }
        }

        public IEnumerable<TransactionItem> TransactionItems
        {
            get
            {
                return this.transactionItems;
            }
        }

        /// <summary>
        /// Groups priced units by category plus effective subcategory ("000" when applied on
        /// broadband) and sums Units. The key is split as 2 characters then 3, so category "19"
        /// with a unit applied on broadband gives key "19000" and entry ("19", "000"). Zero-price
        /// units are left out.
        /// </summary>
        public IEnumerable<WICItemStructure> Utilization
        {
            get
            {
                List<WICItemStructure> result = new List<WICItemStructure>(this.appliedItems.Count);
                IEnumerable<IGrouping<string, decimal>> utilization = 
                    this.appliedItems.Where(l => !l.IsZeroPrice).GroupBy(item => item.CategoryCode + (item.AppliedOnBroadband ? BROADBAND_ITEM_SUBCATEGORY : item.SubcategoryCode), item => item.Units);
                foreach (var gp in utilization)
                {
                    decimal sum = 0;
                    foreach (var item in gp)
                    {
                        sum += item;
                    }
                    result.Add(new WICItemStructure(gp.Key.Substring(0, 2), gp.Key.Substring(2, 3), sum));
                }
                return result;
            }
        }

        /// <summary>
        /// Builds one claim line per distinct UPC, category, effective subcategory and price; the
        /// price is formatted "00000000.00", so 3.5 becomes "00000003.50". Separate adds of the
        /// same UPC at the same price merge into one line. Zero-price units are included here,
        /// unlike Utilization.
        /// </summary>
        public IEnumerable<ClaimFileLine> ClaimFileLines
        {
            get
            {
                List<ClaimFileLine> result = new List<ClaimFileLine>(this.appliedItems.Count);
                IEnumerable<IGrouping<string, TempWICItem>> utilization =
                    this.appliedItems.GroupBy(item => {
                            return item.TransactionItem.UPCPLU.ToString() + item.CategoryCode + (item.AppliedOnBroadband ? BROADBAND_ITEM_SUBCATEGORY : item.SubcategoryCode) + item.TransactionItem.ItemPrice.ToString("00000000.00");
                        },
                             item => item);
                int qtyCount;
                decimal sum;
                decimal upcplu;
                decimal itemPrice;
                decimal itemNumber;
                string itemDescription;
                string categoryCode;
                string categoryDescription;
                string subcategory;
                string subcategoryDescription;
                foreach (var gp in utilization)
                {
                    qtyCount = 0;
                    sum = 0;
                    upcplu = 0;
                    itemPrice = 0;
                    itemNumber = 0;
                    itemDescription = null;
                    categoryCode = null;
                    categoryDescription = null;
                    subcategory = null;
                    subcategoryDescription = null;
                    // Every unit in a group has the same price, and so the same derived surcharge;
                    // the fields are simply taken from the last unit. PurchaseQuantity counts
                    // units and PurchaseUnits sums their Units.
                    foreach (var item in gp)
                    {
                        upcplu = item.TransactionItem.UPCPLU;
                        itemPrice = item.TransactionItem.ItemPrice + item.Surcharge;
                        itemNumber = item.TransactionItem.ItemNumber;
                        itemDescription = item.TransactionItem.ItemDescription;
                        qtyCount++;
                        sum += item.Units;
                        categoryCode = item.CategoryCode;
                        categoryDescription = item.TransactionItem.CategoryDescription;
                        subcategory = item.AppliedOnBroadband ? BROADBAND_ITEM_SUBCATEGORY : item.SubcategoryCode;
                        subcategoryDescription = item.AppliedOnBroadband ? item.TransactionItem.BroadbandSubcategoryDescription : item.TransactionItem.SubcategoryDescription;
                    }
                    result.Add(new ClaimFileLine 
                    { 
                        UPCPLU = upcplu,                       
                        PurchaseQuantity = qtyCount, 
                        PurchaseUnits = sum, 
                        CategoryCode = categoryCode, 
                        CategoryDescription=categoryDescription ,
                        SubcategoryCode = subcategory, 
                        SubcategoryDescription=subcategoryDescription,
                        ItemPrice = itemPrice,
                        ItemNumber = itemNumber,
                        ItemDescription = itemDescription
                    });
                }
                return result;
            }
        }
        /// <summary>
        /// Price times units still active, e.g. 2.50 × (3 − 1) = 5.00; surcharges are not included.
        /// </summary>
        public decimal TransactionAmount
        {
            get
            {
                return (from i in this.TransactionItems
                       select i.ItemPrice * (i.Multiplier - i.VoidMultiplier)).Sum();
            }
        }
        /// <summary>
        /// Voided units are removed from appliedItems, so only active units contribute.
        /// </summary>
        public decimal SurchargeAmount
        {
            get
            {
                return this.appliedItems.Sum(i => i.Surcharge);
            }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Checks, in order: any matching balance; the exact subcategory alone; the "000" balance
        /// alone when the exact entry is gone; and finally a re-arrangement of all units across
        /// both balances. Each success records one TransactionItem and one applied unit per
        /// multiplicity.
        /// </summary>
        public AddItemResult TryAdd(decimal upcplu,
                                    string itemDescription, 
                                    string storeItemDescription,
                                    string categoryCode, 
                                    string categoryDescription, 
                                    string subcategoryCode, 
                                    string subcategoryDescription,
                                    string broadbandSubcategoryDescription,  
                                    decimal benefitQuantity, 
                                    int multiplicity, 
                                    decimal itemNumber,
                                    decimal itemPrice,
                                    bool hasBroadbandItem)
        {
            log.Info("TryAdd+");
            log.InfoFormat("Parameters: upcplu={0}, itemDescription={1}, storeItemDescription={2}, categoryCode={3}, categoryDescription={4}, subcategoryCode={5}, subcategoryDescription={6}, broadbandSubcategoryDescription={7}, benefitQuantity={8}, multiplicity={9}, itemNumber={10}, itemPrice={11}, hasBroadbandItem={12}",
                upcplu,
                itemDescription,
                storeItemDescription,
                categoryCode,
                categoryDescription,
                subcategoryCode,
                subcategoryDescription,
                broadbandSubcategoryDescription,
                benefitQuantity,
                multiplicity,
                itemNumber,
                itemPrice,
                hasBroadbandItem);

            // Deferred query over remainingItems, re-run by each Count, FirstOrDefault and Sum
            // below; the "000" entry counts only when hasBroadbandItem is true.
            var candidates = from i in this.remainingItems
                             where i.CategoryCode.Equals(categoryCode)
                                && (i.SubCategoryCode.Equals(subcategoryCode)
                                        || (hasBroadbandItem && i.SubCategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY)))
                             select i;
            log.InfoFormat("Candidates count: {0}", candidates.Count());

            #region No balance remains in this category and subcategory
            if (candidates.Count() == 0)
            {
                return AddItemResult.NoBalanceRemains;
            }
            #endregion

            // The exact-subcategory entry, or null when only the "000" entry matched.
            WICItemStructure candidate = candidates.FirstOrDefault(i => i.SubCategoryCode.Equals(subcategoryCode));

            // Category "19" is measured by price plus surcharge instead of benefitQuantity. E.g.
            // price 4.00 at rate 0.05 gives surcharge 0.20, so each unit needs 4.20 and a
            // multiplicity of 2 needs 8.40.
            decimal itemSurcharge = GetItemSurcharge(itemPrice);
            decimal offendingQuantity = benefitQuantity;
            if (categoryCode.Equals("19"))
            {
                offendingQuantity = itemPrice + itemSurcharge;
            }

            #region Specific item found and units is enough
            // Zero-price items are accepted whenever the exact entry exists and deduct nothing,
            // but are still recorded as applied units.
            if (candidate != null && (itemPrice==0 || candidate.Units >= offendingQuantity * multiplicity))
            {
                log.InfoFormat("Candidate.Units ({2}) >= benefitQuantity ({0}) * multiplicity ({1})", offendingQuantity, multiplicity, candidate.Units);
                log.InfoFormat("Candidate Qty: {0}. Cat/Subcat: {1}/{2}", candidate.Units, candidate.CategoryCode, candidate.SubCategoryCode);
                if(itemPrice > 0)
                    candidate.Units -= offendingQuantity * multiplicity;                
                this.SaveAppliedItem(upcplu,
                                     hasBroadbandItem,
                                     false,
                                     categoryCode,
                                     categoryDescription,
                                     subcategoryCode,
                                     subcategoryDescription,
                                     broadbandSubcategoryDescription,
                                     benefitQuantity,
                                     multiplicity,
                                     itemNumber,
                                     itemDescription,
                                     storeItemDescription,
                                     itemPrice);
                log.InfoFormat("Returning AddItemResult.OK");
                log.InfoFormat("TryAdd-");
                return AddItemResult.OK;
            }
            #endregion

            #region Not enough. If subcategory is -000- then not enough balance
            // An item whose own subcategory is "000" has no other balance to fall back on.
            if (subcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY))
            {
                log.Info("BalanceExeeded");
                log.Info("TryAdd-");
                return AddItemResult.BalanceExeeded;
            }
            #endregion

            #region Specific item not available but there's a -000- !
            // The exact entry is gone, so the item can only be charged to the "000" balance; it is
            // recorded with appliedOnBroadband true.
            if (!this.remainingItems.Any(i => i.CategoryCode.Equals(categoryCode) && i.SubCategoryCode.Equals(subcategoryCode)))
            {
                WICItemStructure broadbandCandidate = this.remainingItems.FirstOrDefault(i => i.CategoryCode.Equals(categoryCode) && i.SubCategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY));
                if (broadbandCandidate == null)
                {
                    return AddItemResult.NoBalanceRemains;
                }
                if (itemPrice == 0 || broadbandCandidate.Units >= offendingQuantity * multiplicity)
                {
                    if(itemPrice > 0)
                        broadbandCandidate.Units -= offendingQuantity * multiplicity;
                    this.SaveAppliedItem(upcplu,
                                         hasBroadbandItem,
                                         true,
                                         categoryCode,
                                         categoryDescription,
                                         subcategoryCode,
                                         subcategoryDescription,
                                         broadbandSubcategoryDescription,
                                         benefitQuantity,
                                         multiplicity, 
                                         itemNumber,
                                         itemDescription,
                                         storeItemDescription,
                                         itemPrice);
                    return AddItemResult.OK;
                }

                return AddItemResult.BalanceExeeded;
            }
            #endregion

            #region Seems we are going to do an aggresive redemption
            // The pooled total must cover the request before the search runs, though each unit
            // must still fit whole into one balance. E.g. exact 2 and "000" 3 give 5 ≥ 2 × 2, so
            // the search runs; with hasBroadbandItem false the sum is just 2 and the add fails.
            if (candidates.Sum(i => i.Units) >= offendingQuantity * multiplicity)
            {
                log.Info("Trying AggresiveRedemption");
                return this.TryAggresiveRedemption(upcplu, 
                                                   hasBroadbandItem, 
                                                   categoryCode, 
                                                   categoryDescription, 
                                                   subcategoryCode, 
                                                   subcategoryDescription, 
                                                   broadbandSubcategoryDescription, 
                                                   benefitQuantity, 
                                                   multiplicity,
                                                   itemNumber,
                                                   itemDescription,
                                                   storeItemDescription,
                                                   itemPrice);
            }
            #endregion

            #region Not enough balance
            log.Info("BalanceExeeded");
            log.Info("TryAdd-");
            return AddItemResult.BalanceExeeded;
            #endregion
        }

        /// <summary>
        /// order indexes transactionItems; an index past the end returns without change.
        /// multiplicity may not exceed the units still active, so Multiplier 3 with VoidMultiplier
        /// 1 allows at most 2.
        /// </summary>
        public void VoidItem(int order, int multiplicity)
        {
            if (this.transactionItems.Count - 1 < order)
                return;
            TransactionItem trxItem = this.transactionItems[order];

            if(trxItem.Multiplier - trxItem.VoidMultiplier < multiplicity)
                throw new Exception("Item cannot be voided");

            if (trxItem.SubcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY))
            {
                this.VoidBroadbandItem(trxItem, multiplicity);
            }
            else
            {
                this.VoidNonBroadbandItem(trxItem, multiplicity);
            }
        }

        /// <summary>
        /// Takes the voided units out of the set of units sharing this subcategory and the "000"
        /// balance, then replays the rest from full balances. With no units left, both balances are
        /// reset to their starting amounts.
        /// </summary>
        private void VoidNonBroadbandItem(TransactionItem trxItem, int multiplicity)
        {
            List<TempWICItem> voidedItems = new List<TempWICItem>();
            List<TempWICItem> items = new List<TempWICItem>();

            WICItemStructure itemToVoid;
            
            // Clones every unit that may draw on either balance, so the search can change flags
            // without touching appliedItems until it succeeds.
            this.appliedItems.Where(ai => ai.CategoryCode.Equals(trxItem.CategoryCode) 
                                            && (ai.SubcategoryCode.Equals(trxItem.SubcategoryCode) 
                                                || ai.SubcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY)
                                                || ai.AppliedOnBroadband)).ToList().ForEach(i => {
                items.Add((TempWICItem)i.Clone());
            }); // Clone applied item

            // Picks up to multiplicity clones belonging to this transaction item, in appliedItems
            // order.
            int m = multiplicity; // Clone multiplicity
            items.ForEach(i =>
            {
                if (m > 0 && i.TransactionItem == trxItem)
                {
                    voidedItems.Add(i);
                    m--;
                }
            }); // Remove method will break the loop...
            // Removal happens after the ForEach, since changing a list while it is being
            // enumerated throws.
            voidedItems.ForEach(i => items.Remove(i));

            if (items.Count > 0)
            {              
                // Replays the remaining units from full balances and replaces the remaining
                // entries; an exception is raised if no ordering fits them.
                if (!this.TryAggresiveRedemption(trxItem.CategoryCode, trxItem.SubcategoryCode, items))
                {
                    throw new Exception("Unexpected error when trying to void the item.");
                }
                // Swaps each clone into its original's slot, carrying the re-assigned
                // AppliedOnBroadband flags.
                this.ReplaceAppliedItems(items);
            }
            else
            {
                // No units remain on either balance, so each is restored to its starting amount
                // from availableItems.
                itemToVoid = this.remainingItems.FirstOrDefault(i => i.CategoryCode.Equals(trxItem.CategoryCode) && i.SubCategoryCode.Equals(trxItem.SubcategoryCode));
                if (itemToVoid != null)
                {
                    itemToVoid.Units = this.availableItems.FirstOrDefault(i => i.CategoryCode.Equals(trxItem.CategoryCode) && i.SubCategoryCode.Equals(trxItem.SubcategoryCode)).Units;
                }
                if (!trxItem.SubcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY))
                {
                    itemToVoid = this.remainingItems.FirstOrDefault(i => i.CategoryCode.Equals(trxItem.CategoryCode) && i.SubCategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY));
                    if (itemToVoid != null)
                    {
                        itemToVoid.Units = this.availableItems.FirstOrDefault(i => i.CategoryCode.Equals(trxItem.CategoryCode) && i.SubCategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY)).Units;
                    }
                }
            }
            // Voided originals are removed last, after ReplaceAppliedItems has used the index of
            // every kept original.
            trxItem.VoidMultiplier += multiplicity;
            voidedItems.ForEach(i => this.appliedItems.Remove(i.OriginalItem));
        }

        /// <summary>
        /// A "000"-subcategory add draws only on the "000" balance, so voiding refunds the units
        /// directly without a search. First throws if no matching remaining entry exists.
        /// </summary>
        private void VoidBroadbandItem(TransactionItem trxItem, int multiplicity)
        {
            WICItemStructure remainingItem = this.remainingItems.First((i) => i.CategoryCode.Equals(trxItem.CategoryCode) && i.SubCategoryCode.Equals(trxItem.SubcategoryCode));
            
            // ToList materialises the lazy Where before removal, since removing from appliedItems
            // while enumerating it would throw.
            var appliedItemsToRemove = this.appliedItems.Where(ai => ai.TransactionItem == trxItem).Take(multiplicity);
            appliedItemsToRemove.ToList().ForEach(
                (i) =>
                {
                    // Zero-price units never consumed balance, so nothing is refunded for them.
                    if (!i.IsZeroPrice)
                    {
                        remainingItem.Units += i.Units;
                    }
                    this.appliedItems.Remove(i);
                });

            trxItem.VoidMultiplier += multiplicity;
        }

        /// <summary>
        /// Builds multiplicity new units plus clones of the existing priced units on the same
        /// balances. It searches for a placement that fits them all, then saves the new units under
        /// a new transaction item and swaps the clones in for their originals.
        /// </summary>
        private AddItemResult TryAggresiveRedemption(decimal upcplu,
                                                     bool hasBroadbandItem,
                                                     string categoryCode,
                                                     string categoryDescription,
                                                     string subcategoryCode, 
                                                     string subcategoryDescription,
                                                     string broadbandSubcategoryDescrition,
                                                     decimal benefitQuantity, 
                                                     int multiplicity,
                                                     decimal itemNumber,
                                                     string itemDescription,
                                                     string storeItemDescription,
                                                     decimal itemPrice)
        {
            log.Info("TryAggresiveRedemption+");

            // Zero-price units are left out because they never consume balance and TrySubset would
            // accept them anywhere.
            IEnumerable<TempWICItem> existingItems = this.appliedItems.Where(i => !i.IsZeroPrice && i.CategoryCode.Equals(categoryCode) && 
                (i.SubcategoryCode.Equals(subcategoryCode) || i.SubcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY) || i.AppliedOnBroadband));

            List<TempWICItem> tempItems = new List<TempWICItem>(multiplicity);
            int cp = 0;
            decimal itemSurcharge = GetItemSurcharge(itemPrice);
            for (; cp < multiplicity; cp++)
            {
                // New units have no TransactionItem or OriginalItem; the null OriginalItem later
                // separates them from the clones.
                tempItems.Add(new TempWICItem 
                { 
                    CategoryCode = categoryCode, 
                    SubcategoryCode = subcategoryCode, 
                    BenefitQuantity = benefitQuantity, 
                    Applied = false, 
                    HasBroadbandItem = hasBroadbandItem, 
                    Surcharge = itemSurcharge 
                });
            }
            existingItems.ToList().ForEach(i => tempItems.Add((TempWICItem)i.Clone()));

            if (this.TryAggresiveRedemption(categoryCode, subcategoryCode, tempItems))
            {
                // Save remaining items with price...
                this.SaveAppliedItems(upcplu,
                                      categoryCode,
                                      categoryDescription,
                                      subcategoryCode,
                                      subcategoryDescription,
                                      broadbandSubcategoryDescrition,
                                      itemNumber,
                                      itemDescription,
                                      storeItemDescription,
                                      itemPrice,
                                      multiplicity,
                                      tempItems.Where(i => !i.Applied).ToList());
                // Replace 
                this.ReplaceAppliedItems(tempItems.Where(i => i.OriginalItem != null).ToList());
                log.Info("Return OK");
                log.Info("TryAggresiveRedemption-");
                return AddItemResult.OK;
            }
            log.Info("Return BalanceExeeded");
            log.Info("TryAggresiveRedemption-");
            return AddItemResult.BalanceExeeded;
        }

        /// <summary>
        /// Tries orderings of tempItems, placing each ordering greedily with TrySubset, and keeps
        /// the best by IsBestOf. On success it writes the kept placement's flags back onto
        /// tempItems and replaces the remaining entries with the result's balances.
        /// </summary>
        private bool TryAggresiveRedemption(string categoryCode, string subcategoryCode, List<TempWICItem> tempItems)
        {
            log.Info("(bool)TryAggresiveRedemption+");
            AggresiveRedemptionResult result = null;
            bool[] resultAppliedOnBroadband = null;

            // Orderings are generated without repetition; n distinct units have up to n!
            // orderings, e.g. 7 give 5040.
            Permutations<TempWICItem> permutatedList = new Permutations<TempWICItem>(tempItems, GenerateOption.WithoutRepetition);
            int i = 0;
            foreach (IList<TempWICItem> permutatedItems in permutatedList)
            {
                i++;
                // TrySubset marks AppliedOnBroadband on the shared item objects, so the flags are
                // reset before each ordering, saved with the ordering that is kept and put back
                // once the search ends.
                tempItems.ForEach(item => item.AppliedOnBroadband = false);
                AggresiveRedemptionResult tempResult = this.TrySubset(permutatedItems.ToArray(), categoryCode, subcategoryCode);
                // Stops at the first ordering that uses up the whole specific balance.
                if (tempResult != null && tempResult.SpecificItem != null && tempResult.SpecificItem.Units == 0)
                {
                    log.Info("Reach 0 specifc units. Best result. Breaking permutations.");
                    result = tempResult;
                    resultAppliedOnBroadband = tempItems.Select(item => item.AppliedOnBroadband).ToArray();
                    break;
                }
                if (tempResult != null)
                {
                    if (result == null || tempResult.IsBestOf(result))
                    {
                        result = tempResult;
                        resultAppliedOnBroadband = tempItems.Select(item => item.AppliedOnBroadband).ToArray();
                    }
                }
                // Caps the search at 20000 orderings; 8 distinct units have 40320, so only part of
                // them is tried.
                if(i == 20000)
                {
                    break;
                }
            }
            log.InfoFormat("Total permutations done: {0}", i);

            if (result != null)
            {
                // The last TrySubset run overwrote the flags, so the snapshot saved with the kept
                // ordering is restored.
                for (int k = 0; k < tempItems.Count; k++)
                {
                    tempItems[k].AppliedOnBroadband = resultAppliedOnBroadband[k];
                }
                WICItemStructure remainingItem = this.remainingItems.FirstOrDefault(
                    item => item.CategoryCode.Equals(categoryCode) && item.SubCategoryCode.Equals(subcategoryCode));
                if (remainingItem != null)
                {
                    // The remaining entries are swapped for the recomputed result objects rather
                    // than adjusted. This works because the result was replayed from the full
                    // available balances over every applied item that draws on them.
                    this.remainingItems[this.remainingItems.IndexOf(remainingItem)] = result.SpecificItem;
                }
                // When the subcategory is "000", SpecificItem already holds the replayed "000"
                // balance and BroadbandItem is an untouched copy, so the second swap is skipped.
                if (!subcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY))
                {
                    remainingItem = this.remainingItems.FirstOrDefault(
                        item => item.CategoryCode.Equals(categoryCode) && item.SubCategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY));
                    if (remainingItem != null)
                    {
                        this.remainingItems[this.remainingItems.IndexOf(remainingItem)] = result.BroadbandItem;
                    }
                }

                log.Info("Return: true");
                log.Info("(bool)TryAggresiveRedemption-");
                return true;
            }
            log.Info("Return: false");
            log.Info("(bool)TryAggresiveRedemption-");
            return false;
        }

        /// <summary>
        /// Replays one ordering from full starting balances. Each unit goes to its own subcategory
        /// balance if that can hold it whole, else to the "000" balance if the unit is eligible and
        /// it fits, else the ordering fails with null. E.g. specific 4 and "000" 3 with three units
        /// of 2: the first two take specific to 0, the third takes "000" to 1.
        /// </summary>
        private AggresiveRedemptionResult TrySubset(TempWICItem[] subset, string categoryCode, string subcategoryCode)
        {
            AggresiveRedemptionResult result = new AggresiveRedemptionResult();
            WICItemStructure availableItem;

            availableItem = this.availableItems.FirstOrDefault(i => i.CategoryCode.Equals(categoryCode)
                                                                && i.SubCategoryCode.Equals(subcategoryCode));
            if (availableItem != null)
            {
                result.SpecificItem = new WICItemStructure(availableItem.CategoryCode, availableItem.SubCategoryCode, availableItem.Units);
            }

            availableItem = this.availableItems.FirstOrDefault(i => i.CategoryCode.Equals(categoryCode)
                                                                && i.SubCategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY));
            if (availableItem != null)
            {
                result.BroadbandItem = new WICItemStructure(availableItem.CategoryCode, availableItem.SubCategoryCode, availableItem.Units);
            }

            foreach (TempWICItem item in subset)
            {
                // Zero-price units are accepted without deducting anything.
                if (result.SpecificItem != null && item.SubcategoryCode.Equals(result.SpecificItem.SubCategoryCode) 
                    && (item.IsZeroPrice || result.SpecificItem.Units >= item.Units))
                {
                    if (!item.IsZeroPrice)
                    {
                        result.SpecificItem.Units -= item.Units;
                    }
                    continue;
                }
                // A unit is eligible for the "000" balance if it was flagged hasBroadbandItem or
                // its own subcategory is "000".
                if (result.BroadbandItem != null && (item.HasBroadbandItem || item.SubcategoryCode.Equals(BROADBAND_ITEM_SUBCATEGORY))
                    && (item.IsZeroPrice || result.BroadbandItem.Units >= item.Units))
                {

                    // Marks the shared object, which is why the caller resets and snapshots these
                    // flags per ordering.
                    item.AppliedOnBroadband = true;
                    if (!item.IsZeroPrice)
                    {
                        result.BroadbandItem.Units -= item.Units;
                    }
                    continue;
                }
                // One unit fitting neither balance rejects the whole ordering.
                return null;
            }
            return result;
        }

        /// <summary>
        /// Each item's OriginalItem must still be in appliedItems; IndexOf compares references, and
        /// an index of -1 makes the indexer throw.
        /// </summary>
        private void ReplaceAppliedItems(List<TempWICItem> items)
        {
            this.log.Info("ReplaceAppliedItems+");
            items.ForEach(i => this.appliedItems[this.appliedItems.IndexOf(i.OriginalItem)] = i);
            log.Info("ReplaceAppliedItems-");
        }

        /// <summary>
        /// Records one TransactionItem for the add and appends the given units, which already carry
        /// the search's AppliedOnBroadband flags and surcharge.
        /// </summary>
        private void SaveAppliedItems(decimal upcplu, 
                                      string categoryCode, 
                                      string categoryDescription, 
                                      string subcategoryCode, 
                                      string subcategoryDescription,
                                      string broadbandSubcategoryDescrition,
                                      decimal itemNumber,
                                      string itemDescription,
                                      string storeItemDescription,
                                      decimal itemPrice,
                                      int multiplicity,
                                      List<TempWICItem> items)
        {
            log.Info("SaveAppliedItems+");
            TransactionItem trxItem = new TransactionItem
            {
                UPCPLU = upcplu,
                ItemNumber = itemNumber,
                ItemDescription=itemDescription,
                StoreItemDescription=storeItemDescription,
                CategoryCode = categoryCode,
                CategoryDescription = categoryDescription,
                SubcategoryCode = subcategoryCode,
                SubcategoryDescription = subcategoryDescription,
                BroadbandSubcategoryDescription = broadbandSubcategoryDescrition,
                Multiplier = multiplicity,
                VoidMultiplier = 0, 
                ItemPrice=itemPrice
            };
            this.transactionItems.Add(trxItem);

            items.ForEach(i =>
            {
                i.Applied = true;
                i.TransactionItem = trxItem;
                this.appliedItems.Add(i);
            });
            log.Info("SaveAppliedItems-");
        }

        /// <summary>
        /// Records one TransactionItem and appends multiplicity units, all sharing the same
        /// appliedOnBroadband flag and the per-unit surcharge from itemPrice.
        /// </summary>
        private void SaveAppliedItem(decimal upcplu, 
                                     bool hasBroadbandItem, 
                                     bool appliedOnBroadband,
                                     string categoryCode, 
                                     string categoryDescription, 
                                     string subcategoryCode, 
                                     string subcategoryDescription, 
                                     string broadbandSubcategoryDescrition, 
                                     decimal benefitQuantity, 
                                     int multiplicity, 
                                     decimal itemNumber,
                                     string itemDescription,
                                     string storeItemDescription,
                                     decimal itemPrice)
        {
            log.Info("SaveAppliedItem+");
            TransactionItem trxItem = new TransactionItem
            {
                UPCPLU = upcplu,
                ItemNumber = itemNumber,
                ItemDescription=itemDescription,
                StoreItemDescription=storeItemDescription,
                CategoryCode = categoryCode,
                CategoryDescription = categoryDescription,
                SubcategoryCode = subcategoryCode,
                SubcategoryDescription = subcategoryDescription,
                BroadbandSubcategoryDescription = broadbandSubcategoryDescrition,
                Multiplier = multiplicity,
                VoidMultiplier = 0,
                ItemPrice = itemPrice
            };
            this.transactionItems.Add(trxItem);
            int cp = 0;
            for (; cp < multiplicity; cp++)
            {
                this.appliedItems.Add(new TempWICItem 
                { 
                    CategoryCode = categoryCode, 
                    SubcategoryCode = subcategoryCode, 
                    BenefitQuantity = benefitQuantity, 
                    Applied = true, 
                    TransactionItem = trxItem, 
                    AppliedOnBroadband = appliedOnBroadband, 
                    HasBroadbandItem = hasBroadbandItem,
                    Surcharge = this.GetItemSurcharge(itemPrice)
                });
            }
            log.Info("SaveAppliedItem-");
        }

        /// <summary>
        /// Wraps values in a Permutations enumerable without repetition.
        /// </summary>
        public static IEnumerable<IList<T>> Permutations<T>(T[] values, int fromInd)
        {
            return new Permutations<T>(values, GenerateOption.WithoutRepetition);
        }

        /// <summary>
        /// Exchanges two array positions; equal positions are left as they are.
        /// </summary>
        private static void SwapValues<T>(T[] values, int pos1, int pos2)
        {
            if (pos1 != pos2)
            {
                T tmp = values[pos1];
                values[pos1] = values[pos2];
                values[pos2] = tmp;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Per-unit surcharge is price times rate rounded to 2 decimals with decimal Math.Round's
        /// default to-even rule. E.g. 3.99 × 0.05 = 0.1995 gives 0.20, and 2.50 × 0.05 = 0.125
        /// gives 0.12. A zero rate gives 0.
        /// </summary>
        private decimal GetItemSurcharge(decimal itemPrice)
        {
            if (_surcharge == 0)
            {
                return 0;
            }
            return Math.Round(itemPrice * _surcharge,2);
        }

        #endregion
    }
}
