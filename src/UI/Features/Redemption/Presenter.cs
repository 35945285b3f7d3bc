/*
 * Runs a benefit-card redemption session on a handheld terminal. It powers the barcode scanner,
 * turns scanned or manually entered codes into basket lines, and at the end debits the card and
 * prints receipts. StartInteraction powers the scanner, runs the base start and builds a
 * FoodBasket over the current transaction's items. The scanner handler and AddItemManually share
 * the scanningItem flag, so only one item is handled at a time, and both stop once itemcount
 * reaches MaxItems. ConfirmTransaction saves a temporary transaction, debits the card, commits
 * with the returned signature and prints the closing receipts, while failures on the card side go
 * to CancelTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VPOS;
using UI.Features.BeginningBalance;
using UI.Features.EnterItem;
using UI.Helpers;
using UI.Interfaces;
using UI.Model;
using UI.Services;
using UI.Services.ReceiptConfirmation;
using UI.Services.ScanItem;
using UI.Services.VoidItem;
using XPDANET;
using OpenNETCF.IoC;

namespace UI.Features.Redemption
{
    /// <summary>
    /// Extends the shared POS presenter. Its inherited members (_currentTransaction, _view,
    /// _repository, _userSettings, _securityService, logger) supply the transaction, view, settings
    /// and logging used throughout.
    /// </summary>
    public class Presenter : POS.AbstractPOSPresenter
    {
        /// <summary>
        /// Created in ScannerPowerOn and released and set to null in ScannerPowerOff. A null value
        /// tells ScannerPowerOff that there is no port to release and no power to switch off.
        /// </summary>
        private ScannerPort sport;

        private DeviceCtrl m_DeviceCtrl = new DeviceCtrl();
        private SearchItemService searchItemService;
        private ScanItemService scanItemService;
        private VoidItemService voidItemService;
        private ReceiptConfirmationService confirmReceiptService;

        /// <summary>
        /// Null until StartInteraction gets past the base start. ItemsToSell is the only member
        /// here that checks it for null before use.
        /// </summary>
        private FoodBasket foodBasket;
        /// <summary>
        /// Re-entrancy guard shared by the scanner handler and AddItemManually. A barcode that
        /// arrives while another item, or the manual-entry dialog, is being handled is dropped
        /// rather than queued.
        /// </summary>
        private bool scanningItem = false;
        /// <summary>
        /// Counts items successfully added since StartInteraction reset it, and is compared with
        /// MaxItems. Voiding a line does not lower it.
        /// </summary>
        private int itemcount = 0;

        public Presenter()
        {
            // Each field holds whatever the root work item's service collection returns at
            // construction, so these services have to be registered before a Presenter is created.
            searchItemService = RootWorkItem.Services.Get<SearchItemService>();
            scanItemService = RootWorkItem.Services.Get<ScanItemService>();
            voidItemService = RootWorkItem.Services.Get<VoidItemService>();
            confirmReceiptService = RootWorkItem.Services.Get<ReceiptConfirmationService>();
        }

        public override bool StartInteraction()
        {
            logger.Debug("+Redemtpion.Presenter.StartInteraction");
            try
            {


                // The scanner is powered before the base start runs. A base start that returns
                // false leaves it on, and this method does not switch it off again. If
                // ScannerPowerOn throws, the catch block below requests exit.
                ScannerPowerOn();
                if (!base.StartInteraction())
                {
                    logger.Debug("-Redemtpion.Presenter.StartInteraction");
                    return false;
                }

                // Needs _currentTransaction and the repository settings that the base start
                // prepares. The basket wraps the transaction's items together with the terminal
                // surcharge.
                foodBasket = new FoodBasket(this._currentTransaction.Items, this._repository.CurrentTerminalSettings.Surcharge);

                // When the preference is set, the card must still be readable. The beginning
                // balance is printed and the card is then reconnected. A missing card or any
                // reconnect result other than success cancels the transaction and ends the start
                // with false.
                if (this._userSettings.PreferencesSettings.PrintBeginningBalance)
                {
                    if (this.CardStillPresent)
                    {
                        PrintBeginningBalance();
                        if (this.ReconnectCard() != SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS)
                        {
                            CancelTransaction();
                            logger.Debug("-Redemtpion.Presenter.StartInteraction");
                            return false;
                        }
                    }
                    else
                    {
                        CancelTransaction();
                        logger.Debug("-Redemtpion.Presenter.StartInteraction");
                        return false;
                    }
                }

                (this._view as MainView).StartTransaction();
                
                // Reset per interaction, so the MaxItems limit applies to each transaction
                // separately.
                itemcount=0;

                logger.Debug("-Redemtpion.Presenter.StartInteraction");
                return true;
            }
            catch (Exception ex)
            {
                // On any exception the interaction is marked no longer alive, the error is shown
                // and exit is requested. The scanner is powered off only if the base accepts the
                // exit.
                this._userInteractionAlive = false;
                this._view.ShowErrorMessage("Start transaction error: " + ex.Message, ex);
                this.OnExitRequested();
                logger.Debug("-Redemtpion.Presenter.StartInteraction");
                return false;
            }
        }

        public override bool OnExitRequested()
        {
            // The scanner is powered off only when the base accepts the exit. A refused exit
            // leaves the scanner listening for barcodes.
            if (base.OnExitRequested())
            {
                this.ScannerPowerOff();
                return true;
            }
            return false;
        }

        private void scanner_DataReceived(object sender, ScannerEventArgs e)
        {
            logger.DebugFormat("DataReceived: {0}", e.BarcodeValue);
            // A barcode that arrives while another item is being handled is ignored, not buffered.
            if (scanningItem)
            {
                logger.Debug("scanning true");
                return;
            }

            this.scanningItem = true;
            try
            {
                // At the limit the barcode is ignored without a message. For example, with
                // MaxItems 20 and itemcount 20 the return runs through finally, so the flag is
                // still cleared.
                if (this.itemcount >= this._userSettings.PreferencesSettings.MaxItems)
                    return;

                logger.Debug("search upcplu");
                // Searches by the transaction's BIN, the scanned value and the transaction date.
                // The result tells apart a missing APL record, a missing item and a found pair.
                SearchItemService.SearchItemResult result = this.searchItemService.SearchItem(this._currentTransaction.BIN, e.BarcodeValue, this._currentTransaction.TransactionDate, true);

                // The APL check comes first, so it decides the message whenever both not-found
                // flags are set.
                if (result.APLRecordNotFound)
                {
                    logger.Debug("APL not found");
                    this._view.ShowMessage("New Item", "WIC Item not found");
                }
                else if (result.ItemNotFound)
                {
                    logger.Debug("Item not found");
                    this._view.ShowMessage("New Item", "Item not found");
                }
                else
                {
                    logger.Debug("Open scan item form");
                    ScanItem(result.APLRecord, result.Item);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Scan item error: {0}", ex);
                this._view.ShowErrorMessage(ex.Message, ex);
            }
            finally
            {
                // Clearing the flag in finally keeps the scanner usable after an error or the
                // early MaxItems return.
                scanningItem = false;
            }
        }

        public void AddItemManually()
        {
            // This check sits outside the try block, so a call made while busy returns without
            // running finally, which would otherwise clear the other caller's flag.
            if (this.scanningItem) return;
            EnterItemForm enterItemForm = null;
            try
            {
                // The flag is set inside try so that the finally block always clears it, including
                // on the MaxItems return.
                this.scanningItem = true;

                if (this.itemcount >= this._userSettings.PreferencesSettings.MaxItems)
                    return;

                // The dialog does its own searching with the same service, BIN and date. Only an
                // OK result passes its found record and item on to ScanItem.
                enterItemForm = new EnterItemForm(this.searchItemService, this._currentTransaction.BIN, this._currentTransaction.TransactionDate);
                if (enterItemForm.ShowDialog() == DialogResult.OK)
                {
                    this.ScanItem(enterItemForm.SearchItemResult.APLRecord, enterItemForm.SearchItemResult.Item);
                }
            }
            finally
            {
                // The dialog is disposed whether it was confirmed, cancelled or failed.
                if (enterItemForm != null)
                    enterItemForm.Dispose();
                this.scanningItem = false;
            }
        }

        public void ScanItem(APLRecord aplRecord, Item item)
        {            
            try
            {
                logger.Debug("MWIC-119: Checking if card is stil present");
                // The card is checked before every item. A card that can no longer be read cancels
                // the whole transaction instead of skipping just this item.
                if (!this.CardStillPresent)
                {
                    this.CancelTransaction();
                    return;
                }

                logger.Debug("MWIC-119: card is still present!");
                // The scan service supplies the price and quantity. A null result adds nothing and
                // shows nothing.
                ScanItemService.ScanItemResult result = this.scanItemService.ScanItem(aplRecord, item);
                if (result != null)
                {
                    FoodBasket.AddItemResult addItemResult;

                    // For IsCVV records the ninth argument is the scanned price instead of the
                    // record's BenefitQuantity. Every other argument is the same in both branches.
                    if (aplRecord.IsCVV)
                        addItemResult = this.foodBasket.TryAdd(
                           aplRecord.UPCPLU,
                           aplRecord.ItemDescription,
                           item.Description,
                           aplRecord.CategoryCode,
                           aplRecord.CategoryDescription,
                           aplRecord.SubcategoryCode,
                           aplRecord.SubcategoryDescription,
                           aplRecord.BroadbandSubcatDescription,
                           result.Price,
                           result.Quantity,
                           item.ItemNumber,
                           result.Price,
                           aplRecord.HasBroadbandItem);
                    else
                        addItemResult = this.foodBasket.TryAdd(aplRecord.UPCPLU,
                           aplRecord.ItemDescription,
                           item.Description,
                           aplRecord.CategoryCode,
                           aplRecord.CategoryDescription,
                           aplRecord.SubcategoryCode,
                           aplRecord.SubcategoryDescription,
                           aplRecord.BroadbandSubcatDescription,
                           aplRecord.BenefitQuantity,
                           result.Quantity,
                           item.ItemNumber, result.Price, aplRecord.HasBroadbandItem);

                    // Both shortage results show the same message and leave itemcount and the view
                    // unchanged. Every other AddItemResult is treated as a successful add.
                    if (addItemResult == FoodBasket.AddItemResult.BalanceExeeded || addItemResult == FoodBasket.AddItemResult.NoBalanceRemains)
                    {
                        this._view.ShowMessage("Scan Item", "Not enough benefits to redeem this item");
                        return;
                    }
                    else
                    {
                        // This is the only place itemcount grows, so it counts accepted adds and
                        // not attempts.
                        this.itemcount++;
                        (this._view as MainView).AddItem(item.Description, result.Price, result.Quantity);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and not rethrown, so a caller such as the scanner handler
                // finishes normally and clears its flag.
                this._view.ShowErrorMessage(ex.Message, ex);
            }
        }        

        internal void VoidItem(TransactionLineViewModel item)
        {
            // The view line's Index is taken as a position in the basket's TransactionItems. An
            // index at or past the end is ignored.
            if (this.foodBasket.TransactionItems.Count() > item.Index)
            {
                FoodBasket.TransactionItem transItem = this.foodBasket.TransactionItems.ElementAt(item.Index);
                // A line can be voided only while part of its multiplier is still unvoided. For
                // example, Multiplier 3 with VoidMultiplier 1 can still be voided, but 3 and 3
                // cannot.
                if (transItem.Multiplier > transItem.VoidMultiplier)
                {
                    // A null result from the void service leaves the basket and the view
                    // unchanged.
                    int? voidedMultipler = voidItemService.VoidItem(transItem);
                    if (voidedMultipler.HasValue)
                    {
                        // The basket is updated first, and the view is then passed the line's
                        // VoidMultiplier as read after that call.
                        this.foodBasket.VoidItem(item.Index, voidedMultipler.Value);
                        ((MainView)this._view).VoidItem(item, transItem.VoidMultiplier);
                    }
                }
            }
        }

        public bool ItemsToSell
        {
            // False before StartInteraction has built the basket, and also while it has no lines.
            get { return this.foodBasket != null && this.foodBasket.TransactionItems.Count() > 0; }
        }

        /// <summary>
        /// Returns true only when the basket has lines, the card is still readable, the utilization
        /// receipt loop has finished and the card reconnects. An empty basket or an exception
        /// returns false without cancelling. A missing card or a failed reconnect cancels.
        /// </summary>
        public bool DoPreConfirmActions()
        {
            try
            {
                if (this.foodBasket.TransactionItems.Count() == 0)
                    return false;

                if (!this.CardStillPresent)
                {
                    this.CancelTransaction();
                    return false;
                }

                ShowInfoMessage("Printing receipt", "Please wait...");
                PrintUtilizationReceipt();

                if (this.ReconnectCard() != SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS)
                {
                    this.CancelTransaction();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                this._view.ShowErrorMessage("Print Receipt Error. The transaction could not be completed", ex);
                logger.Error("Print Receipt Error", ex);
                return false;
            }
        }

        public void ConfirmTransaction()
        {
            logger.Debug("+ConfirmTransaction [MWIC-151]");

            string tmpTransactionFile;
            try
            {
                // The temporary save comes before the debit so that a failed debit can be rolled
                // back. If the save fails, the method returns before any debit and without closing
                // the interaction.
                tmpTransactionFile = SaveTemporaryTransaction();
            }
            catch (Exception ex)
            {
                this._view.ShowErrorMessage("Save transaction error. The transaction could not be completed", ex);
                logger.Error("Save transaction error.", ex);
                logger.Debug("-ConfirmTransaction [MWIC-151]");
                return;
            }

            // Starts as success, so an empty utilization list behaves like a successful debit that
            // returned an empty signature.
            SoliSYSTEMS.WSPI.WSPI_RETURN_CODE wspi_result = SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS;
            ShowInfoMessage("Updating Balance", "Please wait...");
            List<SoliSYSTEMS.WSPI.WICItemStructure> utilizationItems = this.foodBasket.Utilization.ToList<SoliSYSTEMS.WSPI.WICItemStructure>();
            byte[] signature;
            // With nothing used the card is not debited. CommitTransaction then receives an empty
            // signature and stores an empty signature string.
            if (utilizationItems.Count == 0)
            {
                signature = new byte[0];
            }
            else
            {
                wspi_result = SoliSYSTEMS.WSPI.WICRegisterService.Instance.DebitBalance(this._currentTransaction.TrxReference, utilizationItems, out signature);
                // Only an empty signature together with a failed code aborts. A failed code that
                // still returns a signature carries on, and the ending balance is then printed as
                // if the card were removed.
                if (signature.Length == 0)
                {
                    if (wspi_result != SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS)
                    {
                        // Rollback is skipped in training mode because SaveTemporaryTransaction
                        // saved nothing there and returned an empty string.
                        if (this.GetWSPIMode() != SoliSYSTEMS.WSPI.PROCESSING_MODE.TRAINING)
                            this._repository.RollbackTransaction(tmpTransactionFile);
                        SoliSYSTEMS.WSPI.WICRegisterService.Instance.ShowMessage(SoliSYSTEMS.WSPI.Settings.TerminalPhrases.Phrase.DEBIT_FAILED_TERMINATE, true);
                        CancelTransaction();
                        logger.Debug("-ConfirmTransaction [MWIC-151]");
                        return;
                    }
                }
            }
            // From here on the debit has already happened. A commit or print failure is reported
            // with a message saying benefits were deducted, and the interaction is still closed.
            try
            {
                ShowInfoMessage("Printing Receipt", "Please wait...");
                CommitTransaction(signature, tmpTransactionFile);

                // Training mode prints from local data. Otherwise a failed debit code is passed on
                // as "card removed", which skips reading the balance again.
                if (this.GetWSPIMode() == SoliSYSTEMS.WSPI.PROCESSING_MODE.TRAINING)
                    PrintEndingBalanceTrainingMode();
                else
                    PrintEndingBalance(wspi_result != SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS);

                System.Threading.Thread.Sleep(500);
                PrintCashierReceipt();
            }
            catch (Exception ex)
            {
                this._view.ShowErrorMessage("Confirm transaction error.The benefits were deducted!.", ex);
                logger.Error("Save transaction error.", ex);

            }

            // Reached after a commit or print failure too, so the session always ends once the
            // debit step is passed.
            this.CloseInteraction();
            logger.Debug("-ConfirmTransaction [MWIC-151]");

        }

        public void CancelTransaction()
        {
            try
            {
                ShowInfoMessage("Canceling transaction", "Please wait...");
                // The basket is cleared before printing, so both receipts are printed from the
                // cleared basket. CloseInteraction runs only if both print loops finish without an
                // exception.
                this.foodBasket.Clear();
                PrintUtilizationReceipt();
                PrintCashierReceipt();
                this.CloseInteraction();
            }
            catch (Exception ex)
            {
                this._view.ShowErrorMessage("Cancel transaction error.", ex);
                logger.Error("Cancel transaction error.", ex);
            }
        }

        private string SaveTemporaryTransaction()
        {
            logger.Debug("+SaveTemporaryTransaction [MWIC-151]");

            // Training mode saves nothing and returns an empty identifier, which the rollback and
            // commit paths check for separately.
            if (this.GetWSPIMode() == SoliSYSTEMS.WSPI.PROCESSING_MODE.TRAINING)
                return String.Empty;

            // IssuingEntity is parsed as a decimal when it is not empty. Non-numeric text throws
            // here, and ConfirmTransaction's first catch reports it before any debit.
            Transaction transaction = new Transaction()
            {
                BIE = string.IsNullOrEmpty(this._currentTransaction.IssuingEntity) ? (decimal?)null : decimal.Parse(this._currentTransaction.IssuingEntity),
                IssuingDate = this._currentTransaction.IssuingDate,
                BIN = this._currentTransaction.WICAuthority.BIN,
                CashierNumber = this._securityService.Cashier.CashierNumber,
                FirstDateToSpend = this._currentTransaction.FirstDateToSpend,
                PAN = this._currentTransaction.PAN,
                TransactionDate = this._currentTransaction.TransactionDate,
                TraceAuditNumber = this._currentTransaction.TraceAuditNumber,
                TransactionAmount = 0
            };

            // Each claim-file line becomes one detail and adds PurchaseQuantity × ItemPrice to
            // TransactionAmount. For example, lines of 2 × 1.50 and 1 × 3.00 give 6.00.
            foreach (var lineItem in this.foodBasket.ClaimFileLines)
            {
                transaction.AddDetail(new TransactionDetail() { CategoryCode = lineItem.CategoryCode, CategoryDescription = lineItem.CategoryDescription, ItemDescription = lineItem.ItemDescription, ItemNumber = lineItem.ItemNumber, SubcategoryCode = lineItem.SubcategoryCode, SubcategoryDescription = lineItem.SubcategoryDescription, UPCPLU = lineItem.UPCPLU, Price = lineItem.ItemPrice, PurchasedUnits = lineItem.PurchaseUnits, PurchaseQuantity = lineItem.PurchaseQuantity });

                if (lineItem.CategoryCode.Equals("19"))
                    transaction.TransactionAmount += (lineItem.PurchaseQuantity * lineItem.ItemPrice);
                else
                    transaction.TransactionAmount += (lineItem.PurchaseQuantity * lineItem.ItemPrice);
            }

            logger.Debug("-SaveTemporaryTransaction [MWIC-151]");
            // The repository's return value identifies the saved temporary transaction. It is
            // later handed to RollbackTransaction or ConfirmTransaction.
            return this._repository.SaveTempTransaction(transaction);
        }

        private void CommitTransaction(byte[] signature, string tmpTransactionFile)
        {
            logger.Debug("+CommitTransaction [MWIC-151]");

            // Training mode confirms nothing, matching SaveTemporaryTransaction, which saved
            // nothing.
            if (this.GetWSPIMode() == SoliSYSTEMS.WSPI.PROCESSING_MODE.TRAINING)
                return;

            string digitalSignature = string.Empty;
            // The first twelve bytes are split into three 4-byte slices at offsets 0, 4 and 8, and
            // any later bytes are ignored. A non-empty signature shorter than twelve bytes makes
            // Array.Copy throw, and ConfirmTransaction's second catch reports it.
            if (signature.Length > 0)
            {
                byte[] CaTxNumber = new byte[4];
                byte[] Timestamp = new byte[4];
                byte[] TrxDatetime = new byte[4];

                Array.Copy(signature, CaTxNumber, 4);
                Array.Copy(signature, 4, Timestamp, 0, 4);
                Array.Copy(signature, 8, TrxDatetime, 0, 4);
                // Each slice is turned into hex text and placed after its fixed prefix in the
                // order shown. An empty signature leaves the string empty.
                digitalSignature = string.Format("8101008204{0}8304{1}8404{2}", UI.Helpers.BinaryHelper.ByteArrayToHexString(CaTxNumber), UI.Helpers.BinaryHelper.ByteArrayToHexString(Timestamp), UI.Helpers.BinaryHelper.ByteArrayToHexString(TrxDatetime));
            }
            this._repository.ConfirmTransaction(digitalSignature, tmpTransactionFile);
            logger.Debug("-CommitTransaction [MWIC-151]");

        }

        public override void Dispose()
        {
            // ScannerPowerOff does nothing once the port is null, so disposing after an accepted
            // exit does not release the scanner twice.
            base.Dispose();
            ScannerPowerOff();
        }

        public void PrintUtilizationReceipt()
        {
            // The loop reprints until the confirmation service reports a printed receipt, or until
            // the user declines a retry after an exception. Because FirstDateToSpend.Value is read
            // inside try, a missing date also ends up at the retry prompt.
            bool printError = true;
            Exception ex = null;
            while (printError)
            {
                try
                {
                    // Reset on every pass, so the finally block decides from this attempt only and
                    // not from an earlier failure.
                    ex = null;
                    new ReceiptPrinter().PrintUtilizationReceipt(
                        this._securityService.Cashier,
                        this._currentTransaction.TransactionDate,
                        this._currentTransaction.TransactionNumber,
                        this._currentTransaction.TraceAuditNumber,
                        this._currentTransaction.WICAuthority,
                        this._currentTransaction.PAN,
                        this._currentTransaction.FirstDateToSpend.Value,
                        this._currentTransaction.ExpirationDate,
                        this.foodBasket.Utilization.ToList<SoliSYSTEMS.WSPI.WICItemStructure>(),
                        this.foodBasket.TransactionItems);
                    // There is a 300 ms pause after a print call that did not throw, before the
                    // confirmation prompt.
                    System.Threading.Thread.Sleep(300);
                }
                catch (Exception exx)
                {
                    logger.Error(exx);
                    ex = exx;
                }
                finally
                {
                    // After an exception the user chooses whether to retry. After a clean call, a
                    // receipt that the user does not confirm as printed is printed again.
                    if (ex != null)
                    {
                        printError = this.confirmReceiptService.PrintAgain(string.Format("{0}. Try again ?", ex.Message));
                    }
                    else
                    {
                        printError = !this.confirmReceiptService.ReceiptSuccessfullePrinted();
                    }
                }
            }
        }

        private void PrintEndingBalance(bool cardremoved)
        {
            logger.Debug("+PrintEndingBalance");
            DateTime expirationDateDate = this._currentTransaction.ExpirationDate;
            DateTime firstDateToSpend = this._currentTransaction.FirstDateToSpend.Value;
            string issuingEntity = this._currentTransaction.IssuingEntity;
            DateTime issuingDate = this._currentTransaction.IssuingDate;
            string BenefitMonth = string.Empty;
            // The transaction's dates and the basket's remaining items act as fallbacks.
            // ReadBalance may overwrite them through its ref parameters.
            List<SoliSYSTEMS.WSPI.WICItemStructure> items = this.foodBasket.RemainingItems.ToList<SoliSYSTEMS.WSPI.WICItemStructure>();
            SoliSYSTEMS.WSPI.NextMonthBenefits nextMonthBenefits;
            SoliSYSTEMS.WSPI.STATUS_CHANGE_CODE statusChangeCode;

            bool errorReadingBalance = false;
            DateTime currentDate = WindowsCE.DateTime.Now.Date;
            // When the card is already treated as removed, no read is attempted and the printout
            // below uses the removed-card form.
            if (!cardremoved)
            {
                logger.Debug("+ReadBeginningBalance [MWIC-151]");
                ShowInfoMessage("Reading Balance", "Please wait...");
                SoliSYSTEMS.WSPI.WSPI_RETURN_CODE wspiresult = SoliSYSTEMS.WSPI.WICRegisterService.Instance.ReadBalance(
                    currentDate, false,
                    ref expirationDateDate,
                    ref firstDateToSpend,
                    ref issuingEntity,
                    ref issuingDate,
                    ref BenefitMonth,
                    ref items,
                    out nextMonthBenefits,
                    out statusChangeCode);

                // RF or MIFARE termination switches to the removed-card printout. The four listed
                // codes count as a usable read. Any other code prints "Balance could not be read",
                // with items as the read call left them.
                switch (wspiresult)
                {
                    case SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RF_FAILURE_TRANSACTION_TERMINATED:
                    case SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.MIFARE_FAILURE_TRANSACTION_TERMINATED:
                        cardremoved = true;
                        break;
                    case SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.ERR_CARD_NOT_SUPPORTED:
                    case SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.ERR_NOT_SIMULATED_CARD:
                    case SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS:
                    case SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.ERR_PACKET_SIZE_GT_MAX:
                        errorReadingBalance = false;
                        break;
                    default:
                        errorReadingBalance = true;
                        break;
                }
            }

            Exception ex = null;
            bool printError = true;
            while (printError)
            {
                try
                {
                    ex = null;
                    // The removed-card form uses the transaction's own expiration date and an
                    // empty item list, whatever the read returned.
                    if (cardremoved)
                    {
                        new ReceiptPrinter().PrintWICEndingBalance(
                        this._securityService.Cashier,
                        currentDate,
                        this._currentTransaction.TransactionNumber,
                        this._currentTransaction.TraceAuditNumber,
                        this._currentTransaction.WICAuthority,
                        this._currentTransaction.PAN,
                        this._currentTransaction.ExpirationDate,
                        "** Card was removed **",
                        new List<SoliSYSTEMS.WSPI.WICItemStructure>());
                    }
                    else
                    {
                        // Uses the expiration date and items as refreshed by ReadBalance, or the
                        // fallbacks when no read was made.
                        new ReceiptPrinter().PrintWICEndingBalance(
                        this._securityService.Cashier,
                        currentDate,
                        this._currentTransaction.TransactionNumber,
                        this._currentTransaction.TraceAuditNumber,
                        this._currentTransaction.WICAuthority,
                        this._currentTransaction.PAN,
                        expirationDateDate,
                        errorReadingBalance ? "Balance could not be read" : "",
                        items);
                    }
                }
                catch (Exception exx)
                {
                    logger.Error(exx);
                    ex = exx;
                }
                finally
                {
                    if (ex != null)
                    {
                        printError = this.confirmReceiptService.PrintAgain(string.Format("{0}. Try again", ex.Message));
                    }
                    else
                    {
                        printError = !this.confirmReceiptService.ReceiptSuccessfullePrinted();
                    }
                }
            }
            logger.Debug("-PrintEndingBalance");

        }

        private void PrintEndingBalanceTrainingMode()
        {
            logger.Debug("+PrintEndingBalance Training");

            DateTime currentDate = WindowsCE.DateTime.Now.Date;
            bool printError = true;
            Exception ex = null;
            while (printError)
            {
                try
                {
                    ex = null;
                    // Without a card read, the dates decide the printout. When today is past the
                    // transaction's expiration, next-month benefits are printed only if their
                    // window covers today, with both ends included.
                    if (currentDate > this._currentTransaction.ExpirationDate)
                    {

                        // For example, with expiration on the 31st, today the 1st and a next-month
                        // window from the 1st to the 30th, the next-month items print with the
                        // 30th as the end date.
                        if (this._currentTransaction.NextMonthBenefits != null && (this._currentTransaction.NextMonthBenefits.FirstDateToSpendDate <= currentDate && this._currentTransaction.NextMonthBenefits.EndDateToSpendDate >= currentDate))
                        {
                            new ReceiptPrinter().PrintWICEndingBalance(
                                this._securityService.Cashier,
                                currentDate,
                                this._currentTransaction.TransactionNumber,
                                this._currentTransaction.TraceAuditNumber,
                                this._currentTransaction.WICAuthority,
                                this._currentTransaction.PAN,
                                this._currentTransaction.NextMonthBenefits.EndDateToSpendDate,
                                string.Empty,
                                this._currentTransaction.NextMonthBenefits.Items);
                        }
                        else
                        {
                            // Past expiration and outside any next-month window, the receipt
                            // prints with no end date and no items.
                            new ReceiptPrinter().PrintWICEndingBalance(
                                this._securityService.Cashier,
                                currentDate,
                                this._currentTransaction.TransactionNumber,
                                this._currentTransaction.TraceAuditNumber,
                                this._currentTransaction.WICAuthority,
                                this._currentTransaction.PAN,
                                null,
                                string.Empty,
                                new List<SoliSYSTEMS.WSPI.WICItemStructure>());
                        }
                    }
                    else
                    {
                        // Before expiration, the receipt uses the transaction date and the
                        // basket's remaining items, as the live path does when the card is not
                        // read.
                        new ReceiptPrinter().PrintWICEndingBalance(
                            this._securityService.Cashier,
                            this._currentTransaction.TransactionDate,
                            this._currentTransaction.TransactionNumber,
                            this._currentTransaction.TraceAuditNumber,
                            this._currentTransaction.WICAuthority,
                            this._currentTransaction.PAN,
                            this._currentTransaction.ExpirationDate,
                            string.Empty,
                            this.foodBasket.RemainingItems.ToList<SoliSYSTEMS.WSPI.WICItemStructure>());
                    }
                }
                catch (Exception exx)
                {
                    logger.Error(exx);
                    ex = exx;
                }
                finally
                {
                    if (ex != null)
                    {
                        printError = this.confirmReceiptService.PrintAgain(string.Format("{0}. Try again", ex.Message));
                    }
                    else
                    {
                        printError = !this.confirmReceiptService.ReceiptSuccessfullePrinted();
                    }
                }
            }
            logger.Debug("-PrintEndingBalance Training");
        }

        private void PrintCashierReceipt()
        {
            // Uses the same retry rules as the utilization receipt. The whole basket and the
            // terminal surcharge are passed to the printer.
            bool printError = true;
            Exception ex = null;
            while (printError)
            {
                try
                {
                    ex = null;
                    new ReceiptPrinter().PrintCashierReceipt(
                        this._securityService.Cashier,
                        this._currentTransaction.TransactionDate,
                        this._currentTransaction.TransactionNumber,
                        this._currentTransaction.TraceAuditNumber,
                        this.foodBasket,
                        this._repository.CurrentTerminalSettings.Surcharge);
                }
                catch (Exception exx)
                {
                    logger.Error(exx);
                    ex = exx;
                }
                finally
                {
                    if (ex != null)
                    {
                        printError = this.confirmReceiptService.PrintAgain(string.Format("{0}. Try again", ex.Message));
                    }
                    else
                    {
                        printError = !this.confirmReceiptService.ReceiptSuccessfullePrinted();
                    }
                }
            }
        }

        private void PrintBeginningBalance()
        {
            // Unlike the other print loops, there is no retry prompt. Exceptions are only logged,
            // and the loop repeats until the confirmation service reports the receipt as printed.
            bool printError = true;
            while (printError)
            {
                try
                {
                    new ReceiptPrinter().PrintWICBeginningBalance(
                        this._securityService.Cashier,
                        this._currentTransaction.TransactionDate,
                        this._currentTransaction.TransactionNumber,
                        this._currentTransaction.TraceAuditNumber,
                        this._currentTransaction.WICAuthority,
                        this._currentTransaction.PAN,
                        this._currentTransaction.FirstDateToSpend.Value,
                        this._currentTransaction.ExpirationDate,
                        this.foodBasket.RemainingItems.ToList<SoliSYSTEMS.WSPI.WICItemStructure>());
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message, ex);
                }
                finally
                {
                    printError = !this.confirmReceiptService.ReceiptSuccessfullePrinted();
                    // Each pass pauses 300 ms and pumps pending window messages before deciding
                    // whether to print again.
                    System.Threading.Thread.Sleep(300);
                    Application.DoEvents();
                }
            }
        }

        private void ScannerPowerOn()
        {
            logger.Debug("ScannerPowerOn start");
            try
            {
                // If the scanner already has power, only a new port is created and subscribed.
                // Otherwise the port is created, power is switched on and the status is checked
                // again.
                if (!DeviceCtrl.SCANPowerStatus())
                {

                    sport = new XPDANET.ScannerPort();
                    DeviceCtrl.SCANPowerOn();

                    // Power still off after switching on is turned into an exception. The catch
                    // below logs it and rethrows it, so the caller's start fails.
                    if (!DeviceCtrl.SCANPowerStatus())
                    {
                        logger.Debug("SCANPowerStatus false");
                        throw new Exception("Scanner is not available");
                    }
                    else
                    {
                        this.sport.DataReceived += new ScannerEventHandler(this.scanner_DataReceived);
                        // The handler is attached before scanning is enabled, so the first barcode
                        // after enabling reaches scanner_DataReceived.
                        this.sport.ScanEnable(true, false);
                    }
                }
                else
                {
                    sport = new XPDANET.ScannerPort();
                    this.sport.DataReceived += new ScannerEventHandler(this.scanner_DataReceived);
                    this.sport.ScanEnable(true, false);
                }

            }
            catch (Exception ex)
            {
                logger.Error("ScannerPowerOnError", ex);
                throw ex;
            }
        }

        private void ScannerPowerOff()
        {

            try
            {
                // Power is switched off only when a port exists, which makes repeated calls do
                // nothing after the first.
                if (this.sport != null)
                {
                    // Removal works with a new delegate instance because delegates compare equal
                    // by target and method.
                    this.sport.DataReceived -= new ScannerEventHandler(this.scanner_DataReceived);
                    this.sport.ScanEnable(false, false);
                    this.sport.Dispose();
                    this.sport = null;
                    DeviceCtrl.SCANPowerOff();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so exit and Dispose carry on even if the
                // scanner fails to shut down.
                logger.Error("ScannerPowerOff error", ex);
            }
        }

        private bool CardStillPresent
        {
            // Every access reads the card's PAN again. Any return code other than success counts
            // as the card being absent.
            get { return SoliSYSTEMS.WSPI.WICRegisterService.Instance.TryReadPAN() == SoliSYSTEMS.WSPI.WSPI_RETURN_CODE.RETURN_CODE_SUCCESS; }
        }

        private SoliSYSTEMS.WSPI.WSPI_RETURN_CODE ReconnectCard()
        {
            // Reconnecting uses the SAM PIN of the terminal helper. The cast assumes the helper is
            // a WELBEZOTerminalHelper and throws otherwise.
            return SoliSYSTEMS.WSPI.WICRegisterService.Instance.ReconnectCard(((UI.Helpers.WELBEZOTerminalHelper)SoliSYSTEMS.WSPI.WICRegisterService.Instance.TerminalHelper).SAMPin);
        }
    }
}
