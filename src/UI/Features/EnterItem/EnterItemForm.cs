using System;
using System.Windows.Forms;

using UI.Helpers;
using UI.Services;

namespace UI.Features.EnterItem
{
    /// <summary>
    /// The code of an item typed by hand, searched in the WIC authority's APL data and the store's
    /// items.
    /// </summary>
    public class EnterItemForm : Form
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(EnterItemForm));

        private readonly SearchItemService searchItemService;
        private readonly string bin;
        private readonly DateTime date;
        private readonly TextBox codeText = new TextBox();
        private readonly Label messageLabel = new Label();

        public EnterItemForm(SearchItemService searchItemService, string bin, DateTime date)
        {
            this.searchItemService = searchItemService;
            this.bin = bin;
            this.date = date;

            this.Text = "Enter item";
            this.ClientSize = new System.Drawing.Size(240, 180);
            Button okButton = new Button() { Text = "OK" };
            okButton.Click += this.OkButton_Click;
            Button cancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            FormHelper.Stack(this, new Label() { Text = "UPC/PLU" }, this.codeText, okButton, cancelButton, this.messageLabel);
        }

        public SearchItemService.SearchItemResult SearchItemResult { get; private set; }

        private void OkButton_Click(object sender, EventArgs e)
        {
            string code = this.codeText.Text.Trim();
            if (code.Length == 0)
            {
                this.messageLabel.Text = "Please enter a code";
                return;
            }
            SearchItemService.SearchItemResult result = this.searchItemService.SearchItem(this.bin, code, this.date, false);
            if (result.APLRecordNotFound)
            {
                this.messageLabel.Text = "WIC Item not found";
            }
            else if (result.ItemNotFound)
            {
                this.messageLabel.Text = "Item not found";
            }
            else
            {
                logger.DebugFormat("Item {0} entered", code);
                this.SearchItemResult = result;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
