/*
 * Checks how FoodBasket charges WIC benefit balances. Each test builds a basket from balance lines
 * and a surcharge rate through the helpers at the bottom. It then adds items with TryAdd,
 * sometimes voids units, and reads RemainingItems, Utilization, ClaimFileLines and the totals.
 * Subcategory "000" acts as the broadband line that an item may use when its own subcategory line
 * is missing or too small. The reshuffle tests expect units already charged to be moved between
 * the own line and broadband so that a new item fits. The last test checks the Permutations
 * helper, which yields orderings one at a time.
 */
using System;
using System.Globalization;
using System.Linq;
using SoliSYSTEMS.WSPI;
using UI.Features.Redemption;
using UI.Infrastructure;
using Xunit;

namespace Tests
{
    public class FoodBasketTests
    {
        [Fact]
        public void TryAdd_ChargesOwnSubcategory()
        {
            // The item charges its own 001 line: quantity 1 times multiplicity 2 is 2 units, so
            // 001 drops from 3 to 1 and the broadband line is left at 5.
            FoodBasket basket = Basket(0m, Line("02", "001", 3m), Line("02", "000", 5m));

            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 111, "02", "001", 1m, 2, 1.50m));

            Assert.Equal(1m, Remaining(basket, "02", "001"));
            Assert.Equal(5m, Remaining(basket, "02", "000"));
        }

        [Fact]
        public void TryAdd_FallsBackToBroadbandWhenCardHasNoOwnSubcategory()
        {
            // The card has no 001 line, so the 2 units go to broadband: 5 - 2 = 3, and Utilization
            // reports them under 000, not 001.
            FoodBasket basket = Basket(0m, Line("02", "000", 5m));

            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 111, "02", "001", 2m, 1, 1m));

            Assert.Equal(3m, Remaining(basket, "02", "000"));
            Assert.Equal("02/000=2", Usage(basket));
        }

        [Fact]
        public void TryAdd_ChargesCategory19ByPricePlusSurcharge()
        {
            // Category 19 is charged in money rather than units: 3.50 times 2 is 7.00, plus 10%
            // surcharge gives 7.70, so 10 - 7.70 = 2.30 remains.
            FoodBasket basket = Basket(0.10m, Line("19", "001", 10m));

            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 111, "19", "001", 3.50m, 2, 3.50m));

            Assert.Equal(2.30m, Remaining(basket, "19", "001"));
            Assert.Equal("19/001=7.70", Usage(basket));
        }

        [Fact]
        public void TryAdd_AcceptsZeroPriceItemWithoutUsingBalance()
        {
            // A price of 0 leaves the balance and Utilization untouched, yet the item still gets a
            // claim line.
            FoodBasket basket = Basket(0m, Line("02", "001", 1m));

            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 111, "02", "001", 5m, 1, 0m));

            Assert.Equal(1m, Remaining(basket, "02", "001"));
            Assert.Equal("", Usage(basket));
            Assert.Single(basket.ClaimFileLines);
        }

        [Fact]
        public void TryAdd_ReshufflesEarlierItemOntoBroadbandWhenOnlyTheSumFits()
        {
            // 111 first takes 2 of the 3 units on 001. 222 then needs 3 units, and neither 1 left
            // on 001 nor 2 on broadband is enough alone; only their sum of 3 is.
            FoodBasket basket = Basket(0m, Line("02", "001", 3m), Line("02", "000", 2m));
            Add(basket, 111, "02", "001", 2m, 1, 1m);

            // For 222 to fit, 111 is expected to move onto broadband (2 units) and 222 to take all
            // 3 units of 001, which leaves both lines at 0.
            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 222, "02", "001", 3m, 1, 1m));

            Assert.Equal(0m, Remaining(basket, "02", "001"));
            Assert.Equal(0m, Remaining(basket, "02", "000"));
            Assert.Equal("02/000=2,02/001=3", Usage(basket));
            // The claim lines follow the reshuffle: each item carries the subcategory it ended up
            // charged to.
            Assert.Equal("111:000,222:001", string.Join(",", basket.ClaimFileLines.Select(l => l.UPCPLU + ":" + l.SubcategoryCode)));
        }

        [Fact]
        public void TryAdd_ReshuffleClaimsTheBalancesOfTheOrderingKept()
        {
            // 111 (1 unit) and 222 (2 units, not allowed on broadband) both go to 001, which
            // leaves 1 of its 4 units.
            FoodBasket basket = Basket(0m, Line("02", "001", 4m), Line("02", "000", 6m));
            Add(basket, 111, "02", "001", 1m, 1, 1m);
            Add(basket, 222, "02", "001", 2m, 1, 1m, false);

            // 333 needs 3 units, which the 1 left on 001 can't cover. Since 222 has to stay on
            // 001, the kept ordering is 111 + 222 = 3 on 001 and 333 = 3 on broadband, so the
            // lines end at 4 - 3 = 1 and 6 - 3 = 3.
            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 333, "02", "001", 3m, 1, 1m));

            Assert.Equal(1m, Remaining(basket, "02", "001"));
            Assert.Equal(3m, Remaining(basket, "02", "000"));
            Assert.Equal("02/001=3,02/000=3", Usage(basket));
        }

        [Fact]
        public void TryAdd_ReshuffleCountsBroadbandUsedByAnotherSubcategory()
        {
            // 111 has subcategory 002, which has no line of its own, so it takes 2 of the 3
            // broadband units. 222 then uses both units of 001.
            FoodBasket basket = Basket(0m, Line("02", "001", 2m), Line("02", "000", 3m));
            Add(basket, 111, "02", "002", 2m, 1, 1m);
            Add(basket, 222, "02", "001", 2m, 1, 1m);

            // 333 can only use the 1 broadband unit left after 002's share. If that share were not
            // counted, the next 002 item would wrongly fit.
            Assert.Equal(FoodBasket.AddItemResult.OK, Add(basket, 333, "02", "001", 1m, 1, 1m));

            Assert.Equal(0m, Remaining(basket, "02", "000"));
            Assert.Equal(FoodBasket.AddItemResult.BalanceExeeded, Add(basket, 444, "02", "002", 1m, 1, 1m));
        }

        [Fact]
        public void TryAdd_ReportsBalanceExceededWhenNoOrderingFitsThoughTheSumDoes()
        {
            // One item can't be split across lines, so 3 units fit neither the 2 on 001 nor the 2
            // on broadband, even though 2 + 2 = 4 would cover them.
            FoodBasket basket = Basket(0m, Line("02", "001", 2m), Line("02", "000", 2m));

            Assert.Equal(FoodBasket.AddItemResult.BalanceExeeded, Add(basket, 111, "02", "001", 3m, 1, 1m));

            // A refused item leaves both balances as they were and adds nothing to
            // TransactionItems.
            Assert.Equal(2m, Remaining(basket, "02", "001"));
            Assert.Equal(2m, Remaining(basket, "02", "000"));
            Assert.Empty(basket.TransactionItems);
        }

        [Fact]
        public void TryAdd_ReportsBalanceExceededOnEachShortPath()
        {
            // Three ways to be short: own line plus broadband below the need (1 + 1 < 3), an item
            // of subcategory 000 itself asking more than broadband holds, and a fallback to
            // broadband with too little on it.
            FoodBasket sumShort = Basket(0m, Line("02", "001", 1m), Line("02", "000", 1m));
            FoodBasket ownBroadbandShort = Basket(0m, Line("02", "000", 1m));
            FoodBasket fallbackShort = Basket(0m, Line("02", "000", 1m));

            Assert.Equal(FoodBasket.AddItemResult.BalanceExeeded, Add(sumShort, 111, "02", "001", 3m, 1, 1m));
            Assert.Equal(FoodBasket.AddItemResult.BalanceExeeded, Add(ownBroadbandShort, 111, "02", "000", 2m, 1, 1m));
            Assert.Equal(FoodBasket.AddItemResult.BalanceExeeded, Add(fallbackShort, 111, "02", "001", 2m, 1, 1m));
            // The refused fallback must not take the 1 broadband unit it could only partly use.
            Assert.Equal(1m, Remaining(fallbackShort, "02", "000"));
        }

        [Fact]
        public void TryAdd_ReportsNoBalanceRemainsWhenItemMayNotUseBroadband()
        {
            // Subcategory 002 has no line on the card and the item may not use broadband, so the
            // result is NoBalanceRemains rather than BalanceExeeded.
            FoodBasket basket = Basket(0m, Line("02", "001", 3m), Line("02", "000", 3m));

            Assert.Equal(FoodBasket.AddItemResult.NoBalanceRemains, Add(basket, 111, "02", "002", 1m, 1, 1m, false));
        }

        [Fact]
        public void VoidItem_RestoresPlainLineUnitByUnit()
        {
            // 2 units times 2 leaves 1 of 5. Each VoidItem call gives back one multiple of 2
            // units.
            FoodBasket basket = Basket(0m, Line("02", "001", 5m));
            Add(basket, 111, "02", "001", 2m, 2, 1m);

            basket.VoidItem(0, 1);
            Assert.Equal(3m, Remaining(basket, "02", "001"));
            Assert.Equal("02/001=2", Usage(basket));

            basket.VoidItem(0, 1);
            Assert.Equal(5m, Remaining(basket, "02", "001"));
            Assert.Equal("", Usage(basket));
            // The voided item stays in TransactionItems, and VoidMultiplier counts how many of its
            // multiples were voided.
            Assert.Equal(2, basket.TransactionItems.Single().VoidMultiplier);
        }

        [Fact]
        public void VoidItem_ReturnsBroadbandLineUnitsToBroadband()
        {
            // 3 units from broadband leave 1. Voiding 2 of them returns 2, so broadband holds 3
            // and 1 unit stays used.
            FoodBasket basket = Basket(0m, Line("02", "000", 4m));
            Add(basket, 111, "02", "000", 1m, 3, 1m);

            basket.VoidItem(0, 2);

            Assert.Equal(3m, Remaining(basket, "02", "000"));
            Assert.Equal("02/000=1", Usage(basket));
            Assert.Equal(2, basket.TransactionItems.Single().VoidMultiplier);
        }

        [Fact]
        public void VoidItem_MovesRemainingLineBackOffBroadband()
        {
            // As in the reshuffle test, 111 ends up on broadband and 222 takes all of 001.
            FoodBasket basket = Basket(0m, Line("02", "001", 3m), Line("02", "000", 2m));
            Add(basket, 111, "02", "001", 2m, 1, 1m);
            Add(basket, 222, "02", "001", 3m, 1, 1m);

            // With 222 voided, 111 is expected to go back to 001: 3 - 2 = 1 on 001 and broadband
            // restored to 2.
            basket.VoidItem(1, 1);

            Assert.Equal(1m, Remaining(basket, "02", "001"));
            Assert.Equal(2m, Remaining(basket, "02", "000"));
            Assert.Equal("02/001=2", Usage(basket));
        }

        [Fact]
        public void VoidItem_KeepsBroadbandUnitsAnotherSubcategoryStillUses()
        {
            // 111 (subcategory 002) takes 2 broadband units and 222 takes 1 unit of 001.
            FoodBasket basket = Basket(0m, Line("02", "001", 2m), Line("02", "000", 3m));
            Add(basket, 111, "02", "002", 2m, 1, 1m);
            Add(basket, 222, "02", "001", 1m, 1, 1m);

            // Voiding 222 restores 001 to 2, but the 2 broadband units that 002 still holds stay
            // used.
            basket.VoidItem(1, 1);

            Assert.Equal(2m, Remaining(basket, "02", "001"));
            Assert.Equal(1m, Remaining(basket, "02", "000"));
            Assert.Equal("02/000=2", Usage(basket));
        }

        [Fact]
        public void VoidItem_RefusesMoreUnitsThanRemainUnvoided()
        {
            // After one unit is voided, none is left to void.
            FoodBasket basket = Basket(0m, Line("02", "001", 5m));
            Add(basket, 111, "02", "001", 1m, 1, 1m);
            basket.VoidItem(0, 1);

            // Voiding past what remains throws, while an index beyond the items at 198 is expected
            // to return without throwing and change nothing.
            Assert.Throws<Exception>(() => basket.VoidItem(0, 1));
            basket.VoidItem(5, 1);
            Assert.Equal(1, basket.TransactionItems.Single().VoidMultiplier);
        }

        [Fact]
        public void UtilizationAndClaimLinesGroupByEffectiveSubcategory()
        {
            // With a 10% surcharge, Utilization counts units only: 2 + 1 + 1 + 2 = 6 on 001, and 1
            // on broadband for the 002 item.
            FoodBasket basket = Basket(0.10m, Line("02", "001", 10m), Line("02", "000", 10m));
            Add(basket, 111, "02", "001", 1m, 2, 1.00m);
            Add(basket, 111, "02", "001", 1m, 1, 1.00m);
            Add(basket, 111, "02", "001", 1m, 1, 1.20m);
            Add(basket, 222, "02", "001", 2m, 1, 1.00m);
            Add(basket, 333, "02", "002", 1m, 1, 1.00m);

            Assert.Equal("02/001=6,02/000=1", Usage(basket));
            // Claim lines merge items with the same code, subcategory and price. The two 1.00 adds
            // of 111 become quantity 3 and units 3 at 1.00 plus 10% = 1.10. The 1.20 add stays
            // apart at 1.32. 222 shows quantity 1 with units 2, and 333 is listed under
            // broadband's code and description.
            Assert.Equal(
                new[]
                {
                    "111|001|Sub 001|3|3|1.10",
                    "111|001|Sub 001|1|1|1.32",
                    "222|001|Sub 001|1|2|1.10",
                    "333|000|Broadband|1|1|1.10"
                },
                basket.ClaimFileLines.Select(l => string.Join("|", l.UPCPLU, l.SubcategoryCode, l.SubcategoryDescription,
                    l.PurchaseQuantity, l.PurchaseUnits, l.ItemPrice.ToString(CultureInfo.InvariantCulture))));
        }

        [Fact]
        public void TransactionAndSurchargeAmountsCountOnlyUnvoidedUnits()
        {
            // 3 times 1.99 is 5.97, and 5% of it (0.2985) shows as 0.30. After one void, 2 times
            // 1.99 is 3.98 and 5% (0.199) shows as 0.20.
            FoodBasket basket = Basket(0.05m, Line("02", "001", 10m));
            Add(basket, 111, "02", "001", 1m, 3, 1.99m);

            Assert.Equal(5.97m, basket.TransactionAmount);
            Assert.Equal(0.30m, basket.SurchargeAmount);

            basket.VoidItem(0, 1);

            Assert.Equal(3.98m, basket.TransactionAmount);
            Assert.Equal(0.20m, basket.SurchargeAmount);
        }

        [Fact]
        public void Permutations_YieldEachDistinctOrderingOnceFromAscending()
        {
            // Duplicates produce only 4 of the 24 orderings, starting from the ascending one and
            // going up in order.
            Permutations<int> orderings = new Permutations<int>(new[] { 2, 1, 1, 1 }, GenerateOption.WithoutRepetition);

            Assert.Equal(new[] { "1112", "1121", "1211", "2111" }, orderings.Select(o => string.Concat(o)));
        }

        private static FoodBasket Basket(decimal surcharge, params WICItemStructure[] balances)
        {
            return new FoodBasket(balances.ToList(), surcharge);
        }

        private static WICItemStructure Line(string category, string subcategory, decimal units)
        {
            return new WICItemStructure(category, subcategory, units);
        }

        /// <summary>
        /// upc is passed twice, as the first and the eleventh argument, and every item gets the
        /// same fixed descriptions apart from its subcategory one.
        /// </summary>
        private static FoodBasket.AddItemResult Add(FoodBasket basket, decimal upc, string category, string subcategory,
            decimal quantity, int multiplicity, decimal price, bool hasBroadband = true)
        {
            return basket.TryAdd(upc, "Item", "Store item", category, "Category", subcategory, "Sub " + subcategory,
                "Broadband", quantity, multiplicity, upc, price, hasBroadband);
        }

        private static decimal Remaining(FoodBasket basket, string category, string subcategory)
        {
            // Single throws if the basket holds no line, or more than one line, for the pair, so a
            // test fails loudly rather than reading the wrong balance.
            return basket.RemainingItems.Single(i => i.CategoryCode == category && i.SubCategoryCode == subcategory).Units;
        }

        private static string Usage(FoodBasket basket)
        {
            // Lines are joined in the order Utilization gives them, so the expected strings also
            // check that order, and the invariant culture keeps "7.70" free of locale separators.
            return string.Join(",", basket.Utilization.Select(u =>
                u.CategoryCode + "/" + u.SubCategoryCode + "=" + u.Units.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
