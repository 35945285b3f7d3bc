/*
 * Shows modal Yes/No message boxes about the receipt and answers true only when the cashier picks
 * Yes. Both methods are virtual, so a subclass can replace the dialog.
 */
using System.Windows.Forms;

namespace UI.Services.ReceiptConfirmation
{
    /// <summary>
    /// Asks the cashier about a printed receipt.
    /// </summary>
    public class ReceiptConfirmationService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ReceiptConfirmationService));

        public virtual bool PrintAgain(string text)
        {
            // Only this question is logged. The printed-correctly question is not.
            logger.Info(text);
            return MessageBox.Show(text, "Receipt", MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        public virtual bool ReceiptSuccessfullePrinted()
        {
            return MessageBox.Show("Was the receipt printed correctly?", "Receipt", MessageBoxButtons.YesNo) == DialogResult.Yes;
        }
    }
}
