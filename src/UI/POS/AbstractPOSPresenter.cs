using System;
using System.Collections.Generic;
using System.Windows.Forms;

using OpenNETCF.IoC;
using SoliSYSTEMS.WSPI;

using UI.Interfaces;
using UI.Model;
using UI.Services;

namespace POS
{
    /// <summary>
    /// The base of the terminal's card interactions: it reads the shopper's card for the logged-in
    /// cashier and, for a sale, numbers it and shows its window.
    /// </summary>
    public abstract class AbstractPOSPresenter : IDisposable
    {
        protected log4net.ILog logger;

        protected bool _userInteractionAlive;
        protected IPOSView _view;
        protected RepositoryService _repository;
        protected UserSettingsService _userSettings;
        protected SecurityService _securityService;
        protected CurrentTransaction _currentTransaction;

        protected AbstractPOSPresenter()
        {
            this.logger = log4net.LogManager.GetLogger(this.GetType());
            this._repository = RootWorkItem.Services.Get<RepositoryService>();
            this._userSettings = RootWorkItem.Services.Get<UserSettingsService>();
            this._securityService = RootWorkItem.Services.Get<SecurityService>();
        }

        public IPOSView View
        {
            set { this._view = value; }
        }

        public virtual bool StartInteraction()
        {
            if (!this.ReadCard())
            {
                return false;
            }
            TransactionsSettings transactionsSettings = this._userSettings.TransactionsSettings;
            this._currentTransaction.TransactionDate = WindowsCE.DateTime.Now;
            this._currentTransaction.TransactionNumber = transactionsSettings.CurrentTrxNumber;
            this._currentTransaction.TraceAuditNumber = transactionsSettings.CurrentTrxNumber;
            this._currentTransaction.TrxReference = transactionsSettings.CurrentTrxNumber;
            transactionsSettings.CurrentTrxNumber++;
            transactionsSettings.Save();
            logger.InfoFormat("Transaction {0} started", this._currentTransaction.TransactionNumber);

            this._userInteractionAlive = true;
            this._view.Show();
            return true;
        }

        public virtual bool OnExitRequested()
        {
            this.CloseInteraction();
            return true;
        }

        public virtual void Dispose()
        {
            this._userInteractionAlive = false;
        }

        /// <summary>
        /// Reads the card in the reader into the current transaction; a missing card, an unknown
        /// WIC authority or a refused card end it with a message.
        /// </summary>
        protected bool ReadCard()
        {
            TerminalSettings terminalSettings = this._repository.CurrentTerminalSettings;
            if (this._securityService.Cashier == null)
            {
                return this.Refuse("Please log in first");
            }
            if (terminalSettings == null || terminalSettings.IsEmpty)
            {
                return this.Refuse("The terminal is not synchronized");
            }
            string pan;
            if (WICRegisterService.Instance.TryReadPAN(out pan) != WSPI_RETURN_CODE.RETURN_CODE_SUCCESS)
            {
                return this.Refuse("Please insert the card");
            }
            DateTime expiration = DateTime.MinValue;
            DateTime firstDateToSpend = DateTime.MinValue;
            DateTime issuingDate = DateTime.MinValue;
            string issuingEntity = null;
            string benefitMonth = null;
            List<WICItemStructure> items = new List<WICItemStructure>();
            NextMonthBenefits nextMonthBenefits;
            STATUS_CHANGE_CODE statusChangeCode;
            WSPI_RETURN_CODE result = WICRegisterService.Instance.ReadBalance(WindowsCE.DateTime.Now.Date, true,
                ref expiration, ref firstDateToSpend, ref issuingEntity, ref issuingDate, ref benefitMonth, ref items,
                out nextMonthBenefits, out statusChangeCode);
            if (result != WSPI_RETURN_CODE.RETURN_CODE_SUCCESS)
            {
                return this.Refuse("The card was refused: " + result);
            }
            string bin = pan.Substring(0, 6);
            WICAuthority wicAuthority = this._repository.SearchWICAuthority(bin);
            if (wicAuthority == null)
            {
                return this.Refuse("Unknown WIC authority " + bin);
            }
            this._currentTransaction = new CurrentTransaction()
            {
                PAN = pan,
                BIN = bin,
                WICAuthority = wicAuthority,
                ExpirationDate = expiration,
                FirstDateToSpend = firstDateToSpend,
                IssuingEntity = issuingEntity,
                IssuingDate = issuingDate,
                Items = items,
                NextMonthBenefits = nextMonthBenefits
            };
            return true;
        }

        protected void CloseInteraction()
        {
            this._userInteractionAlive = false;
            this._view.Close();
        }

        protected void ShowInfoMessage(string title, string text)
        {
            this._view.ShowInfoMessage(title, text);
        }

        protected PROCESSING_MODE GetWSPIMode()
        {
            return this._repository.CurrentTerminalSettings.GetMode() == TerminalSettings.ModeEnum.Training
                ? PROCESSING_MODE.TRAINING
                : PROCESSING_MODE.NORMAL;
        }

        private bool Refuse(string message)
        {
            logger.Info(message);
            MessageBox.Show(message, "WIC");
            return false;
        }
    }
}
