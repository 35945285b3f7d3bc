using UI.Helpers;

namespace UI.Features.BeginningBalance
{
    /// <summary>
    /// The balance inquiry: prints the balance of the card in the reader.
    /// </summary>
    public class BalanceInquiryPresenter : POS.AbstractPOSPresenter
    {
        public override bool StartInteraction()
        {
            if (!this.ReadCard())
            {
                return false;
            }
            logger.InfoFormat("Balance inquiry {0}", this._currentTransaction.BIN);
            new ReceiptPrinter().PrintWICBenefitBalance(
                this._securityService.Cashier,
                this._currentTransaction.WICAuthority,
                this._currentTransaction.PAN,
                this._currentTransaction.FirstDateToSpend.Value,
                this._currentTransaction.ExpirationDate,
                this._currentTransaction.Items);
            return true;
        }
    }
}
