/*
 * Runs one terminal synchronization against a web service proxy from a BackgroundWorker. It
 * uploads stored transactions, then downloads terminal settings, messages and items, plus APL and
 * HCL files for each WIC authority BIN, and finally applies the staged data and confirms with the
 * server. Downloaded records are staged in a temporary repository and downloaded files are written
 * to the `true` variants of FileSystemHelper paths until ConfirmChanges applies the staged data.
 * Each step returns false after recording an error, and Synchronize stops at the first false
 * result or whenever Enabled turns false. Progress and error state live in fields guarded by
 * lockObject, and the UI reads them through locking getters after each ReportProgress(0) signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Threading;

using OpenNETCF.ComponentModel;
using OpenNETCF.IoC;
using OpenNETCF.Extensions;

using UI.Helpers;
using UI.Model;

using SyncLib.TerminalWebServices;

namespace UI.Services
{
    /// <summary>
    /// All run state lives in instance fields that Initialize resets, so each Synchronize call
    /// starts from a cleared progress and error state and a freshly created proxy.
    /// </summary>
    public class SynchronizerService
    {
        /// <summary>
        /// Result values compared against AuthenticationResult.Result and ServiceResult.Result. The
        /// error checks test for "ERROR", while the paging loops continue only while both results
        /// are "OK".
        /// </summary>
        private const string ERROR = "ERROR";
        private const string OK = "OK";

        /// <summary>
        /// Class logger for step tracing; LogDebug wraps its Debug level.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SynchronizerService));
        /// <summary>
        /// Named logger that records only the number of transactions sent, the upload's
        /// authentication result and the deletion of local transactions.
        /// </summary>
        private static log4net.ILog trxLogger = log4net.LogManager.GetLogger("Transactions");

        /// <summary>
        /// Proxy created by Initialize with the configured timeout and URL, then passed to each
        /// download step.
        /// </summary>
        private TerminalServices tservices = null;

        private UserSettingsService userSettings;
        /// <summary>
        /// Built in Initialize from the caller's credentials and attached to every request,
        /// together with terminalData, which carries the terminal ID from the preference settings.
        /// </summary>
        private AuthenticationData authData = null;
        private TerminalData terminalData = null;
        /// <summary>
        /// Staging repository taken from repository.TemporaryRepository and erased at the start of
        /// each run. Settings, cashiers, authorities, items, cashier messages and APL indexes are
        /// written here until ConfirmChanges calls ApplyTemporaryData.
        /// </summary>
        private RepositoryService tempRepository = null;
        /// <summary>
        /// Main repository, read for the current terminal settings, local transactions and the last
        /// applied file names per authority.
        /// </summary>
        private RepositoryService repository = null;

        /// <summary>
        /// Maps each authority BIN to the APL and HCL file names the server announced in this run.
        /// SaveTerminalSettings fills it, GetAPLFiles and GetHCLFiles read it, and its Count sizes
        /// MainTaskCount.
        /// </summary>
        private Dictionary<string, List<String>> wicAuthorities = new Dictionary<string,List<string>>();

        /// <summary>
        /// Guards the progress and error fields. The property getters lock on it but the private
        /// setters do not, so code that changes several values together wraps them in one lock,
        /// which lets the UI see a consistent set.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Main progress: title, number of steps and steps done. The count starts at 5 and grows by
        /// two per authority.
        /// </summary>
        private string mainTaskTitle = string.Empty;
        private int mainTaskCount = 0;
        private int mainTaskProgress = 0;

        /// <summary>
        /// Detail progress for the current step. Each step resets it, and in paged downloads the
        /// page numbers drive it.
        /// </summary>
        private string detailTaskTitle = string.Empty;
        private int detailTaskCount = 0;
        private int detailTaskProgress = 0;

        /// <summary>
        /// Error state. Setting Error to true through the property also sets Finalized, which makes
        /// Enabled false and stops the run.
        /// </summary>
        private bool error = false;
        private string errorMessage = string.Empty;
        private Exception exception = null;

        /// <summary>
        /// True once the run has ended, whether or not it succeeded; Initialize clears it.
        /// </summary>
        private bool finalized = false;

        /// <summary>
        /// Worker passed to Synchronize. Enabled polls its cancellation flag, and its
        /// ReportProgress call is how each state change is signalled to the UI.
        /// </summary>
        private BackgroundWorker bgworkder = null;

        /// <summary>
        /// OpenNETCF.IoC picks this constructor and supplies both services from its container; the
        /// proxy and request data are created per run in Initialize, not here.
        /// </summary>
        [InjectionConstructor]
        public SynchronizerService([ServiceDependency]UserSettingsService userSettings, [ServiceDependency]RepositoryService repository)
        {
            this.userSettings = userSettings;
            this.repository = repository;
        }

        /// <summary>
        /// Runs the steps in a fixed order and checks Enabled after each one, so a cancellation
        /// request takes effect at the next step boundary. Transactions are sent before new
        /// settings are fetched, so they use the SiteId from settings applied by an earlier run.
        /// </summary>
        public void Synchronize(BackgroundWorker bgworkder, string user, string password)
        {
            LogDebug("Synchronize Start");
            try
            {
                this.bgworkder = bgworkder;
                // Initialize must come first: it creates tservices, authData and terminalData,
                // which every later step uses.
                if (!this.Initialize(user, password) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                if (!this.SendTransactions(this.tservices) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                if (!this.GetTerminalSettings(this.tservices) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                if (!this.GetTerminalMessages(this.tservices) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                // Items are downloaded before the APL and HCL files, but after
                // GetTerminalSettings, which fills wicAuthorities for the two file steps.
                if (!this.GetItems(this.tservices) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                if (!this.GetAPLFiles(this.tservices) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                if (!this.GetHCLFiles(this.tservices) || !this.Enabled)
                {
                    this.Finalized = true;
                    return;
                }
                // No Enabled check follows this call, so a cancellation that arrives after the HCL
                // step does not stop the apply step. On failure ConfirmChanges has already set
                // Error, and that setter sets Finalized.
                if (!this.ConfirmChanges())
                {
                    return;
                }
                // Reached only when every step, including ConfirmChanges, succeeded.
                this.Finalized = true;
            }
            finally
            {
                LogDebug("Synchronize End");
                // Final signal so the UI reads the end state. Every ReportProgress call in this
                // class passes 0, because the UI takes progress from the properties rather than
                // from the percentage argument.
                bgworkder.ReportProgress(0);
            }
        }

        /// <summary>
        /// True while the run may continue: a worker is attached, no cancellation is pending, no
        /// error is recorded and the run is not finalized. Because setting Error to true also sets
        /// Finalized, any recorded error turns this false.
        /// </summary>
        private bool Enabled
        {
            get
            {
                return 
                    bgworkder != null &&
                    !this.bgworkder.CancellationPending &&
                    !this.Error && !this.Finalized;
            }
        }

        /// <summary>
        /// This and the following progress and error properties share one pattern: the UI thread
        /// reads them under lockObject, and the private setter writes the field directly.
        /// </summary>
        public string MainTaskTitle
        {
            get { lock (lockObject) { return this.mainTaskTitle; } }
            private set { mainTaskTitle = value; }
        }

        public int MainTaskCount
        {
            get { lock (lockObject) { return this.mainTaskCount; } }
            private set { mainTaskCount = value; }
        }

        public int MainTaskProgress
        {
            get { lock (lockObject) { return this.mainTaskProgress; } }
            private set { this.mainTaskProgress = value; }
        }

        public string DetailTaskTitle
        {
            get { lock (lockObject) { return this.detailTaskTitle; } }
            private set { detailTaskTitle = value; }
        }

        public int DetailTaskCount
        {
            get { lock (lockObject) { return this.detailTaskCount; } }
            private set { this.detailTaskCount = value; }
        }

        public int DetailTaskProgress
        {
            get { lock (lockObject) { return this.detailTaskProgress; } }
            private set { this.detailTaskProgress = value; }
        }

        /// <summary>
        /// Setting true also marks the run finalized. Setting false leaves Finalized untouched,
        /// which is why Initialize clears Finalized separately.
        /// </summary>
        public bool Error
        {
            get { lock (lockObject) { return this.error; } }
            private set { if (value == true) this.Finalized = true; this.error = value; }
        }

        public string ErrorMessage
        {
            get { lock (lockObject) { return this.errorMessage; } }
            private set { this.errorMessage = value; }
        }

        public Exception Exception
        {
            get { lock (lockObject) { return this.exception; } }
            private set {  this.exception = value; }
        }

        public bool Finalized
        {
            get { lock (lockObject) { return this.finalized; } }
            private set { this.finalized = value; }
        }

        /// <summary>
        /// Commits the run. It applies the staged repository data to the main repository, reports
        /// completion through SetSynchronized and stamps the current terminal settings. The apply
        /// happens before the service call, so if the call fails the applied data stays in place
        /// but LastSynchronizationTime is not updated.
        /// </summary>
        private bool ConfirmChanges()
        {
            try
            {
                logger.Debug("ConfirmChanges Start");
                this.repository.ApplyTemporaryData();
                var request = new BaseRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion()
                };
                logger.Debug("Invoke SetSynchronized service");
                var response = this.tservices.SetSynchronized(request);
                logger.Debug("End Invoke service");
                // The authentication result is checked before the service result, as in every
                // step, so an authentication failure's message takes precedence.
                if (ERROR.Equals(response.AuthenticationResult.Result))
                {
                    logger.Debug("Authentication error");
                    this.Error = true;
                    this.ErrorMessage = response.AuthenticationResult.ErrorMessage;
                    return false;
                }
                // A service error keeps ErrorDescription as the Exception only when that
                // description is non-empty; otherwise Exception keeps whatever it held before.
                if (ERROR.Equals(response.ServiceResult.Result))
                {
                    logger.Debug("Service error");
                    this.Error = true;
                    this.ErrorMessage = response.ServiceResult.ErrorMessage;
                    if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                    {
                        this.Exception = new Exception(response.ServiceResult.ErrorDescription);
                    }
                    return false;
                }
                // Records the device's current time on the current settings and persists them
                // through UpdateTerminalSettings.
                this.repository.CurrentTerminalSettings.LastSynchronizationTime = WindowsCE.DateTime.Now;
                this.repository.UpdateTerminalSettings(this.repository.CurrentTerminalSettings);
                return true;
            }
            catch (Exception exc)
            {
                // Any exception, including one from ApplyTemporaryData, is reported through
                // SetError, which sets Error and therefore Finalized.
                logger.Error("Apply change error", exc);
                this.SetError(exc.Message, exc);
                return false;
            }
            finally
            {
                logger.Debug("ConfirmChanges End");
            }
        }

        /// <summary>
        /// Resets state for a new run and prepares the proxy and the request identity. If anything
        /// throws, it records "Initialization Error" and returns false.
        /// </summary>
        private bool Initialize(string user, string password)
        {
            try
            {
                // Must be cleared before anything else: a previous run left Finalized true, and
                // Enabled would otherwise end this run right after Initialize returns.
                this.Finalized = false;

                // Cleared so that BINs from a previous run do not make Dictionary.Add in
                // SaveTerminalSettings throw on a repeated key.
                this.wicAuthorities.Clear();
                lock (lockObject)
                {
                    this.MainTaskTitle = string.Empty;
                    // Five base steps; GetTerminalSettings later adds two per authority. For
                    // example, 3 authorities give 5 + 3 * 2 = 11.
                    this.MainTaskCount = 5;
                    this.MainTaskProgress = 0;
                    this.DetailTaskTitle = string.Empty;
                    this.DetailTaskCount = 0;
                    this.DetailTaskProgress = 0;
                    // Setting false here does not touch Finalized, which was already cleared
                    // above.
                    this.Error = false;
                    this.ErrorMessage = string.Empty;
                    this.Exception = null;

                    // First signal, so the UI shows the cleared state before any network work.
                    this.bgworkder.ReportProgress(0);
                }

                this.tempRepository = this.repository.TemporaryRepository;
                // Drops anything staged by an earlier run that never reached ConfirmChanges.
                this.tempRepository.Erase();

                this.tservices = new TerminalServices();
                // The setting is in seconds and the proxy Timeout is in milliseconds: a setting of
                // 30 becomes 30000.
                this.tservices.Timeout = userSettings.SynchronizationSettings.Timeout * 1000;

                // With no host configured, the proxy keeps its default Url and only the
                // compression prefix below is adjusted.
                if (!String.IsNullOrEmpty(userSettings.SynchronizationSettings.Host))
                {
                    this.tservices.Url =
                        "https://" +
                        userSettings.SynchronizationSettings.Host + ":" +
                        userSettings.SynchronizationSettings.Port.ToString() +
                        "/TerminalSyncServices.TerminalServices.svc";
                }
                // These two checks keep one leading "z" in step with UseCompression. The prefix is
                // added when compression is on and missing, and removed when compression is off
                // and present, so repeated runs never double it.
                if (userSettings.SynchronizationSettings.UseCompression && !this.tservices.Url.StartsWith("z"))
                {
                    this.tservices.Url = "z" +
                        this.tservices.Url;
                }
                if (!userSettings.SynchronizationSettings.UseCompression && this.tservices.Url.StartsWith("z"))
                {
                    this.tservices.Url =
                        this.tservices.Url.Substring(1);
                }

                // Sent with every request of this run; the credentials come from the caller, not
                // from settings.
                this.authData = new AuthenticationData()
                {
                    User = user,
                    Password = password
                };

                // The terminal ID from the preference settings identifies this device as
                // SerialNumber in every request.
                this.terminalData = new TerminalData()
                {
                    SerialNumber = userSettings.PreferencesSettings.TerminalID
                };

            }
            catch (Exception exc)
            {
                // Any exception here stops the run before the first service call; Synchronize then
                // marks the run finalized.
                this.SetError("Initialization Error", exc);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs the error and records it under the lock. One specific transport read failure
        /// message is replaced by a message asking the user to verify the network; other messages
        /// are stored as given.
        /// </summary>
        private void SetError(string errorMessage, Exception exc)
        {
            logger.Error(errorMessage, exc);
            lock (lockObject)
            {
                // Setting Error to true also sets Finalized, so the run stops at the next Enabled
                // check.
                this.Error = true;
                if ("Unable to read data from the transport connection.".Equals(errorMessage))
                {
                    this.ErrorMessage = "Unable to connect to the server. Please verify your network connection.";
                }
                else
                {
                    this.ErrorMessage = errorMessage;
                }
                // A WebException is not kept, so for network failures only the message reaches the
                // UI. Passing null leaves Exception null, because null is not a WebException.
                if (!(exc is System.Net.WebException))
                {
                    this.Exception = exc;
                }
            }
        }

        /// <summary>
        /// Uploads locally stored transactions. The detail steps are 0 while reading, 1 while
        /// sending and 2 when done. Local transactions are deleted only after the server accepted
        /// them.
        /// </summary>
        private bool SendTransactions(TerminalServices tservices)
        {
            try
            {
                lock (lockObject)
                {
                    this.MainTaskTitle = "Sending Transactions";
                    this.DetailTaskTitle = "Reading local transactions";
                    this.DetailTaskCount = 2;
                    this.DetailTaskProgress = 0;
                    this.bgworkder.ReportProgress(0);
                }
                // Without current terminal settings there is no SiteId to send. The local
                // transactions are kept through PreserveTransactions, and the step counts as done
                // without any service call.
                if (this.repository.CurrentTerminalSettings == null)
                {
                    this.repository.PreserveTransactions();
                    this.MainTaskProgress++;
                    return true;
                }
                var request = new SendTransactionRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion()
                };
                request.SiteId = this.repository.CurrentTerminalSettings.SiteId;
                // The *Specified flags are set so the XML serializer includes the value-type
                // fields; a field whose flag is false is left out of the request.
                request.SiteIdSpecified = true;
                
                logger.Debug("Retrieve transactions");
                List<TransactionData> trxs = new List<TransactionData>();
                // Each stored Transaction becomes a TransactionData, and its details are copied
                // into a TransactionDetailData array below.
                foreach (Transaction trx in this.repository.ReadTransactions())
                {
                    var transData = new TransactionData()
                    {
                        BIE = trx.BIE,
                        BIESpecified = true,
                        BIN = trx.BIN,
                        CashierNumber = trx.CashierNumber,
                        FirstDateToSpend = trx.FirstDateToSpend,
                        FirstDateToSpendSpecified = true,
                        ICC = trx.ICC,
                        PAN = trx.PAN,
                        TraceAuditNumber = trx.TraceAuditNumber,
                        TraceAuditNumberSpecified = true,
                        TransactionAmount = trx.TransactionAmount,
                        TransactionAmountSpecified = true,
                        TransactionDate = trx.TransactionDate,
                        TransactionDateSpecified = true,
                        IssuingDate = trx.IssuingDate,
                        IssuingDateSpecified = true                        
                    };
                    List<TransactionDetailData> details = new List<TransactionDetailData>();
                    foreach (TransactionDetail det in trx.Details)
                    {
                        details.Add(new TransactionDetailData()
                        {
                            CategoryCode = det.CategoryCode,
                            CategoryDescription = det.CategoryDescription,
                            ItemDescription = det.ItemDescription,
                            ItemNumber = det.ItemNumber,
                            ItemNumberSpecified = true,
                            Price = det.Price,
                            PriceSpecified = true,
                            PurchasedUnits = det.PurchasedUnits,
                            PurchasedUnitsSpecified = true,
                            PurchaseQuantity = det.PurchaseQuantity,
                            PurchaseQuantitySpecified = true,
                            SubcategoryCode = det.SubcategoryCode,
                            SubcategoryDescription = det.SubcategoryDescription,
                            UPCPLU = det.UPCPLU,
                            UPCPLUSpecified = true                            
                        });
                    }
                    // An empty Details collection yields an empty array rather than null.
                    transData.TransactionDetails = details.ToArray();
                    trxs.Add(transData);
                }
                trxLogger.InfoFormat("Synchronize: {0}", trxs.Count);
                // With nothing to send, the step completes without calling the service and nothing
                // is deleted.
                if (trxs.Count == 0)
                {
                    lock (lockObject)
                    {
                        this.mainTaskProgress++;
                        this.detailTaskProgress = 2;
                        this.bgworkder.ReportProgress(0);
                    }
                    return true;
                }
                // Sent in a single request regardless of the number of transactions; no paging is
                // applied to the upload.
                request.Transactions = trxs.ToArray();
                logger.Debug("Invoke service");
                lock (lockObject)
                {
                    this.DetailTaskTitle = "Sending file";
                    this.DetailTaskProgress = 1;
                }
                var response = tservices.SendTransactions(request);
                trxLogger.InfoFormat("Response: {0}", response.AuthenticationResult.Result);
                logger.Debug("End Invoke service");
                lock (lockObject)
                {
                    // Detail progress stays at 1 until the deletion below succeeds.
                    this.DetailTaskProgress = 1;
                    if (ERROR.Equals(response.AuthenticationResult.Result))
                    {
                        logger.Debug("Authentication error");
                        this.Error = true;
                        this.ErrorMessage = response.AuthenticationResult.ErrorMessage;
                        return false;
                    }
                    if (ERROR.Equals(response.ServiceResult.Result))
                    {
                        logger.Debug("Service error");
                        this.Error = true;
                        this.ErrorMessage = response.ServiceResult.ErrorMessage;
                        if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                        {
                            this.Exception = new Exception(response.ServiceResult.ErrorDescription);
                        }
                        return false;
                    }
                }
                trxLogger.Info("Delete file");
                // Runs only when neither result was "ERROR". An exception or an error response
                // leaves the local transactions stored for the next run.
                this.repository.DeleteTransactions();
                // The fields are changed directly inside the lock, so the getters observe all
                // three updates together.
                lock (lockObject)
                {
                    this.mainTaskProgress++;
                    this.detailTaskProgress = 2;
                    this.bgworkder.ReportProgress(0);
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("Get Terminal Settings Error: " + exc.Message, exc);
                // The exception's own message becomes the user-facing ErrorMessage, passing
                // through SetError's network message mapping.
                this.SetError(exc.Message, exc);
                return false;
            }
        }

        /// <summary>
        /// Downloads the terminal settings, stages them with SaveTerminalSettings, writes the WSPI
        /// configuration with BuildWSPI, and then grows MainTaskCount. SaveTerminalSettings fills
        /// wicAuthorities, so it must run before the count is adjusted and before the file steps.
        /// </summary>
        private bool GetTerminalSettings(TerminalServices tservices)
        {
            try
            {
                lock (lockObject)
                {
                    this.MainTaskTitle = "Getting Terminal Settings";
                    this.DetailTaskTitle = "Connecting to service";
                    this.DetailTaskCount = 2;
                    this.DetailTaskProgress = 0;
                    this.bgworkder.ReportProgress(0);
                }
                var request = new BaseRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion()
                };
                logger.Debug("Invoke service");
                var response = tservices.GetTerminalSettings(request);
                logger.Debug("End Invoke service");
                lock (lockObject)
                {
                    this.DetailTaskProgress = 1;
                    if (ERROR.Equals(response.AuthenticationResult.Result))
                    {
                        logger.Debug("Authentication error");
                        this.Error = true;
                        this.ErrorMessage = response.AuthenticationResult.ErrorMessage;
                        return false;
                    }
                    if (ERROR.Equals(response.ServiceResult.Result))
                    {
                        logger.Debug("Service error");
                        this.Error = true;
                        this.ErrorMessage = response.ServiceResult.ErrorMessage;
                        if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                        {
                            this.Exception = new Exception(response.ServiceResult.ErrorDescription);
                        }
                        return false;
                    }
                    this.DetailTaskTitle = "Processing Terminal Settings";
                }
                // Both helpers report their own errors through SetError, so this method only
                // returns false.
                if (!this.SaveTerminalSettings(response) || !this.Enabled)
                {
                    return false;
                }
                if (!this.BuildWSPI(response) || !this.Enabled)
                {
                    return false;
                }
                lock (lockObject)
                {
                    // One APL step and one HCL step per authority: with 2 authorities, 5 becomes
                    // 9.
                    this.mainTaskCount += this.wicAuthorities.Count * 2;
                    this.mainTaskProgress++;
                    this.detailTaskProgress = 2;
                    this.bgworkder.ReportProgress(0);
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("Get Terminal Settings Error: " + exc.Message, exc);
                this.SetError(exc.Message, exc);
                return false;
            }
        }

        /// <summary>
        /// Stages the terminal record, the cashiers and the authorities in the temporary
        /// repository, and records each authority's file names in wicAuthorities. The SAM key
        /// values are written to user settings and saved immediately instead of being staged.
        /// </summary>
        private bool SaveTerminalSettings(TerminalSettingsResponse response)
        {
            try
            {
                LogDebug("Creating terminal record");
                var terminal = new TerminalSettings()
                {
                    SiteId = response.SiteId,
                    Mode = response.Mode,
                    StoreName = response.StoreName,

                    ReceiptCertificatonHeader = response.ReceiptCertificatonHeader,
                    ReceiptCertificatonTrailer = response.ReceiptCertificatonTrailer,
                    ReceiptHeader = response.ReceiptHeader,
                    ReceiptTrailer = response.ReceiptTrailer,
                    ReceiptTrainingHeader = response.ReceiptTrainingHeader,
                    ReceiptTrainingTrailer = response.ReceiptTrainingTrailer,
                    SiteAddressLine1 = response.SiteAddressLine1,
                    SiteAddressLine2 = response.SiteAddressLine2,
                    SiteCity = response.SiteCity,
                    SiteState = response.SiteState,
                    TerminalId = response.TerminalId,
                    TestKeys = ("YES".Equals(response.TestKeys)) ? true : false,
                    Surcharge = response.Surcharge,
                };
                LogDebug("Append Terminal");
                this.tempRepository.SetTerminalSettings(terminal);

                // Each cashier is appended to the staging repository one at a time, in response
                // order.
                foreach (var cashierData in response.Cashiers)
                {
                    var cashier = new Cashier()
                    {
                        CashierNumber = cashierData.Number,
                        User = cashierData.User,
                        Password =  cashierData.Password
                    };
                    LogDebug("Append Cashier");
                    this.tempRepository.AppendCashier(cashier);
                }
                foreach (var waData in response.WICAuthorities)
                {
                    var wicAuthority = new WICAuthority()
                    {
                        BIN = waData.BIN,
                        Name = waData.Name,
                        LastAPLFile = waData.APLFileName,
                        LastHCLFile = waData.HCLFileName,
                        MerchantID = waData.MerchantID
                    };
                    // A BIN repeated in the response makes Add throw, which ends in the catch
                    // below with "Save Terminal Settings Error". The list stores the APL name and
                    // then the HCL name, but the file steps select each name by suffix, not by
                    // position.
                    wicAuthorities.Add(waData.BIN, new List<string>());
                    wicAuthorities[waData.BIN].Add(waData.APLFileName);
                    wicAuthorities[waData.BIN].Add(waData.HCLFileName);

                    LogDebug("Append WA");
                    this.tempRepository.AppendWICAuthority(wicAuthority);
                }

                LogDebug("Getting User Settings");
                // These values take effect when SAMSettings.Save runs, before ConfirmChanges, so a
                // later failed step does not undo them.
                this.userSettings.SAMSettings.KEncKey = response.KEncKey;
                this.userSettings.SAMSettings.KMacKey = response.KMacKey;
                this.userSettings.SAMSettings.PIN = response.PIN;

                LogDebug("Saving SAM Settings");
                this.userSettings.SAMSettings.Save();
            }
            catch (Exception exc )
            {
                this.SetError("Save Terminal Settings Error", exc);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes an XML configuration with a WSPI root. Its sections are WICReader, WICKeys with a
        /// nested SAMKeysProvider section, POS with a nested HotCardList section, and
        /// WICAuthorities with one WicAuthority section per authority in the response. Each setting
        /// is a Key element built by CreateKey, and the document is saved to GetWSPIFileName(true)
        /// only after it is fully built.
        /// </summary>
        private bool BuildWSPI(TerminalSettingsResponse response)
        {
            try
            {
                XmlDocument document = new System.Xml.XmlDocument();
                // The declaration carries only the version; no encoding or standalone value is
                // written.
                XmlNode xmlDecl = document.CreateXmlDeclaration("1.0", null, null);
                document.AppendChild(xmlDecl);
                XmlNode root = document.CreateElement("WSPI");
                document.AppendChild(root);
                XmlNode section = document.CreateElement("Section");
                XmlAttribute attr = document.CreateAttribute("Name");
                attr.Value = "WICReader";
                section.Attributes.Append(attr);
                root.AppendChild(section);

                // The reader name here uses terminal number 0, while the WICKeys section below
                // uses the configured SAM slot, for example slot 2 gives "ICC Terminal #: 2".
                section.AppendChild(
                    this.CreateKey(document, "Name",
                    string.Format("ICC Terminal #: {0}", 0), "String"));
                // The value has the form "FullName, AssemblyName", the assembly-qualified form
                // that Type.GetType can resolve.
                section.AppendChild(
                    this.CreateKey(document, "Helper",
                    typeof(UI.Helpers.WELBEZOTerminalHelper).FullName + ", " + typeof(UI.Helpers.WELBEZOTerminalHelper).Assembly.GetName().Name, "String"));
                section.AppendChild(
                    this.CreateKey(document, "InterfaceType",
                    "WELBEZO", "String"));

                section = document.CreateElement("Section");
                attr = document.CreateAttribute("Name");
                attr.Value = "WICKeys";
                section.Attributes.Append(attr);
                root.AppendChild(section);

                section.AppendChild(
                    this.CreateKey(document, "Method",
                    "SAM", "String"));
                section.AppendChild(
                    this.CreateKey(document, "ReaderName",
                    string.Format("ICC Terminal #: {0}", userSettings.SAMSettings.Slot), "String"));
                section.AppendChild(
                    this.CreateKey(document, "InterfaceType",
                    "WELBEZO", "String"));

                // A Section nested inside WICKeys; the same Name attribute pattern as the outer
                // sections applies.
                XmlElement innerSection = document.CreateElement("Section");
                section.AppendChild(innerSection);
                attr = document.CreateAttribute("Name");
                attr.Value = "SAMKeysProvider";
                innerSection.Attributes.Append(attr);
                // Here the type name and the assembly name are written as two separate keys
                // instead of one combined value.
                innerSection.AppendChild(
                    this.CreateKey(document, "Implementor",
                    typeof(WelbeZoSAMKeysProvider).FullName, "String"));
                innerSection.AppendChild(
                    this.CreateKey(document, "Assembly",
                    typeof(WelbeZoSAMKeysProvider).Assembly.GetName().Name, "String"));

                section = document.CreateElement("Section");
                attr = document.CreateAttribute("Name");
                attr.Value = "POS";
                section.Attributes.Append(attr);
                root.AppendChild(section);

                section.AppendChild(
                    this.CreateKey(document, "MaxPinTries",
                    response.MaxPINRetries.ToString(), "Int"));
                // The server value is in seconds and is written in milliseconds, so 45 becomes
                // "45000".
                section.AppendChild(
                    this.CreateKey(document, "TerminalTimeOut",
                    (response.TerminalTimeout *1000).ToString(), "Int"));
                // Fixed display time of 3000, written with type Int like the other POS keys.
                section.AppendChild(
                    this.CreateKey(document, "MessageDisplayTime",
                    "3000", "Int"));

                innerSection = document.CreateElement("Section");
                attr = document.CreateAttribute("Name");
                attr.Value = "HotCardList";
                innerSection.Attributes.Append(attr);
                section.AppendChild(innerSection);

                innerSection.AppendChild(
                    this.CreateKey(document, "HCLManagerClass",
                    typeof(UI.Helpers.HCLFinder).FullName + ", " + typeof(UI.Helpers.HCLFinder).Assembly.GetName().Name, "String"));
                
                section = document.CreateElement("Section");
                attr = document.CreateAttribute("Name");
                attr.Value = "WICAuthorities";
                section.Attributes.Append(attr);
                root.AppendChild(section);
                // One WicAuthority section per authority, in response order; an empty list leaves
                // an empty WICAuthorities section.
                foreach(var waData in response.WICAuthorities)
                {
                    innerSection = document.CreateElement("Section");
                    attr = document.CreateAttribute("Name");
                    attr.Value = "WicAuthority";
                    innerSection.Attributes.Append(attr);
                    section.AppendChild(innerSection);

                    innerSection.AppendChild(
                    this.CreateKey(document, "Name",
                    waData.Name, "String"));
                    innerSection.AppendChild(
                        this.CreateKey(document, "BIN",
                        waData.BIN, "Int"));
                    // The IRN is padded on the left with zeros to eight characters: "1234" becomes
                    // "00001234", and longer values are kept as they are.
                    innerSection.AppendChild(
                        this.CreateKey(document, "IRN",
                        waData.IRN.PadLeft(8, '0'), "Int"));
                    innerSection.AppendChild(
                        this.CreateKey(document, "MinorVersion",
                        waData.MinorCardVersion.ToString(), "Int"));
                    innerSection.AppendChild(
                        this.CreateKey(document, "MajorVersion",
                        waData.MajorCardVersion.ToString(), "Int"));
                    innerSection.AppendChild(
                        this.CreateKey(document, "TrainingCardPosition",
                        waData.TrainingCardPosition.ToString(), "Int"));
                    innerSection.AppendChild(
                        this.CreateKey(document, "TrainingCardValue",
                        waData.TrainingCardValue.ToString(), "Int"));
                    innerSection.AppendChild(
                        this.CreateKey(document, "SAMSlot",
                        waData.SAMSlot.ToString(), "Int"));
                    // The key version follows TestKeys: "YES" selects the test key version, and
                    // any other value selects the production version.
                    innerSection.AppendChild(
                        this.CreateKey(document, "SAMVersion",
                        response.TestKeys.Equals("YES") ? waData.TestKeyVersion.ToString() : waData.ProductionKeyVersion.ToString(), "Int"));
                }
                // Written to the `true` path variant, like the other files this run produces.
                document.Save(FileSystemHelper.GetWSPIFileName(true));
            }
            catch (Exception exc)
            {
                this.SetError("Save WSPI Settings Error", exc);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a Key element whose attributes are appended in the order Name, Value, Type. The
        /// element is created in the given document but not attached, so callers append it where it
        /// belongs.
        /// </summary>
        private XmlElement CreateKey(XmlDocument document, string name, string value, string type)
        {
            var element = document.CreateElement("Key");

            var attr = document.CreateAttribute("Name");
            attr.Value = name;
            element.Attributes.Append(attr);

            attr = document.CreateAttribute("Value");
            attr.Value = value;
            element.Attributes.Append(attr);

            attr = document.CreateAttribute("Type");
            attr.Value = type;
            element.Attributes.Append(attr);

            return element;
        }

        /// <summary>
        /// For each authority BIN, puts an APL file at the `true` path. The file is downloaded when
        /// the server's name differs from the one recorded in the main repository, and the existing
        /// APL and BEN files are copied when the name matches. Each BIN advances main progress by
        /// one, even when it has no APL name.
        /// </summary>
        private bool GetAPLFiles(TerminalServices tservices)
        {
            logger.Debug("GetAPLs start");
            try
            {
                lock (lockObject)
                {
                    this.mainTaskTitle = "Loading APL Files";
                    this.bgworkder.ReportProgress(0);
                }
                foreach (string bin in wicAuthorities.Keys)
                {
                    // Picks the name ending in "APL" and skips null entries. SingleOrDefault
                    // throws if more than one name matches, and that exception lands in the catch
                    // below.
                    String aplName = (from f in wicAuthorities[bin] where f != null && f.EndsWith("APL") select f).SingleOrDefault<string>();
                    if (!String.IsNullOrEmpty(aplName))
                    {
                        // Looks in the main repository, not the staged one, so the comparison is
                        // against the file name recorded there rather than the one just staged.
                        var waLast = this.repository.SearchWICAuthority(bin);
                        if (waLast == null || string.IsNullOrEmpty(waLast.LastAPLFile) ||
                            !waLast.LastAPLFile.Equals(aplName))
                        {
                            // Enabled is checked after each download so that cancellation stops
                            // the loop between BINs.
                            if (!this.GetAPLFile(tservices, bin)  || !this.Enabled)
                            {
                                return false;
                            }
                        }
                        else 
                        {
                            if (waLast != null && !String.IsNullOrEmpty(waLast.LastAPLFile))
                            {
                                // File.Copy without overwrite throws IOException if the
                                // destination already exists. The BEN file is copied together with
                                // the APL file.
                                File.Copy(FileSystemHelper.GetAPLFileName(bin, false), FileSystemHelper.GetAPLFileName(bin, true));
                                File.Copy(FileSystemHelper.GetBENFileName(bin, false), FileSystemHelper.GetBENFileName(bin, true));
                            }
                        }
                    }
                    lock (lockObject)
                    {
                        this.mainTaskProgress++;
                        this.mainTaskTitle = "APL file(s) successfully processed";
                        this.bgworkder.ReportProgress(0);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("GetAPL error. " + exc.Message, exc);
                this.SetError("GetAPL error. " + exc.Message, exc);
                return false;
            }
            finally
            {
                logger.Debug("GetAPL end");
            }
        }

        /// <summary>
        /// Downloads one BIN's APL file page by page into memory, decompresses it with GZip to
        /// GetAPLFileName(bin, true), and indexes it in the temporary repository. MaxArraySize is
        /// MaxRawSize kilobytes in bytes: a setting of 64 gives 65536.
        /// </summary>
        private bool GetAPLFile(TerminalServices tservices, string bin)
        {
            logger.DebugFormat("GetHCLFile: {0}", bin);
            try
            {
                lock (lockObject)
                {
                    this.mainTaskTitle = string.Format("Retrieving APL: {0}", bin);
                    this.detailTaskTitle = "Loading APL";
                    this.detailTaskCount = 2;
                    this.detailTaskProgress = 0;

                    this.bgworkder.ReportProgress(0);
                }

                logger.Debug("Invoke service");
                var request = new APLRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion(),
                    APLData = new APLData()
                    {
                        BIN = Decimal.Parse(bin),
                        BINSpecified = true,
                        PageNumber = 1,
                        PageNumberSpecified = true,
                        MaxArraySize = userSettings.SynchronizationSettings.MaxRawSize * 1024,
                        MaxArraySizeSpecified = true
                    }
                };
                using (MemoryStream ms = new MemoryStream())
                {
                    logger.Debug("GetAPL Request");
                    APLResponse response = tservices.GetAPL(request);
                    // The loop continues while both results are "OK" and the requested page is
                    // within PageCount. With PageCount 3, pages 1, 2 and 3 are appended. After
                    // page 3 the page number becomes 4, no request is sent, and the condition ends
                    // the loop with the page-3 response still current.
                    while (response.AuthenticationResult.Result == OK &&
                        response.ServiceResult.Result == OK &&
                        request.APLData.PageNumber <= response.APLFile.PageCount)
                    {
                        lock (lockObject)
                        {
                            // One extra detail step covers decompressing and indexing. With 3
                            // pages the count is 4, the last page sets progress to 3, and the
                            // increment after decompression brings it to 4.
                            this.detailTaskCount = response.APLFile.PageCount + 1;
                            this.detailTaskProgress = response.APLFile.PageNumber;
                            this.detailTaskTitle = string.Format("Loading APL {0} of {1}", this.detailTaskProgress, this.detailTaskCount);
                            this.bgworkder.ReportProgress(0);
                        }

                        if (response.APLFile.Data != null)
                        {
                            ms.Write(response.APLFile.Data, 0, response.APLFile.Data.Length);
                        }
                        else
                        {
                            // A page with null data aborts the download. The catch reports it as
                            // "GetAPLFile error. APL synchronization error. Zero bytes received".
                            throw new Exception(string.Format("APL synchronization error. Zero bytes received"));
                        }
                        request.APLData.PageNumber++;
                        if (request.APLData.PageNumber <= response.APLFile.PageCount)
                        {
                            logger.Debug("GetAPL Request");
                            response = tservices.GetAPL(request);
                        }
                    }
                    lock (lockObject)
                    {
                        // These checks inspect the response that ended the loop, which is the
                        // first response whose result was not "OK", if there was one.
                        if (ERROR.Equals(response.AuthenticationResult.Result))
                        {
                            logger.Debug("Authentication error");
                            // Authentication failures carry no exception, so only the message is
                            // recorded.
                            this.SetError(response.AuthenticationResult.ErrorMessage, null);
                            return false;
                        }
                        if (ERROR.Equals(response.ServiceResult.Result))
                        {
                            logger.Debug("Service error");
                            Exception exc = null;
                            if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                            {
                                exc = new Exception(response.ServiceResult.ErrorDescription);
                            }
                            this.SetError(response.ServiceResult.ErrorMessage, exc);
                            return false;
                        }

                        this.DetailTaskTitle = "Uncompressing APL file";
                        this.bgworkder.ReportProgress(0);
                    }
                    // The writes left the position at the end of the stream; without rewinding,
                    // the GZip reader would find no data.
                    ms.Seek(0, SeekOrigin.Begin);
                    // FileMode.Create replaces any existing file at this path.
                    using (Stream fs = new FileStream(FileSystemHelper.GetAPLFileName(bin, true), FileMode.Create))
                    {
                        using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                        {
                            int length = 0;
                            int bufferSize = 1024;
                            byte[] buffer = new byte[bufferSize];
                            // Copies in 1024-byte chunks until Read returns 0 at the end of the
                            // decompressed data.
                            while ((length = zip.Read(buffer, 0, bufferSize)) > 0)
                            {
                                fs.Write(buffer, 0, length);
                            }
                        }
                    }
                    lock (lockObject)
                    {
                        this.detailTaskProgress++;
                        this.detailTaskTitle = "Indexing APL File";
                        this.bgworkder.ReportProgress(0);
                    }
                    // Runs after the using block has closed the file, so indexing reads the
                    // complete decompressed content.
                    this.tempRepository.IndexAPLFile(bin);
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("GetAPLFile error: " + exc.Message, exc);
                this.SetError("GetAPLFile error. " + exc.Message, exc);
                return false;
            }
            finally 
            {
                logger.DebugFormat("End GetAPLFile: {0}", bin);
            }
        }

        /// <summary>
        /// Same flow as GetAPLFiles for names ending in "HCL". When the name is unchanged, only the
        /// HCL file is copied, with no companion file.
        /// </summary>
        private bool GetHCLFiles(TerminalServices tservices)
        {
            logger.Debug("GetHCL start");
            try
            {
                lock (lockObject)
                {
                    this.mainTaskTitle = "Loading HCL Files";
                    this.bgworkder.ReportProgress(0);
                }
                foreach (string bin in wicAuthorities.Keys)
                {
                    // As for APL, null entries are skipped, and two names ending in "HCL" make
                    // SingleOrDefault throw into the catch.
                    String hclName = (from f in wicAuthorities[bin] where f != null && f.EndsWith("HCL") select f).SingleOrDefault<string>();
                    if (!String.IsNullOrEmpty(hclName))
                    {

                        // Compared against the main repository's LastHCLFile, so a name unchanged
                        // since the last applied run leads to a copy instead of a download.
                        var waLast = this.repository.SearchWICAuthority(bin);
                        if (waLast == null || string.IsNullOrEmpty(waLast.LastHCLFile) ||
                            !waLast.LastHCLFile.Equals(hclName))
                        {
                            if (!this.GetHCLFile(tservices, bin) || !this.Enabled)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (waLast != null && !String.IsNullOrEmpty(waLast.LastHCLFile))
                            {
                                File.Copy(FileSystemHelper.GetHCLFileName(bin, false), FileSystemHelper.GetHCLFileName(bin, true));
                            }
                        }
                    }
                    // Runs for every BIN, including those with no HCL name, keeping the main count
                    // of two steps per authority.
                    lock (lockObject)
                    {
                        this.mainTaskProgress++;
                        this.mainTaskTitle = "HCL file(s) successfully processed";
                        this.bgworkder.ReportProgress(0);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("GetHCL error. " + exc.Message, exc);
                this.SetError("GetHCL error. " + exc.Message, exc);
                return false;
            }
            finally
            {
                logger.Debug("GetHCL end");
            }
        }

        /// <summary>
        /// Same paging and decompression as GetAPLFile, written to GetHCLFileName(bin, true). There
        /// is no indexing step, so the extra detail step only marks completion.
        /// </summary>
        private bool GetHCLFile(TerminalServices tservices, string bin)
        {
            logger.DebugFormat("GetHCLFile: {0}", bin);
            try
            {
                lock (lockObject)
                {
                    this.mainTaskTitle = string.Format("Retrieving HCL: {0}", bin);
                    this.detailTaskTitle = "Loading HCL";
                    this.detailTaskCount = 2;
                    this.detailTaskProgress = 0;

                    this.bgworkder.ReportProgress(0);
                }

                logger.Debug("Invoke service");
                var request = new HCLRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion(),
                    HCLData = new HCLData()
                    {
                        BIN = Decimal.Parse(bin),
                        BINSpecified = true,
                        PageNumber = 1,
                        PageNumberSpecified = true,
                        MaxArraySize = userSettings.SynchronizationSettings.MaxRawSize * 1024,
                        MaxArraySizeSpecified = true
                    }
                };
                using (MemoryStream ms = new MemoryStream())
                {
                    logger.Debug("GetHCL Request");
                    HCLResponse response = tservices.GetHCL(request);
                    while (response.AuthenticationResult.Result == OK &&
                        response.ServiceResult.Result == OK &&
                        request.HCLData.PageNumber <= response.HCLFile.PageCount)
                    {
                        // Page progress is updated under the lock without a ReportProgress call,
                        // so the UI sees it at the next signal.
                        lock (lockObject)
                        {
                            this.detailTaskCount = response.HCLFile.PageCount + 1;
                            this.detailTaskProgress = response.HCLFile.PageNumber;
                            this.detailTaskTitle = string.Format("Loading HCL {0} of {1}", this.detailTaskProgress, this.detailTaskCount);
                        }

                        if (response.HCLFile.Data != null)
                        {
                            ms.Write(response.HCLFile.Data, 0, response.HCLFile.Data.Length);
                        }
                        else
                        {
                            throw new Exception(string.Format("HCL synchronization error. Zero bytes received"));
                        }
                        request.HCLData.PageNumber++;
                        if (request.HCLData.PageNumber <= response.HCLFile.PageCount)
                        {
                            logger.Debug("GetHCL Request");
                            response = tservices.GetHCL(request);
                        }
                    }
                    lock (lockObject)
                    {
                        if (ERROR.Equals(response.AuthenticationResult.Result))
                        {
                            logger.Debug("Authentication error");
                            this.SetError(response.AuthenticationResult.ErrorMessage, null);
                            return false;
                        }
                        if (ERROR.Equals(response.ServiceResult.Result))
                        {
                            logger.Debug("Service error");
                            Exception exc = null;
                            if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                            {
                                exc = new Exception(response.ServiceResult.ErrorDescription);
                            }
                            this.SetError(response.ServiceResult.ErrorMessage, exc);
                            return false;
                        }

                        this.DetailTaskTitle = "Uncompressing HCL file";
                        this.bgworkder.ReportProgress(0);
                    }
                    ms.Seek(0, SeekOrigin.Begin);
                    // FileMode.Create replaces an HCL file left at this path.
                    using (Stream fs = new FileStream(FileSystemHelper.GetHCLFileName(bin, true), FileMode.Create))
                    {
                        using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                        {
                            int length = 0;
                            int bufferSize = 1024;
                            byte[] buffer = new byte[bufferSize];
                            while ((length = zip.Read(buffer, 0, bufferSize)) > 0)
                            {
                                fs.Write(buffer, 0, length);
                            }
                        }
                    }
                    lock (lockObject)
                    {
                        this.detailTaskProgress++;
                        this.detailTaskTitle = "HCL file successfully loaded";
                        this.bgworkder.ReportProgress(0);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("GetHCLFile error: " + exc.Message, exc);
                this.SetError("GetHCLFile error. " + exc.Message, exc);
                return false;
            }
            finally { 
                logger.DebugFormat("End GetHCLFile: {0}", bin);
            }
        }

        /// <summary>
        /// Downloads items page by page, converting each page and appending it to the temporary
        /// repository before requesting the next, so only one page is held at a time. Pages staged
        /// before a failure remain only in the temporary repository, because Synchronize stops
        /// before ConfirmChanges.
        /// </summary>
        private bool GetItems(TerminalServices tservices)
        {
            logger.Debug("GetItems Start");
            try
            {
                lock (lockObject)
                {
                    this.mainTaskTitle = "Downloading Items";
                    this.detailTaskTitle = "Loading Items";
                    this.detailTaskCount = 1;
                    this.detailTaskProgress = 0;
                    this.bgworkder.ReportProgress(0);
                }

                // PageSize comes from settings and the request starts at page 1; the loop raises
                // PageNumber after each page.
                var request = new ItemsRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion(),
                    ItemsData = new ItemsData()
                    {
                        PageNumber = 1,
                        PageNumberSpecified = true,
                        PageSize = userSettings.SynchronizationSettings.PageSize,
                        PageSizeSpecified = true,
                    }
                };
                var response = tservices.GetItems(request);
                while (response.AuthenticationResult.Result.Equals(OK) &&
                        response.ServiceResult.Result.Equals(OK) &&
                        request.ItemsData.PageNumber <= response.PageCount)
                {
                    lock (lockObject)
                    {
                        // Unlike the file downloads there is no extra step: PageCount 5 gives a
                        // detail count of 5 and progress values 1 through 5.
                        this.detailTaskCount = response.PageCount;
                        this.detailTaskProgress = response.PageNumber;
                        this.detailTaskTitle = string.Format("Loading Items {0} of {1}", this.detailTaskProgress, this.detailTaskCount);
                        this.bgworkder.ReportProgress(0);
                    }
                    var items = new List<Item>(response.Items.Count());
                    foreach (var itemData in response.Items)
                    {
                        var item = new Item()
                        {
                            Description = itemData.Description,
                            ItemNumber = itemData.Number,
                            Price = itemData.Price,
                            RequirePriceEntry = (itemData.RequirePriceEntry.Equals("YES")) ? true : false,
                            ScaleMerchandise = (itemData.ScaleMerchandise.Equals("YES")) ? true : false,
                            SecondDescription = itemData.SecondDescription,
                        };
                        items.Add(item);
                    }
                    // Each page is staged as one bulk append.
                    this.tempRepository.BulkAppendItem(items);

                    request.ItemsData.PageNumber++;
                    // The next page is requested only while within PageCount; otherwise the loop
                    // condition ends the loop with the last response.
                    if (request.ItemsData.PageNumber <= response.PageCount)
                    {
                        response = tservices.GetItems(request);
                    }
                }
                lock (lockObject)
                {
                    // This also covers a first response that already failed, in which case the
                    // loop body never ran and nothing was staged.
                    if (ERROR.Equals(response.AuthenticationResult.Result))
                    {
                        logger.Debug("Authentication error");
                        this.SetError(response.AuthenticationResult.ErrorMessage, null);
                        return false;
                    }
                    if (ERROR.Equals(response.ServiceResult.Result))
                    {
                        logger.Debug("Service error");
                        Exception exc = null;
                        if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                        {
                            exc = new Exception(response.ServiceResult.ErrorDescription);
                        }
                        this.SetError(response.ServiceResult.ErrorMessage, exc);
                        return false;
                    }
                    this.mainTaskTitle = "Items successfully downloaded";
                    this.mainTaskProgress++;
                    this.bgworkder.ReportProgress(0);
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("Get terminal messages error", exc);
                this.SetError(exc.Message, exc);
                return false;
            }
            finally
            {
                logger.Debug("GetTerminalMessages End");
            }
        }

        /// <summary>
        /// Downloads all terminal messages in one call and splits them by Type. "T" messages go to
        /// an XML phrases file and "C" messages go into the temporary repository; other types are
        /// not used. Detail steps are 1 after the response, 2 after the file and 3 after the
        /// cashier messages, and if the file fails the cashier messages are not saved.
        /// </summary>
        private bool GetTerminalMessages(TerminalServices tservices)
        {
            logger.Debug("GetTerminalMessages Start");
            try
            {
                lock (lockObject)
                {
                    this.mainTaskTitle = "Getting Terminal Messages";
                    this.detailTaskTitle = "Downloading messages";
                    this.detailTaskCount = 3;
                    this.detailTaskProgress = 0;
                    this.bgworkder.ReportProgress(0);
                }

                var request = new BaseRequest()
                {
                    AuthenticationData = authData,
                    TerminalData = terminalData,
                    Version = ApplicationHelper.GetSoftwareVersion()
                };

                var response = tservices.GetTerminalMessages(request);

                lock (lockObject)
                {
                    this.detailTaskProgress = 1;
                    if (ERROR.Equals(response.AuthenticationResult.Result))
                    {
                        logger.Debug("Authentication error");
                        this.Error = true;
                        this.ErrorMessage = response.AuthenticationResult.ErrorMessage;
                        return false;
                    }
                    if (ERROR.Equals(response.ServiceResult.Result))
                    {
                        logger.Debug("Service error");
                        this.Error = true;
                        this.ErrorMessage = response.ServiceResult.ErrorMessage;
                        if (!String.IsNullOrEmpty(response.ServiceResult.ErrorDescription))
                        {
                            this.Exception = new Exception(response.ServiceResult.ErrorDescription);
                        }
                        return false;
                    }
                    this.detailTaskTitle = "Saving Terminal Messages";
                    this.bgworkder.ReportProgress(0);
                }

                // Each helper reports its own error through SetError, so this method only returns
                // false.
                if (!this.BuildTerminalMessagesFile(response))
                {
                    return false;
                }
                if (this.SaveCashierMessages(response))
                {
                    lock (lockObject)
                    {
                        this.mainTaskTitle = "Messages successfully processed";
                        this.mainTaskProgress++;
                        this.bgworkder.ReportProgress(0);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                logger.Error("Get terminal messages error", exc);
                this.SetError(exc.Message, exc);
                return false;
            }
            finally
            {
                logger.Debug("GetTerminalMessages End");
            }
        }

        /// <summary>
        /// Converts the "C" messages, sorts them with TerminalMessage's default comparer and stages
        /// them in one bulk call. Number must parse as an int: "12" becomes 12, while a non-numeric
        /// value throws and is reported through the catch.
        /// </summary>
        private bool SaveCashierMessages(TerminalMessagesResponse response)
        {
            try
            {
                var items = new List<TerminalMessage>();
                foreach (TerminalMessageData data in (from t in response.TerminalMessages where t.Type.Equals("C") select t))
                {
                    items.Add(new TerminalMessage()
                    {
                        Code = data.Code,
                        Number = int.Parse(data.Number),
                        Text = data.Text,
                    });
                }
                // The sort runs before the bulk append, so the messages are staged in sorted
                // order.
                items.Sort();
                this.tempRepository.BulkAppendTerminalMessages(items);
                lock (lockObject)
                {
                    this.detailTaskProgress++;
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("SaveCashierMessages error", exc);
                this.SetError("Save cashier messages error. " + exc.Message, exc);
                return false;
            }
        }

        /// <summary>
        /// Writes a Phrases document with one Phrase element per "T" message and saves it to
        /// GetTerminalPhrasesFileName(true). With no such messages, the file still gets an empty
        /// root element.
        /// </summary>
        private bool BuildTerminalMessagesFile(TerminalMessagesResponse response)
        {
            try
            {
                var document = new XmlDocument();
                XmlNode xmlDecl = document.CreateXmlDeclaration("1.0", null, null);
                document.AppendChild(xmlDecl);
                XmlNode root = document.CreateElement("Phrases");
                document.AppendChild(root);
                foreach (var data in (from t in response.TerminalMessages where t.Type.Equals("T") select t))
                {
                    // Number and text are copied as strings, without parsing.
                    root.AppendChild(this.CreatePhraseLine(document, data.Number, data.Type, data.Text));
                }
                document.Save(FileSystemHelper.GetTerminalPhrasesFileName(true));
                lock (lockObject)
                {
                    this.detailTaskProgress++;
                }
                return true;
            }
            catch (Exception exc)
            {
                logger.Error("BuildTerminalMessagesFile error", exc);
                this.SetError("Build terminal messages error. " + exc.Message, exc);
                return false;
            }
        }

        /// <summary>
        /// Builds a Phrase element with lowercase number, type and text attributes, unlike the
        /// capitalized names in CreateKey. The element is returned unattached for the caller to
        /// append.
        /// </summary>
        private XmlElement CreatePhraseLine(XmlDocument document, String number, String type, String message)
        {
            var element = document.CreateElement("Phrase");

            var attr = document.CreateAttribute("number");
            attr.Value = number;
            element.Attributes.Append(attr);

            attr = document.CreateAttribute("type");
            attr.Value = type;
            element.Attributes.Append(attr);
            
            attr = document.CreateAttribute("text");
            attr.Value = message;
            element.Attributes.Append(attr);

            return element;
        }

        /// <summary>
        /// Writes a debug line only when debug logging is enabled for this class logger.
        /// </summary>
        private static void LogDebug(string message)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug(message);
            }
        }
    }
}
