using System.Windows.Forms;

using TransactionItem = UI.Features.Redemption.FoodBasket.TransactionItem;

namespace UI.Services.VoidItem
{
    /// <summary>
    /// Asks the cashier how many of a line's units still standing to void.
    /// </summary>
    public class VoidItemService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(VoidItemService));

        /// <summary>
        /// The units to void, or null when the cashier cancels.
        /// </summary>
        public virtual int? VoidItem(TransactionItem item)
        {
            using (Form form = new Form())
            {
                form.Text = "Void item";
                form.ClientSize = new System.Drawing.Size(240, 160);
                FlowLayoutPanel panel = new FlowLayoutPanel() { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
                int standing = item.Multiplier - item.VoidMultiplier;
                NumericUpDown quantity = new NumericUpDown() { Minimum = 1, Maximum = standing, Value = standing };
                Button okButton = new Button() { Text = "OK", DialogResult = DialogResult.OK };
                Button cancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                panel.Controls.AddRange(new Control[]
                {
                    new Label() { Text = item.StoreItemDescription, Width = 220 },
                    new Label() { Text = "Units to void" }, quantity,
                    okButton, cancelButton
                });
                form.Controls.Add(panel);
                if (form.ShowDialog() != DialogResult.OK)
                {
                    logger.Debug("VoidItem cancelled");
                    return null;
                }
                return (int)quantity.Value;
            }
        }
    }
}
