using System.Windows.Forms;

using UI.Helpers;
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
            NumericUpDown quantity = new NumericUpDown() { Minimum = 1, Maximum = 99, Value = 1 };
            NumericUpDown price = new NumericUpDown() { Maximum = 9999, DecimalPlaces = 2, Value = item.Price };
            price.Enabled = item.RequirePriceEntry || aplRecord.IsCVV;
            using (Form form = FormHelper.CreateDialog(item.Description,
                new Label() { Text = aplRecord.ItemDescription },
                new Label() { Text = "Quantity" }, quantity,
                new Label() { Text = "Price" }, price))
            {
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
