/*
 * Checks the text that ReceiptPrinter writes to Paper.txt for each kind of receipt and report on a
 * synchronized test terminal. Most tests print once and read the file back through Paper, which
 * trims each line and squeezes runs of spaces so that assertions need not match the column
 * padding. Balance, utilization and ending-balance receipts get benefit lines, the authority and
 * card details. The cashier receipt gets a FoodBasket with one voided unit. The cashier report
 * gets transactions stored through RepositoryService and must total them by day for one cashier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using OpenNETCF.IoC;
using SoliSYSTEMS.WSPI;
using UI.Features.Redemption;
using UI.Helpers;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    public class ReceiptPrinterTests
    {
        /// <summary>
        /// Only the last four digits are expected on paper; the rest are masked.
        /// </summary>
        private const string PAN = "6000011234567890";
        private static readonly DateTime Day = new DateTime(2026, 1, 5, 10, 0, 0);
        private static readonly DateTime Expiry = new DateTime(2026, 1, 31);

        [Fact]
        public void BalanceReceiptsPrintBenefitLinesMaskedPanAndExpiry()
        {
            UI.Model.Cashier cashier = Synchronized();
            List<WICItemStructure> items = new List<WICItemStructure>
            {
                new WICItemStructure("02", "000", 2.5m),
                new WICItemStructure("07", "001", 1m)
            };
            // Both balance receipts take the same benefit lines, so one loop checks each with the
            // same expectations.
            Action[] receipts =
            {
                () => new ReceiptPrinter().PrintWICBeginningBalance(cashier, Day, 7, 8, Authority(), PAN, Day, Expiry, items),
                () => new ReceiptPrinter().PrintWICBenefitBalance(cashier, Authority(), PAN, Day, Expiry, items)
            };

            foreach (Action print in receipts)
            {
                // Deleting the file first makes sure the lines read belong to this receipt alone
                // and not to the one printed before.
                File.Delete("Paper.txt");
                print();
                string[] paper = Paper();
                // The 02/000 line prints with its unit and description, while 07/001, which has no
                // matching description, prints as "unknown item".
                Assert.Contains("2.50 GAL Milk, any", paper);
                Assert.Contains("1.00 unknown item", paper);
                Assert.Contains("PAN: ************7890", paper);
                Assert.Contains("MIDNIGHT on 01/31/2026", paper);
            }
        }

        [Fact]
        public void UtilizationReceiptSkipsEmptyLinesAndListsEachItemOnce()
        {
            UI.Model.Cashier cashier = Synchronized();
            // The 05/000 line has 0 units and is expected to print nothing.
            List<WICItemStructure> used = new List<WICItemStructure>
            {
                new WICItemStructure("02", "001", 2m),
                new WICItemStructure("05", "000", 0m)
            };
            // Two identical sold items must appear on the receipt only once.
            FoodBasket.TransactionItem[] sold = { Sold(), Sold() };

            new ReceiptPrinter().PrintUtilizationReceipt(cashier, Day, 7, 8, Authority(), PAN, Day, Expiry, used, sold);

            string[] paper = Paper();
            Assert.Contains("2.00 GAL Milk, whole", paper);
            Assert.Single(paper, "WHOLE MILK 1 GAL");
            Assert.DoesNotContain(paper, l => l.Contains("Breakfast cereal"));
        }

        [Fact]
        public void CashierReceiptPrintsTotalsWithSurchargeAndVoids()
        {
            UI.Model.Cashier cashier = Synchronized();
            FoodBasket basket = new FoodBasket(new List<WICItemStructure> { new WICItemStructure("02", "001", 5m) }, 0.05m);
            // 3 units at 2.00 with one voided: 6.00 sold, -2.00 voided, 4.00 balance, and 5% of
            // 4.00 = 0.20 brings the total to 4.20 over 2 items.
            basket.TryAdd(70000000011m, "WHOLE MILK 1 GAL", "WHOLE MILK", "02", "Milk", "001", "Milk, whole", null, 1m, 3, 11m, 2.00m, false);
            basket.VoidItem(0, 1);

            new ReceiptPrinter().PrintCashierReceipt(cashier, Day, 7, 8, basket, 0.05m);

            string[] paper = Paper();
            Assert.Contains("WHOLE MILK 6.00 W", paper);
            Assert.Contains("V WHOLE MILK -2.00 W", paper);
            Assert.Contains("*****BALANCE 4.00", paper);
            Assert.Contains("COST PLUS 5.00% 0.20", paper);
            Assert.Contains("TOTAL 4.20", paper);
            Assert.Contains("WIC 4.20", paper);
            Assert.Contains("TOTAL NUMBER OF ITEMS SOLD: 2", paper);
        }

        [Fact]
        public void EndingBalanceWithRemovedCardPrintsNoticeInsteadOfBenefits()
        {
            UI.Model.Cashier cashier = Synchronized();
            List<WICItemStructure> items = new List<WICItemStructure> { new WICItemStructure("02", "000", 2m) };

            new ReceiptPrinter().PrintWICEndingBalance(cashier, Day, 7, 8, Authority(), PAN, Expiry, "** Card was removed **", items);

            string[] paper = Paper();
            Assert.Contains("** Card was removed **", paper);
            Assert.Contains("** Balance is not available **", paper);
            Assert.DoesNotContain(paper, l => l.Contains("Milk"));
        }

        [Fact]
        public void CashierReportTotalsEachDayAndAllDaysForThatCashierOnly()
        {
            UI.Model.Cashier cashier = Synchronized();
            // The rows under cashier 1001 are expected in the report; the one under 1002 must not
            // be.
            RepositoryService repository = RootWorkItem.Services.Get<RepositoryService>();
            Store(repository, "1001", 101, Day, 10.00m);
            Store(repository, "1002", 201, Day.AddMinutes(30), 100.00m);
            Store(repository, "1001", 102, Day.AddHours(1), 5.50m);
            Store(repository, "1001", 103, Day.AddDays(1), 7.25m);
            // A zero-amount transaction is expected to be left out of both the rows and the
            // counts.
            Store(repository, "1001", 104, Day.AddDays(1).AddHours(2), 0m);

            new ReceiptPrinter().PrintCashierTransactions(cashier.CashierNumber, repository, repository.CurrentTerminalSettings);

            // Joining lines with "|" lets one Contains check lines that must follow each other,
            // with "||" marking a blank line between them.
            string paper = string.Join("|", Paper());
            Assert.Contains("Date: 01/05/2026|", paper);
            Assert.Contains("|101 10:00:00 $ 10.00|102 11:00:00 $ 5.50|", paper);
            Assert.Contains("Total: 01/05/2026||# Transactions: 2|Total Amount: $ 15.50|", paper);
            Assert.Contains("|103 10:00:00 $ 7.25|", paper);
            Assert.Contains("Total: 01/06/2026||# Transactions: 1|Total Amount: $ 7.25|", paper);
            // The grand total adds up both days: 10.00 + 5.50 + 7.25 = 22.75 over 3 transactions.
            Assert.Contains("*** Total ***||# Transactions: 3|Total Amount: $ 22.75|", paper);
            Assert.DoesNotContain("|201 ", paper);
            Assert.DoesNotContain("|104 ", paper);
        }

        [Fact]
        public void TerminalSettingsReportShowsSynchronizedSettingsOnlyAfterSynchronization()
        {
            // Before synchronization the report must say so and print none of the store settings.
            TestTerminal.Start();

            new ReceiptPrinter().PrintTerminalSettings();

            Assert.Contains("Not yet synchronized", Paper());
            Assert.DoesNotContain(Paper(), l => l.StartsWith("Store Name"));

            TestTerminal.SynchronizeAndLogIn();
            // Paper.txt is cleared so the second report is read alone.
            File.Delete("Paper.txt");
            new ReceiptPrinter().PrintTerminalSettings();

            string[] paper = Paper();
            Assert.DoesNotContain("Not yet synchronized", paper);
            Assert.Contains("Store Name: Corner Grocery", paper);
            Assert.Contains("WIC Mode: Normal", paper);
            Assert.Contains("600001 APL: 600001_20261201.APL", paper);
            Assert.Contains("600001 HCL: 600001_20261201.HCL", paper);
        }

        private static UI.Model.Cashier Synchronized()
        {
            TestTerminal.Start();
            return TestTerminal.SynchronizeAndLogIn();
        }

        private static WICAuthority Authority()
        {
            return RootWorkItem.Services.Get<RepositoryService>().SearchWICAuthority("600001");
        }

        private static FoodBasket.TransactionItem Sold()
        {
            return new FoodBasket.TransactionItem
            {
                ItemDescription = "WHOLE MILK 1 GAL",
                CategoryCode = "02",
                SubcategoryCode = "001",
                ItemPrice = 2.00m,
                Multiplier = 1
            };
        }

        /// <summary>
        /// The transaction is saved as temporary and then confirmed, so it counts as a stored
        /// transaction the report can list.
        /// </summary>
        private static void Store(RepositoryService repository, string cashier, int trace, DateTime date, decimal amount)
        {
            Transaction transaction = new Transaction
            {
                CashierNumber = cashier,
                TraceAuditNumber = trace,
                TransactionDate = date,
                TransactionAmount = amount
            };
            repository.ConfirmTransaction("ICC", repository.SaveTempTransaction(transaction));
        }

        /// <summary>
        /// The lines on the paper, trimmed, with runs of spaces shown as one.
        /// </summary>
        private static string[] Paper()
        {
            // ReadAllLines throws if nothing has been printed yet, so a missing receipt fails the
            // test here.
            return File.ReadAllLines("Paper.txt").Select(l => Regex.Replace(l.Trim(), " +", " ")).ToArray();
        }
    }
}
