using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using OpenNETCF.IoC;

using UI.Model;
using UI.Services.ReceiptConfirmation;
using UI.Services.ScanItem;
using UI.Services.VoidItem;

using TransactionItem = UI.Features.Redemption.FoodBasket.TransactionItem;

namespace Tests
{
    /// <summary>
    /// Answers the terminal's dialogs as a cashier would: the three dialog services of
    /// RootWorkItem, and OK on each message box the program shows while Answer runs.
    /// </summary>
    public sealed class Cashier
    {
        /// <summary>
        /// The caption of each message box answered, in order.
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>
        /// The quantity answered for the next item; the price is the store's unless one is keyed.
        /// </summary>
        public int Quantity = 1;

        public decimal? Price;

        /// <summary>
        /// The number of times an item's quantity was asked.
        /// </summary>
        public int ItemsAsked;

        /// <summary>
        /// Registers the cashier's answers; call after TestTerminal.Start().
        /// </summary>
        public static Cashier Register()
        {
            Cashier cashier = new Cashier();
            RootWorkItem.Services.Add<ScanItemService>(new ScanItemAnswer(cashier));
            RootWorkItem.Services.Add<VoidItemService>(new VoidItemAnswer());
            RootWorkItem.Services.Add<ReceiptConfirmationService>(new ReceiptAnswer(cashier));
            return cashier;
        }

        /// <summary>
        /// Runs the action on this thread, pressing OK on every modal form it opens.
        /// </summary>
        public T Answer<T>(Func<T> action)
        {
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        this.Messages.Add(form.Text);
                        form.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                return action();
            }
        }

        public void Answer(Action action)
        {
            this.Answer(() =>
            {
                action();
                return true;
            });
        }

        private sealed class ScanItemAnswer : ScanItemService
        {
            private readonly Cashier cashier;

            public ScanItemAnswer(Cashier cashier)
            {
                this.cashier = cashier;
            }

            public override ScanItemResult ScanItem(APLRecord aplRecord, Item item)
            {
                this.cashier.ItemsAsked++;
                return new ScanItemResult() { Price = this.cashier.Price ?? item.Price, Quantity = this.cashier.Quantity };
            }
        }

        /// <summary>
        /// Voids one unit of the line.
        /// </summary>
        private sealed class VoidItemAnswer : VoidItemService
        {
            public override int? VoidItem(TransactionItem item)
            {
                return 1;
            }
        }

        /// <summary>
        /// Says each receipt was printed; a print error is noted among the messages and not
        /// retried, so that a printer that keeps failing cannot hold the test.
        /// </summary>
        private sealed class ReceiptAnswer : ReceiptConfirmationService
        {
            private readonly Cashier cashier;

            public ReceiptAnswer(Cashier cashier)
            {
                this.cashier = cashier;
            }

            public override bool PrintAgain(string text)
            {
                this.cashier.Messages.Add(text);
                return false;
            }

            public override bool ReceiptSuccessfullePrinted()
            {
                return true;
            }
        }
    }
}
