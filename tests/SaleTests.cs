/*
 * Drives whole sales and a balance inquiry through the presenters, as the terminal's screens
 * would. A file called Card.txt plays the card reader, and Paper.txt collects the printout.
 * Terminal synchronizes, logs in and writes the card's balance lines. The test-side Cashier
 * answers each prompt raised while an action runs and records the messages shown. Each test then
 * checks the card's balances after the sale, the transaction stored in RepositoryService, the
 * order and content of the receipts split by Receipts, and that the sale view closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using OpenNETCF.IoC;

using UI.Features.BeginningBalance;
using UI.Features.Redemption;
using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    public class SaleTests
    {
        private const string PAN = "6000010000000012";

        [Fact]
        public void ConfirmedSaleDebitsTheCardStoresTheSaleAndPrintsItsReceipts()
        {
            // Balances are written as category|subcategory|units; category 19 holds an amount of
            // money, not units.
            Cashier cashier = Terminal(PAN, "02|000|1.00", "02|001|1.00", "19|000|10.00");
            Presenter presenter;
            MainView view = StartSale(cashier, out presenter);
            Scan(cashier, presenter, "70000000011");
            Scan(cashier, presenter, "70000000012");
            Scan(cashier, presenter, "70000000012");
            // The price set here is used for 4011, the item scanned next.
            cashier.Price = 2.00m;
            Scan(cashier, presenter, "4011");
            // Row 0 is the whole milk scanned first, so it is voided before the sale is confirmed.
            VoidRow(cashier, view, 0);

            cashier.Answer(() =>
            {
                // ConfirmTransaction runs only if the pre-confirm checks pass, as they must here.
                if (presenter.DoPreConfirmActions())
                {
                    presenter.ConfirmTransaction();
                }
            });

            Assert.Equal(new[] { "Scan Item" }, cashier.Messages);
            // The voided whole milk gives back 02/001. The single lowfat milk kept uses up 02/000,
            // and 4011 at 2.10 takes 10.00 down to 7.90.
            Assert.Equal(new[] { "Balance=02|000|0.00", "Balance=02|001|1.00", "Balance=19|000|7.90" },
                File.ReadAllLines("Card.txt").Where(l => l.StartsWith("Balance=")));
            Transaction sale = Assert.Single(RootWorkItem.Services.Get<RepositoryService>().ReadTransactions());
            // Only one of the two lowfat scans made it into the sale, and the voided line is not
            // stored: 3.45 + 2.10 = 5.55.
            Assert.Equal("70000000012 x1 at 3.45, 4011 x1 at 2.10",
                string.Join(", ", sale.Details.Select(d => d.UPCPLU + " x" + d.PurchaseQuantity + " at " + d.Price)));
            Assert.Equal(5.55m, sale.TransactionAmount);
            Assert.StartsWith("8101008204", sale.ICC);
            string[] receipts = Receipts();
            // A confirmed sale prints four receipts in this order; the ending balance shows what
            // is left on the card.
            Assert.Equal(new[] { "WIC Beginning Balance", "WIC Utilization Receipt", "WIC Ending Balance", "Cashier Receipt" },
                receipts.Select(Title));
            Assert.Contains("LOWFAT MILK 1 GAL", receipts[1]);
            Assert.DoesNotContain("WHOLE MILK", receipts[1]);
            Assert.Contains("  0.00 GAL   Milk, any", receipts[2]);
            Assert.Contains("  7.90 $$$   Fruits", receipts[2]);
            // The cashier receipt keeps the voided line, marked V and negative, while the WIC
            // tender matches the stored amount.
            Assert.Matches(@"V WHOLE MILK 1 GAL +-3\.49 W", receipts[3]);
            Assert.Matches(@"WIC +5\.55", receipts[3]);
            Assert.True(view.IsDisposed);
        }

        [Fact]
        public void CancelledSaleLeavesTheCardAndStoresNothing()
        {
            Cashier cashier = Terminal(PAN, "02|000|1.00");
            // The card file is read before the sale so the test can check that it is unchanged
            // byte for byte.
            string card = File.ReadAllText("Card.txt");
            Presenter presenter;
            MainView view = StartSale(cashier, out presenter);
            Scan(cashier, presenter, "70000000012");

            cashier.Answer(presenter.CancelTransaction);

            Assert.Equal(card, File.ReadAllText("Card.txt"));
            Assert.Empty(RootWorkItem.Services.Get<RepositoryService>().ReadTransactions());
            string[] receipts = Receipts();
            // A cancelled sale prints no ending balance, and neither the utilization nor the
            // cashier receipt lists the item scanned.
            Assert.Equal(new[] { "WIC Beginning Balance", "WIC Utilization Receipt", "Cashier Receipt" }, receipts.Select(Title));
            Assert.DoesNotContain("LOWFAT", receipts[1] + receipts[2]);
            Assert.Empty(cashier.Messages);
            Assert.True(view.IsDisposed);
        }

        [Fact]
        public void PulledCardCancelsTheSale()
        {
            Cashier cashier = Terminal(PAN, "02|000|1.00");
            Presenter presenter;
            MainView view = StartSale(cashier, out presenter);
            // Removing the file behaves as if the card were pulled from the reader before the next
            // scan.
            File.Delete("Card.txt");

            Scan(cashier, presenter, "70000000012");

            // The scan must end the sale before it asks the cashier anything, and a cashier
            // receipt is still printed.
            Assert.Equal(0, cashier.ItemsAsked);
            Assert.Equal("Cashier Receipt", Title(Receipts().Last()));
            Assert.True(view.IsDisposed);
        }

        [Fact]
        public void HotCardIsRefusedAtTheStart()
        {
            // This number is on the authority's hot card list set up by synchronization, so the
            // sale must be refused before anything is printed.
            Cashier cashier = Terminal("6000010000000099", "02|000|1.00");
            Presenter presenter = new Presenter();
            // The view is disposed by the using block and the presenter separately, since
            // StartSale's FormClosed handler is not attached here.
            using (MainView view = new MainView(presenter))
            {
                Assert.False(cashier.Answer(presenter.StartInteraction));

                Assert.Equal(new[] { "WIC" }, cashier.Messages);
                Assert.False(view.Visible);
                Assert.False(File.Exists("Paper.txt"));
            }
            presenter.Dispose();
        }

        [Fact]
        public void BalanceInquiryPrintsTheCardsBalance()
        {
            Cashier cashier = Terminal(PAN, "02|000|2.00", "05|000|36.00");

            using (BalanceInquiryPresenter inquiry = new BalanceInquiryPresenter())
            {
                Assert.True(cashier.Answer(inquiry.StartInteraction));
            }

            string receipt = Assert.Single(Receipts());
            Assert.Equal("WIC Benefit Balance", Title(receipt));
            Assert.Contains("  2.00 GAL   Milk, any", receipt);
            // Column padding is kept in these strings, as Receipts does not squeeze spaces the way
            // ReceiptPrinterTests does.
            Assert.Contains(" 36.00 OZ    Breakfast cereal", receipt);
        }

        /// <summary>
        /// A synchronised terminal with alice logged in and a card with the balance lines in the
        /// reader.
        /// </summary>
        private static Cashier Terminal(string pan, params string[] balance)
        {
            TestTerminal.Start();
            TestTerminal.SynchronizeAndLogIn();
            // The card file holds key=value lines, with one Balance line per benefit.
            File.WriteAllLines("Card.txt", new[]
            {
                "PAN=" + pan, "IssuingEntity=1", "IssuingDate=2026-11-01", "FirstDateToSpend=2026-12-01",
                "Expiration=2026-12-31", "BenefitMonth=202612"
            }.Concat(balance.Select(b => "Balance=" + b)));
            return Cashier.Register();
        }

        /// <summary>
        /// Starts a sale as the main menu does.
        /// </summary>
        private static MainView StartSale(Cashier cashier, out Presenter presenter)
        {
            Presenter sale = new Presenter();
            MainView view = new MainView(sale);
            // Disposing the presenter when the form closes is what lets the tests check
            // view.IsDisposed after a sale ends.
            view.FormClosed += (sender, e) => sale.Dispose();
            Assert.True(cashier.Answer(sale.StartInteraction));
            presenter = sale;
            return view;
        }

        /// <summary>
        /// Adds an item as the scanner's handler does.
        /// </summary>
        private static void Scan(Cashier cashier, Presenter presenter, string code)
        {
            // The lookup uses the authority number, the current time and true, and passes on both
            // the APL record and the store item found.
            SearchItemService.SearchItemResult result = RootWorkItem.Services.Get<SearchItemService>()
                .SearchItem("600001", code, DateTime.Now, true);
            cashier.Answer(() => presenter.ScanItem(result.APLRecord, result.Item));
        }

        /// <summary>
        /// Selects the row and presses Void.
        /// </summary>
        private static void VoidRow(Cashier cashier, MainView view, int row)
        {
            // Single throws if the view holds more than one list or button panel, or no Void
            // button, so a layout change fails here.
            view.Controls.OfType<ListView>().Single().Items[row].Selected = true;
            Button button = view.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Void");
            cashier.Answer(button.PerformClick);
        }

        /// <summary>
        /// The receipts on the paper, each starting after the store's header.
        /// </summary>
        private static string[] Receipts()
        {
            // Splitting on the store's header line drops that header and leaves one string per
            // receipt.
            return File.ReadAllText("Paper.txt").Split(new[] { "Welcome to Corner Grocery" }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Title(string receipt)
        {
            // Split on '\n' leaves '\r' on each line, which Trim removes, and the filter skips
            // blank lines and lines made only of '='.
            return receipt.Split('\n').Select(l => l.Trim()).First(l => l.Trim('=').Length > 0);
        }
    }
}
