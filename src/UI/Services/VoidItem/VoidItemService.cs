using System.Windows.Forms;

using UI.Helpers;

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
            int standing = item.Multiplier - item.VoidMultiplier;
            NumericUpDown quantity = new NumericUpDown() { Minimum = 1, Maximum = standing, Value = standing };
            using (Form form = FormHelper.CreateDialog("Void item",
                new Label() { Text = item.StoreItemDescription },
                new Label() { Text = "Units to void" }, quantity))
            {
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
