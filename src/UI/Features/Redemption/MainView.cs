using System;
using System.Windows.Forms;

using UI.Interfaces;

namespace UI.Features.Redemption
{
    /// <summary>
    /// The sale window: the basket's lines and the sale's actions.
    /// </summary>
    public class MainView : Form, IPOSView
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MainView));

        private readonly Presenter presenter;
        private readonly ListView lines = new ListView();
        private readonly Label statusLabel = new Label();

        public MainView(Presenter presenter)
        {
            this.presenter = presenter;
            this.presenter.View = this;

            this.Text = "WIC Sale";
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.lines.View = View.Details;
            this.lines.FullRowSelect = true;
            this.lines.MultiSelect = false;
            this.lines.Dock = DockStyle.Fill;
            this.lines.Columns.Add("Item", 150);
            this.lines.Columns.Add("Qty", 40);
            this.lines.Columns.Add("Price", 60);
            this.lines.Columns.Add("Void", 40);
            this.statusLabel.Dock = DockStyle.Top;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 64;
            this.AddButton(buttons, "Add item", () => this.presenter.AddItemManually());
            this.AddButton(buttons, "Void", this.VoidSelectedLine);
            this.AddButton(buttons, "Confirm", () =>
            {
                if (this.presenter.DoPreConfirmActions())
                {
                    this.presenter.ConfirmTransaction();
                }
            });
            this.AddButton(buttons, "Cancel", () => this.presenter.CancelTransaction());
            this.AddButton(buttons, "Exit", () => this.presenter.OnExitRequested());

            this.Controls.Add(this.lines);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(buttons);
        }

        public void StartTransaction()
        {
            this.lines.Items.Clear();
            this.ShowInfoMessage("Sale", "Scan or add items");
        }

        public void AddItem(string description, decimal price, int quantity)
        {
            TransactionLineViewModel line = new TransactionLineViewModel()
            {
                Index = this.lines.Items.Count,
                Description = description,
                Price = price,
                Quantity = quantity
            };
            ListViewItem row = new ListViewItem(new string[] { description, quantity.ToString(), price.ToString("0.00"), string.Empty });
            row.Tag = line;
            this.lines.Items.Add(row);
        }

        public void VoidItem(TransactionLineViewModel line, int voidMultiplier)
        {
            line.VoidedQuantity = voidMultiplier;
            this.lines.Items[line.Index].SubItems[3].Text = voidMultiplier.ToString();
        }

        public void ShowMessage(string title, string text)
        {
            MessageBox.Show(text, title);
        }

        public void ShowErrorMessage(string text, Exception exception)
        {
            logger.Error(text, exception);
            MessageBox.Show(text + Environment.NewLine + exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowInfoMessage(string title, string text)
        {
            this.statusLabel.Text = title + ": " + text;
            this.statusLabel.Refresh();
        }

        private void VoidSelectedLine()
        {
            if (this.lines.SelectedItems.Count == 1)
            {
                this.presenter.VoidItem((TransactionLineViewModel)this.lines.SelectedItems[0].Tag);
            }
        }

        private void AddButton(FlowLayoutPanel buttons, string text, Action action)
        {
            Button button = new Button();
            button.Text = text;
            button.Width = 60;
            button.Click += (sender, e) => action();
            buttons.Controls.Add(button);
        }
    }
}
