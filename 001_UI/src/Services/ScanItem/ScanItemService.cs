using System.Windows.Forms;

using UI.Model;

namespace UI.Services.ScanItem
{
    /// <summary>
    /// Asks the cashier for the quantity of a found item, and its price where the item asks for it
    /// or the APL record is a cash value one.
    /// </summary>
    public class ScanItemService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ScanItemService));

        public class ScanItemResult
        {
            public decimal Price { get; set; }

            public int Quantity { get; set; }
        }

        /// <summary>
        /// The price and quantity, or null when the cashier cancels.
        /// </summary>
        public virtual ScanItemResult ScanItem(APLRecord aplRecord, Item item)
        {
            using (Form form = new Form())
            {
                form.Text = item.Description;
                form.ClientSize = new System.Drawing.Size(240, 200);
                FlowLayoutPanel panel = new FlowLayoutPanel() { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
                NumericUpDown quantity = new NumericUpDown() { Minimum = 1, Maximum = 99, Value = 1 };
                NumericUpDown price = new NumericUpDown() { Maximum = 9999, DecimalPlaces = 2, Value = item.Price };
                price.Enabled = item.RequirePriceEntry || aplRecord.IsCVV;
                Button okButton = new Button() { Text = "OK", DialogResult = DialogResult.OK };
                Button cancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                panel.Controls.AddRange(new Control[]
                {
                    new Label() { Text = aplRecord.ItemDescription, Width = 220 },
                    new Label() { Text = "Quantity" }, quantity,
                    new Label() { Text = "Price" }, price,
                    okButton, cancelButton
                });
                form.Controls.Add(panel);
                if (form.ShowDialog() != DialogResult.OK)
                {
                    logger.Debug("ScanItem cancelled");
                    return null;
                }
                return new ScanItemResult() { Price = price.Value, Quantity = (int)quantity.Value };
            }
        }
    }
}
