/*
 * Lays out WIC balance and utilization receipts, cashier receipts, a terminal settings report and
 * a per-cashier transactions report as fixed-width text, and sends them line by line to the
 * terminal printer through the VPOS.VPOS312 library. Each public method calls InitPrinter, then
 * emits lines through private layout helpers that all end in PrintString, then calls ClosePrinter
 * in a finally block. StartPrint calls are placed between blocks and after every third item in
 * long lists. Every layout is sized to LINE_SIZE characters per line. Store header, trailer,
 * terminal id and BEN lookups come from the RepositoryService registered on RootWorkItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OpenNETCF.IoC;
using OpenNETCF.Extensions;
using UI.Features.Redemption;
using SoliSYSTEMS.WSPI;
using UI.Model;
using UI.Services;
using log4net;
using TransactionItem = UI.Features.Redemption.FoodBasket.TransactionItem;

namespace UI.Helpers
{
    /// <summary>
    /// Stateless apart from the static logger, so one instance can print any number of receipts,
    /// one after another.
    /// </summary>
    public class ReceiptPrinter
    {
        #region Constans
        static ILog logger = LogManager.GetLogger(typeof(ReceiptPrinter));

        /// <summary>
        /// Printable width in characters; every padded column, separator line and ParseLargeString
        /// wrap is derived from this value.
        /// </summary>
        private const int LINE_SIZE = 31;

        private const string BENEFIT_BALANCE = "WIC Benefit Balance";
        private const string BEGINNING_BALANCE = "WIC Beginning Balance";
        private const string ENDING_BALANCE = "WIC Ending Balance";
        private const string UTILIZATION_RECEIPT = "WIC Utilization Receipt";
        private const string CASHIER_RECEIPT = "Cashier Receipt";


        public const int PRINTER_OK= 999;
        public const int PRINTER_ERROR=1000;					//打印机错误
        public const int PRINTER_ERROR_POWERON=1001;			//打印机上电错误
        public const int PRINTER_ERROR_POWEROFF=1002;			//打印机掉电错误
        public const int PRINTER_ERROR_SERIAL_OPEN=1010;		//打印机打不开串口错误
        public const int PRINTER_ERROR_SERIAL_CLOSE=1011;		//打印机串口返回错误
        public const int PRINTER_ERROR_SERIAL_CLEAR=1012;		//打印机清串口错误
        public const int PRINTER_ERROR_SERIAL_DATA=1013;		//打印机串口数据错误
        public const int PRINTER_ERROR_FILE_SETTING=1014;		//打印机文件设置属性错误
        public const int PRINTER_ERROR_BARCODE=1015;			//打印机条形码类型错误
 
        public const int  PRINTER_FONT=2000;
        public const int  PRINTER_FONT_NORMAL=2000;
        public const int  PRINTER_FONT_SMALL=2001;
        public const int  PRINTER_FONT_BOLD=2002;
        public const int  PRINTER_FONT_UNDERLINE=2003;
        public const int  PRINTER_FONT_DOUBLEWIDTH=2004;
        public const int  PRINTER_FONT_DOUBLEHEIGHT=2005;
        public const int  PRINTER_FONT_INVERT=2006;
        public const int  PRINTER_FONT_FLIP=2007;
        public const int  PRINTER_FONT_ROTATE=2008;

        public const int  PRINTER_UNDERLINE=2050;
        public const int  PRINTER_UNDERLINE_NONE=2050;
        public const int  PRINTER_UNDERLINE_NORMAL=2051;
        public const int  PRINTER_UNDERLINE_THICK=2052;

        public const int  PRINTER_ALIGN=2100;
        public const int	  PRINTER_ALIGN_LEFT=2100;
        public const int	  PRINTER_ALIGN_CENTER=2101;
        public const int  PRINTER_ALIGN_RIGHT=2102;

        public const int PRINTER_BARCODE= 2200;
        public const int PRINTER_BARCODE_W_UPCA=65;
        public const int PRINTER_BARCODE_W_UPCE=66;
        public const int PRINTER_BARCODE_W_JAN13=67;
        public const int PRINTER_BARCODE_W_JAN8=68;
        public const int PRINTER_BARCODE_W_CODE39=69;
        public const int PRINTER_BARCODE_W_ITF=70;
        public const int PRINTER_BARCODE_W_CODEBAR=71;
        public const int PRINTER_BARCODE_W_CODE93=72;
        public const int PRINTER_BARCODE_W_CODE128=73;

        public const int  PRINTER_BARCODE_S_UPCA=0;
        public const int  PRINTER_BARCODE_S_UPCE=1;
        public const int  PRINTER_BARCODE_S_JAN13=2;
        public const int  PRINTER_BARCODE_S_JAN8=3;
        public const int  PRINTER_BARCODE_S_CODE39=4;
        public const int  PRINTER_BARCODE_S_ITF=5;
        public const int  PRINTER_BARCODE_S_CODEBAR=6;

        public const int  PRINTER_BARCODE_WIDTH =2210;
        public const int	  PRINTER_BARCODE_WIDTH_THIN=2210;
        public const int    PRINTER_BARCODE_WIDTH_NORMAL=2211;
        public const int	  PRINTER_BARCODE_WIDTH_THICK=2212;
        public const int	  PRINTER_BARCODE_WIDTH_MORETHICK=2213;
        public const int	  PRINTER_BARCODE_WIDTH_MOSTTHICK=2214;

        public const int  PRINTER_BARCODE_POSITION=2220;
        public const int	  PRINTER_BARCODE_POSITION_NORMAL=2220;
        public const int	  PRINTER_BARCODE_POSITION_ABOVE=2221;
        public const int	  PRINTER_BARCODE_POSITION_BELOW=2222;
        public const int	  PRINTER_BARCODE_POSITION_BOTH=2223;

        public const int MAX_IMAGE_SIZE = 1024*1024;
        public const int PRINTER_IMAGE=2300;
        public const int  PRINTER_IMAGE_NORMAL=2300;
        public const int PRINTER_IMAGE_DOUBLEWIDTH=2301;
        public const int PRINTER_IMAGE_DOUBLEHEIGHT=2302;
        public const int PRINTER_IMAGE_QUADRUPLE=2303;

        public const int  PRINTER_COUNTRY=2400;
        public const int	  PRINTER_COUNTRY_USA=2400;
        public const int	  PRINTER_COUNTRY_KOREA=2411;

        public const int  PRINTER_FONT_KS5601_32=2013;
        public const int  PRINTER_FONT_KS5601_42=2012; 
        #endregion


        /// <summary>
        /// Prints the opening balance: header, title with masked PAN, one line per benefit item
        /// with the expiry date, footer with cashier, transaction, trace, lane and merchant ids,
        /// then the trailer. firstDateToSpend is accepted but not printed.
        /// </summary>
        public void PrintWICBeginningBalance(Cashier cashier, DateTime transactionDate, int transactionNumber,
            int traceAuditNumber, WICAuthority wicAuthority, string PAN, DateTime firstDateToSpend, DateTime endDateToSpend, List<WICItemStructure> items)
        {
            // Set only when a step throws, so ClosePrinter is told whether printing ended in
            // failure.
            Exception exc = null;
            TerminalSettings ts = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            InitPrinter();
            try
            {
                PrintHeader(ts);
                PrintTittle(BEGINNING_BALANCE, transactionDate, PAN);
                StartPrint();
                PrintLines(wicAuthority, items, endDateToSpend);
                StartPrint();
                PrintFooter(cashier, transactionNumber, traceAuditNumber, ts.TerminalId, wicAuthority.MerchantID);
                PrintTrailer(ts);
                StartPrint();
            }
            catch (Exception x)
            {
                exc = x;
                throw x;
            }
            finally
            {
                // Errors from ClosePrinter are swallowed here, so the exception from the try block
                // is the one the caller sees.
                try { ClosePrinter(exc != null); }
                catch { }
            }
        }

        /// <summary>
        /// Same flow as the beginning balance, except that a non-empty errorMessage replaces the
        /// benefit lines with the message and a "Balance is not available" notice, and the expiry
        /// line is skipped when endDateToSpend is null.
        /// </summary>
        public void PrintWICEndingBalance(Cashier cashier, DateTime transactionDate, int transactionNumber,
            int traceAuditNumber, WICAuthority wicAuthority, string PAN, DateTime? endDateToSpend, string errorMessage, List<WICItemStructure> items)
        {
            Exception exc = null;
            TerminalSettings ts = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            InitPrinter();
            try
            {
                PrintHeader(ts);
                PrintTittle(ENDING_BALANCE, transactionDate, PAN);
                StartPrint();
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    PrintCentered(errorMessage);
                    PrintCentered("** Balance is not available **");
                }
                else
                    PrintLines(wicAuthority, items, endDateToSpend);
                StartPrint();
                PrintFooter(cashier, transactionNumber, traceAuditNumber, ts.TerminalId, wicAuthority.MerchantID );
                StartPrint();
                PrintTrailer(ts);
                StartPrint();
            }
            catch (Exception x)
            {
                exc = x;
                throw x;
            }
            finally
            {
                ClosePrinter(exc != null);
            }
        }

        /// <summary>
        /// Prints the receipt after a purchase; the middle section lists each benefit category
        /// still holding units, followed by the purchased items that fall in that category (see
        /// PrintUtilizationLines).
        /// </summary>
        public void PrintUtilizationReceipt(Cashier cashier, DateTime transactionDate, int transactionNumber,
            int traceAuditNumber, WICAuthority wicAuthority, string PAN, DateTime firstDateToSpend, DateTime endDateToSpend,
            List<WICItemStructure> items, IEnumerable<TransactionItem> trxitems)
        {
            Exception exc = null;
            TerminalSettings ts = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            InitPrinter(); 
            try
            {
                PrintHeader(ts);
                StartPrint();
                PrintTittle(UTILIZATION_RECEIPT, transactionDate, PAN);
                StartPrint();
                PrintUtilizationLines(wicAuthority, items, trxitems, endDateToSpend);
                StartPrint();
                PrintFooter(cashier, transactionNumber, traceAuditNumber, ts.TerminalId, wicAuthority.MerchantID);
                StartPrint();
                PrintTrailer(ts);
                StartPrint();                
            }
            catch (Exception x)
            {
                exc = x;
                throw x;
            }
            finally
            {
                ClosePrinter(exc != null);
            }
        }

        /// <summary>
        /// Balance inquiry with no transaction: the title uses the device's current time, and the
        /// short PrintFooter overload leaves out the transaction and trace number lines.
        /// </summary>
        public void PrintWICBenefitBalance(Cashier cashier, WICAuthority wicAuthority, string PAN, DateTime firstDateToSpend, DateTime endDateToSpend, List<WICItemStructure> items)
        {
            Exception exc = null;
            TerminalSettings ts = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            InitPrinter();
            try
            {
                StartPrint();
                PrintHeader(ts);
                PrintTittle(BENEFIT_BALANCE, WindowsCE.DateTime.Now, PAN);
                StartPrint();
                PrintLines(wicAuthority, items, endDateToSpend);
                StartPrint();
                PrintFooter(cashier, ts.TerminalId, wicAuthority.MerchantID);
                StartPrint();
                PrintTrailer(ts);
                StartPrint();
            }
            catch (Exception x)
            {
                exc = x;
                throw x;
            }
            finally
            {
                ClosePrinter(exc != null);
            }
        }

        /// <summary>
        /// Itemised receipt for the cashier. The title has no PAN line, and the footer gets a null
        /// acceptor id, so the CAID line is left out.
        /// </summary>
        public void PrintCashierReceipt(Cashier cashier, DateTime transactionDate, int transactionNumber, int traceAuditNumber, FoodBasket foodBasket, decimal surcharge)
        {
            Exception exc = null;
            TerminalSettings ts = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            InitPrinter();
            try
            {
                PrintHeader(ts);
                StartPrint();
                PrintTittle(CASHIER_RECEIPT, transactionDate);
                PrintTransactionItems(foodBasket.TransactionItems);
                StartPrint();
                PrintTotals(foodBasket, surcharge);
                PrintFooter(cashier, transactionNumber, traceAuditNumber, ts.TerminalId, null);
                PrintTrailer(ts);
                StartPrint();
            }
            catch (Exception x)
            {
                exc = x;
                throw x;
            }
            finally
            {
                ClosePrinter(exc != null);
            }
        }

        /// <summary>
        /// Diagnostic report. Device identity and dates are always printed; store, mode, sync and
        /// WIC file details only once terminal settings exist. There is no catch block, so a
        /// failure reaches the caller after ClosePrinter runs.
        /// </summary>
        public void PrintTerminalSettings()
        {
            try
            {
                RepositoryService rs = RootWorkItem.Services.Get<RepositoryService>();
                TerminalSettings ts = rs.CurrentTerminalSettings;
                UserSettingsService usettings = OpenNETCF.IoC.RootWorkItem.Services.Get<UserSettingsService>();
                InitPrinter();
                logger.Debug("PrintTerminalSettings printheader");
                PrintLine('=');
                PrintCentered("Terminal Settings Report");
                PrintLine('=');
                logger.Debug("PrintTerminalSettings Device SN");
                PrintKeyValue("Device SN", "");
                // Substring(16, 4) and Substring(20) need at least 20 characters in the id, or
                // they throw ArgumentOutOfRangeException.
                string deviceSN = usettings.PreferencesSettings.TerminalID;
                logger.Debug("PrintTerminalSettings ParseSN SN");
                // Groups the id as 8-4-4-4-rest; a 32-character id prints as 8-4-4-4-12 with four
                // dashes.
                PrintString(string.Format("{0}-{1}-{2}-{3}-{4}",
                    deviceSN.Substring(0, 8),
                    deviceSN.Substring(8, 4),
                    deviceSN.Substring(12, 4),
                    deviceSN.Substring(16, 4),
                    deviceSN.Substring(20))
                );
                logger.Debug("PrintTerminalSettings OS Version");
                PrintKeyValue("OS Version", VPOS.VPOS312.GetOSVER());
                logger.Debug("PrintTerminalSettings Soft Version");
                PrintKeyValue("Soft Version", ApplicationHelper.GetSoftwareVersion());
                logger.Debug("PrintTerminalSettings Terminal Date");
                PrintKeyValue("Terminal Date", VPOS.VPOS312.GetTerminalDate().ToString("MM/dd/yyyy HH:mm"));
                logger.Debug("PrintTerminalSettings OS Date");
                PrintKeyValue("OS Date", WindowsCE.DateTime.Now.ToString("MM/dd/yyyy HH:mm"));
                StartPrint();
                PrintLine('-');
                // Early exit still passes through the finally block, so ClosePrinter runs on this
                // path as well.
                if (ts == null || ts.IsEmpty)
                {
                    PrintString("Not yet synchronized");
                    StartPrint();
                    return;
                }
                logger.Debug("PrintTerminalSettings Store Id");
                PrintKeyValue("Store Id", ts.SiteId.ToString());
                logger.Debug("PrintTerminalSettings Store Name");
                PrintKeyValue("Store Name", ts.StoreName);
                logger.Debug("PrintTerminalSettings Lane #");
                PrintKeyValue("Lane #", ts.TerminalId);
                logger.Debug("PrintTerminalSettings WIC Keys");
                PrintKeyValue("WIC Keys", (ts.TestKeys ? "Test Keys" : "Prod Keys"));
                logger.Debug("PrintTerminalSettings WIC Mode");
                // Any mode other than Training or Certification is shown as Normal.
                if (ts.GetMode() == TerminalSettings.ModeEnum.Training)
                    PrintKeyValue("WIC Mode", "Training");
                else if (ts.GetMode() == TerminalSettings.ModeEnum.Certification)
                    PrintKeyValue("WIC Mode", "Certification");
                else
                    PrintKeyValue("WIC Mode", "Normal");
                logger.Debug("PrintTerminalSettings Sync Date");
                if (ts.LastSynchronizationTime != null)
                    PrintKeyValue("Last Sync", ts.LastSynchronizationTime.Value.ToString("MM/dd/yyyy HH:mm"));
                else
                    PrintKeyValue("Last Sync", "-");
                logger.Debug("PrintTerminalSettings Next Trx");
                // Zero-padded to at least three digits, e.g. 7 prints as "007" and 1234 as "1234".
                PrintKeyValue("Next Trx #", usettings.TransactionsSettings.CurrentTrxNumber.ToString("000"));
                StartPrint();
                logger.Debug("PrintTerminalSettings WIC Files");
                PrintString("WIC Files:");
                // Two lines per authority, keyed by its BIN: the last APL file name and the last
                // HCL file name.
                foreach (WICAuthority wic in rs.GetWICAuthorities())
                {
                    PrintKeyValue(string.Format("{0} APL", wic.BIN), wic.LastAPLFile);
                    PrintKeyValue(string.Format("{0} HCL", wic.BIN), wic.LastHCLFile);
                }
                StartPrint();
                // Blank lines feed paper past the last printed line before the final StartPrint.
                PrintLine(' ');
                PrintLine(' ');
                PrintLine(' ');
                StartPrint();
            }
            finally
            {
                ClosePrinter(true);
            }
        }

        /// <summary>
        /// Lists one cashier's transactions with positive amounts, with a subtotal block for each
        /// date and a grand total at the end. Transactions are taken in the order ReadTransactions
        /// returns them.
        /// </summary>
        public void PrintCashierTransactions(string cashierNumber, UI.Services.RepositoryService repository, TerminalSettings terminalSettings)
        {
            int countPerCashier = 0;
            int countTotal = 0;
            decimal amountPerCashier = 0;
            decimal amountTotal = 0;
            DateTime? lastDate = null;

            InitPrinter();
            try
            {
                PrintLine('=');
                PrintCentered("Transactions Report");
                PrintLine('=');
                PrintKeyValue("Date/Time", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                PrintKeyValue("Store Name", terminalSettings.StoreName);
                PrintKeyValue("Lane", terminalSettings.TerminalId);
                PrintKeyValue("Cashier#", cashierNumber);
                PrintLine('-');
                PrintCentered("Transactions");
                StartPrint();
                foreach (Transaction trx in repository.ReadTransactions())
                {
                    // Transactions for other cashiers, and those with a null or non-positive
                    // amount, are skipped and never counted.
                    if (trx.CashierNumber.Equals(cashierNumber))
                        if (trx.TransactionAmount != null && trx.TransactionAmount > 0)
                        {
                            // A date change closes the previous subtotal block and opens a new
                            // one. Grouping follows runs of consecutive records, so a date that
                            // shows up again after another date gets a second block.
                            if (lastDate == null || !lastDate.Value.Date.Equals(trx.TransactionDate.Date))
                            {
                                if (lastDate != null)
                                {
                                    PrintLine('*');
                                    PrintCentered(string.Format("Total: {0}", lastDate.Value.ToString("MM/dd/yyyy")));
                                    PrintLine(' ');
                                    PrintKeyValue("# Transactions", countPerCashier.ToString());
                                    PrintKeyValue("Total Amount", amountPerCashier.ToString("$ 0.00"));
                                    PrintLine(' ');
                                    PrintLine(' ');
                                }
                                // Per-date counters restart at zero for each new date; the grand
                                // totals keep growing.
                                countPerCashier = 0;
                                amountPerCashier = 0;
                                lastDate = trx.TransactionDate;
                                PrintKeyValue("Date", lastDate.Value.ToString("MM/dd/yyyy"));
                                PrintLine('-');
                                PrintString("           # Time     Amount");
                                PrintLine('-');
                                StartPrint();
                            }
                            // Trace number right-aligned in 12 columns, then time and amount, so
                            // the row sits under the "# Time Amount" heading printed above.
                            PrintString(string.Format("{0} {1} {2}", trx.TraceAuditNumber.ToString().PadLeft(12),
                                trx.TransactionDate.ToString("HH:mm:ss"),
                                trx.TransactionAmount.Value.ToString("$  0.00")));
                            countTotal++;
                            countPerCashier++;
                            amountPerCashier += trx.TransactionAmount.Value;
                            amountTotal += trx.TransactionAmount.Value;
                        }
                    // Checked for every transaction read, including skipped ones, so StartPrint
                    // runs again on each record while countTotal stays at a multiple of three,
                    // zero included.
                    if (countTotal % 3 == 0)
                        StartPrint();                        
                }
                PrintLine('-');
                StartPrint();
                // The loop only prints a subtotal when the next date starts, so the last date's
                // subtotal and the grand total are printed here. A null lastDate means no
                // transaction matched.
                if (lastDate != null)
                {
                    PrintLine('*');
                    PrintCentered(string.Format("Total: {0}", lastDate.Value.ToString("MM/dd/yyyy")));
                    PrintLine(' ');
                    PrintKeyValue("# Transactions", countPerCashier.ToString());
                    PrintKeyValue("Total Amount", amountPerCashier.ToString("$ 0.00"));
                    PrintLine(' ');
                    PrintLine(' ');
                    PrintCentered("*** Total ***");
                    PrintLine(' ');
                    PrintKeyValue("# Transactions", countTotal.ToString());
                    PrintKeyValue("Total Amount", amountTotal.ToString("$ 0.00"));
                    PrintLine('*');
                }
                else
                    PrintCentered("No records found");
                PrintLine(' ');
                PrintLine(' ');
                PrintLine(' ');
                StartPrint();
            }
            finally
            {
                ClosePrinter(true);
            }
        }

        #region Private Methods
        /// <summary>
        /// Prints the totals block of the cashier receipt. Label columns are 5 characters of
        /// prefix, a 17-character label, a space and a 6-character amount. TAX, CASH and CHANGE are
        /// always 0.00.
        /// </summary>
        private void PrintTotals(FoodBasket foodBasket, decimal surcharge)
        {
            PrintLine(' ');
            PrintLine('=');
            PrintLine(' ');
            StartPrint();
            // Switches the printer gray setting to 7 for the totals block; it is set to 4 before
            // the item count line.
            VPOS.VPOS312.Lib_PrnSetGray(7);
            PrintString(string.Format("     {0} {1}", "TAX".PadRight(17), "  0.00"));
            PrintString(string.Format("*****{0} {1}", "BALANCE".PadRight(17), foodBasket.TransactionAmount.ToString("0.00").PadLeft(6)));
            if(surcharge>0)
            {
                // surcharge is a fraction: 0.05 prints as "COST PLUS 5.00%" next to
                // SurchargeAmount. The '%' is doubled later by PrintString.
                PrintString(string.Format("     {0} {1}", string.Format("COST PLUS {0}%", (surcharge * 100).ToString("0.00")).PadRight(17), foodBasket.SurchargeAmount.ToString("0.00").PadLeft(6))); 
                PrintString(string.Format("     {0} {1}", "TOTAL".PadRight(17), (foodBasket.TransactionAmount+foodBasket.SurchargeAmount).ToString("0.00").PadLeft(6)));
            }
            // The WIC line always shows the transaction amount plus the surcharge amount, whether
            // or not the surcharge lines above were printed.
            PrintString(string.Format("     {0} {1}", "WIC".PadRight(17), (foodBasket.TransactionAmount + foodBasket.SurchargeAmount).ToString("0.00").PadLeft(6))); 
            PrintString(string.Format("     {0} {1}", "CASH".PadRight(17), "  0.00"));
            PrintString(string.Format("     {0} {1}", "CHANGE".PadRight(17), "  0.00"));
            StartPrint();
            VPOS.VPOS312.Lib_PrnSetGray(4);
            // Net quantity sold: each item adds Multiplier minus VoidMultiplier, e.g. 3 bought and
            // 1 voided adds 2.
            PrintString(string.Format("TOTAL NUMBER OF ITEMS SOLD: {0}",
                foodBasket.TransactionItems.Sum(i => i.Multiplier - i.VoidMultiplier)));
            StartPrint();
        }

        /// <summary>
        /// One line per item: a 21-character description, a space, a 7-character extended price and
        /// " W" fill the 31-character width. Longer descriptions wrap onto extra lines. Quantities
        /// above one add an "n @ price" line.
        /// </summary>
        private void PrintTransactionItems(IEnumerable<TransactionItem> items)
        {
            int count = 0;
            string[] descs;
            foreach (TransactionItem item in items)
            {
                // Offset 10 leaves 21 characters for the first description chunk, matching
                // PadRight(21).
                descs = ParseLargeString(item.StoreItemDescription.Trim(), 10);
                PrintString(string.Format("{0} {1} W", descs[0].PadRight(21), (item.ItemPrice * item.Multiplier).ToString("0.00").PadLeft(7)));
                descs.Skip(1).ForEach(l => PrintString(l));
                if (item.Multiplier>1)
                    PrintString(string.Format("{0} @ {1}", item.Multiplier, item.ItemPrice.ToString("0.00")));

                if (item.VoidMultiplier > 0)
                {
                    // The void line starts with "V ", so the offset rises to 12 and the chunk
                    // shrinks to 19, matching PadRight(19). The amount is negated, e.g. 2 voided
                    // at 1.50 prints -3.00.
                    descs = ParseLargeString(item.StoreItemDescription.Trim(), 12);
                    PrintString(string.Format("V {0} {1} W", descs[0].PadRight(19), (item.ItemPrice * item.VoidMultiplier * -1).ToString("0.00").PadLeft(7)));
                    descs.Skip(1).ForEach(l => PrintString(l));
                    if (item.VoidMultiplier > 1)
                        PrintString(string.Format("{0} @ {1}", item.VoidMultiplier, item.ItemPrice.ToString("0.00")));

                }

                count++;
                if (count % 3 == 0)
                    StartPrint();
            }
        }
        
        /// <summary>
        /// Prints the configured trailer text plus three blank lines; prints nothing when the
        /// trailer is null or empty.
        /// </summary>
        private void PrintTrailer(TerminalSettings ts)
        {
            if (!string.IsNullOrEmpty(ts.GetCurrentTrailer()))
            {
                PrintString(ts.GetCurrentTrailer());
                PrintString(" ");
                PrintString(" ");
                PrintString(" ");
            }
        }
        /// <summary>
        /// Footer without transaction or trace numbers, used for balance inquiries.
        /// </summary>
        private static void PrintFooter(Cashier cashier, string laneID, string cardAcceptorId)
        {
            PrintFooter(cashier, null, null, laneID, cardAcceptorId);
        }
        /// <summary>
        /// Labels are padded to nine characters before the colon so the values line up. Null
        /// numbers and empty lane or acceptor ids leave out their lines; the cashier line is always
        /// printed.
        /// </summary>
        private static void PrintFooter(Cashier cashier, int? transactionNumber, int? traceAuditNumber, string laneId, string cardAcceptorId)
        {
            PrintLine(' ');
            PrintLine(' ');
            PrintLine('=');
            PrintString(string.Format("Cashier #: {0}", cashier.CashierNumber));
            if (transactionNumber != null)
                PrintString(string.Format("  Trans #: {0}", transactionNumber));
            if (traceAuditNumber != null)
                PrintString(string.Format("  Trace #: {0}", traceAuditNumber));
            if (!string.IsNullOrEmpty(laneId))
                PrintString(string.Format("  Lane Id: {0}", laneId));
            if (!string.IsNullOrEmpty(cardAcceptorId))
                PrintString(string.Format("     CAID: {0}", cardAcceptorId));
            PrintLine(' ');
            PrintLine(' ');
            PrintLine(' ');
        }

        private void PrintLines(WICAuthority wicAuthority, List<WICItemStructure> items)
        {
            PrintLines(wicAuthority, items, null);
        }
        /// <summary>
        /// Same per-category layout as PrintLines, but only for categories with units above zero.
        /// Under each category it lists the distinct purchased item descriptions. No "no benefits"
        /// notice is printed when nothing qualifies.
        /// </summary>
        private void PrintUtilizationLines(WICAuthority wicAuthority, List<WICItemStructure> items, IEnumerable<TransactionItem> trxitems, DateTime? endDateToSpend)
        {
            RepositoryService rs = RootWorkItem.Services.Get<RepositoryService>();
            int count = 0;
            BENRecord ben;
            string unit;
            string[] descs;
            foreach (WICItemStructure item in items)
            {
                if (item.Units > 0)
                {
                    // The BEN lookup key is the category code followed directly by the subcategory
                    // code.
                    ben = new BENRecord() { CatSubcatCode = string.Format("{0}{1}", item.CategoryCode, item.SubCategoryCode) };
                    ben = rs.SearchBENRecord(ben, wicAuthority);
                    // A missing BEN record gives a blank unit and the text "unknown item". Units
                    // are cut or padded to exactly five characters, so 6 + 1 + 5 + 1 = 13 columns
                    // come before the description.
                    unit = ben == null ? "" : ben.BenefitUnit.Trim(); 
                    if (unit.Length > 5)
                        unit= unit.Substring(0, 5);
                    else if (unit.Length < 5)
                        unit = unit.PadRight(5);
                    descs = ParseLargeString(ben == null ? "unknown item" : ben.SubcategoryDescription.Trim(), 13);
                    PrintString(string.Format("{0} {1} {2}", item.Units.ToString("0.00").PadLeft(6), unit, descs[0]));
                    descs.Skip(1).ForEach(str => PrintString(string.Format("{0}{1}", " ".PadLeft(13), str)));
                   
                    //print items
                    List<string> lst = new List<string>();
                    // Only items with a positive price and more bought than voided, in the same
                    // category and subcategory, are listed. lst keeps each trimmed description
                    // from being printed twice.
                    foreach (TransactionItem ti in trxitems.Where(ti => ti.Multiplier > ti.VoidMultiplier &&
                        ti.ItemPrice > 0 && ti.CategoryCode == item.CategoryCode && ti.SubcategoryCode == item.SubCategoryCode))
                    {
                        string strItem = ti.ItemDescription.Trim();
                        if (!lst.Contains(strItem))
                        {
                            descs = ParseLargeString(strItem, 13);
                            // Each wrapped chunk is indented 13 spaces to sit under the category
                            // description.
                            descs.ForEach(d => PrintString(string.Format("{0}{1}", " ".PadLeft(13), d)));
                            lst.Add(strItem);
                        }
                    }

                    count++;
                    if (count % 3 == 0)
                        StartPrint();
                }
            }
            StartPrint();
            if (endDateToSpend != null)
            {
                PrintLine(' ');
                PrintString("These benefits expire at ");
                PrintString(string.Format("MIDNIGHT on {0}", endDateToSpend.Value.ToString("MM/dd/yyyy")));
            }

        }
        /// <summary>
        /// Prints one line per benefit item: units with two decimals right-aligned in 6 columns, a
        /// 5-character unit, then the subcategory description wrapped at 18 characters. An empty
        /// list prints "No WIC Benefits Available". A non-null endDateToSpend adds an expiry
        /// notice.
        /// </summary>
        private void PrintLines(WICAuthority wicAuthority, List<WICItemStructure> items, DateTime? endDateToSpend)
        {
            RepositoryService rs = RootWorkItem.Services.Get<RepositoryService>();
            int count = 0;
            BENRecord ben;
            string unit;
            string[] descs;
            foreach (WICItemStructure item in items)
            {
                ben = new BENRecord() { CatSubcatCode = string.Format("{0}{1}", item.CategoryCode, item.SubCategoryCode) };
                ben = rs.SearchBENRecord(ben, wicAuthority);
                unit = ben == null ? "" : ben.BenefitUnit.Trim();
                if (unit.Length > 5)
                    unit = unit.Substring(0, 5);
                else if (unit.Length < 5)
                    unit = unit.PadRight(5);
                descs = ParseLargeString(ben == null ? "unknown item" : ben.SubcategoryDescription.Trim(), 13);
                PrintString(string.Format("{0} {1} {2}", item.Units.ToString("0.00").PadLeft(6), unit, descs[0]));
                descs.Skip(1).ForEach(str => PrintString(string.Format("{0}{1}", " ".PadLeft(13), str)));

                count++;
                if (count % 3 == 0)
                    StartPrint();
            }
            if (count == 0)
                PrintCentered("No WIC Benefits Available");
            if (endDateToSpend != null)
            {
                PrintLine(' ');
                PrintString("These benefits expire at ");
                PrintString(string.Format("MIDNIGHT on {0}", endDateToSpend.Value.ToString("MM/dd/yyyy")));
            }
        }

        /// <summary>
        /// Splits text into chunks that fit after a prefix of offset columns. It always returns at
        /// least one element, so callers can read [0] safely. For example, 20 characters with
        /// offset 13 gives an 18-character chunk and a 2-character chunk. Null or empty input gives
        /// a single empty string.
        /// </summary>
        private static string[] ParseLargeString(string value, int offset)
        {
            List<string> lst = new List<string>();
            if (string.IsNullOrEmpty(value))
            {
                lst.Add(string.Empty);
                return lst.ToArray();
            }
            // A value that exactly fills the line (length + offset == 31) skips this branch, but
            // the loop below does not run either, so it is still returned as one chunk.
            if (value.Length + offset < LINE_SIZE)
            {
                lst.Add(value);
                return lst.ToArray();
            }
            string str = value;
            while (str.Length + offset > LINE_SIZE)
            {
                // Each full chunk is LINE_SIZE - offset characters long; whatever is left when the
                // rest fits becomes the last chunk.
                lst.Add(str.Substring(0, LINE_SIZE - offset));
                str = str.Remove(0, LINE_SIZE - offset);
            }
            if (str.Length > 0)
                lst.Add(str);
            return lst.ToArray();
        }

        private static void PrintTittle(string title, DateTime transactionDate)
        {
            PrintTittle(title, transactionDate, null);
        }
        /// <summary>
        /// Title block: separator, centered title, date with AM/PM marker, masked PAN when one is
        /// given, then two blank lines.
        /// </summary>
        private static void PrintTittle(string title, DateTime transactionDate, string PAN)
        {
            PrintLine('=');
            PrintCentered(title);
            PrintString(transactionDate.ToString("MM/dd/yyyy HH:mm tt"));
            if (!string.IsNullOrEmpty(PAN))
                PrintPAN(PAN);
            PrintLine(' ');
            PrintLine(' ');
        }

        private static void PrintPAN(string PAN)
        {
            // Keeps only the last four digits. For PANs of 8 or more characters the output has the
            // same length, e.g. 16 digits print as 12 asterisks plus the last four. A PAN shorter
            // than 7 characters makes PadLeft throw.
            PrintString(string.Format("PAN: {0}***{1}", "*".PadLeft(PAN.Length - 7, '*'), PAN.Substring(PAN.Length - 4, 4)));
        }

        /// <summary>
        /// GetCurrentHeader is printed as a single string; nothing is printed when it is null or
        /// empty.
        /// </summary>
        private static void PrintHeader(TerminalSettings ts)
        {
            if (!string.IsNullOrEmpty(ts.GetCurrentHeader()))
                PrintString(ts.GetCurrentHeader());
        }

        private static void PrintLine(char car)
        {
            // Builds a full-width rule of 31 copies of the character; a space gives a blank line.
            PrintString(car.ToString().PadLeft(LINE_SIZE, car));
        }

        private void PrintKeyValue(string key, string value)
        {
            // The 2 counts ": ". For example, "Store Name" (10 characters) fits on one line with a
            // value of up to 19 characters; a longer value goes on its own line under "key:".
            if (key.Length + value.Length + 2 <= LINE_SIZE)
                PrintString(string.Format("{0}: {1}", key, value));
            else
            {
                PrintString(string.Format("{0}:", key));
                PrintString(value);
            }
        }

        private static void PrintCentered(string value)
        {
            if (value.Length > LINE_SIZE)
                PrintString(value);
            else
                PrintString(string.Format("{0}{1}", " ".PadLeft((LINE_SIZE - value.Length) / 2), value));
        }
        #endregion

        #region External Printer Methods
        private void InitPrinter()
        {
            // A failed init is only logged; the caller goes on to print regardless of the result.
            int result = VPOS.VPOS312.Lib_PrnInit();
            if (result != VPOS.VPOS312.RET_OK)
                logger.ErrorFormat("Lib_PrnInit error: {0}", result);

           
        }

        private void ClosePrinter(bool waitComplete)
        {
            
        }

        private void StartPrint()
        {
            VPOS.VPOS312.Lib_PrnStart();
          
        }

        /// <summary>
        /// Every printed line passes through here. Each '%' is doubled before the text is sent, so
        /// "5.00%" goes out as "5.00%%". The text is encoded as ASCII, so other characters become
        /// '?'. A non-OK result from Lib_PrnStr is logged and thrown with the library's response
        /// text.
        /// </summary>
        private static void PrintString(string value)
        {
            try
            {

                if (value.Contains('%'))
                {
                    StringBuilder strb = new StringBuilder();
                    value.ToCharArray().ForEach(c =>
                    {
                        if (c == '%')
                            strb.Append(c);
                        strb.Append(c);
                        
                    });
                    value = strb.ToString();
                }
                int res = VPOS.VPOS312.Lib_PrnStr(Encoding.ASCII.GetBytes(value));
                if (res != VPOS.VPOS312.RET_OK)
                {
                    logger.ErrorFormat("VPOS.VPOS312.Lib_PrnStr {0} - value: {1}", res, value);
                    throw new Exception(string.Format("VPOS PrnStr error. {0} ", VPOS.VPOS312.f_sVPOSRpsCode(res)));
                }
            }
            catch (Exception x)
            {
                // Errors thrown above are logged a second time here before being rethrown to the
                // receipt method.
                logger.Error("PrintString error", x);
                throw x;
            }
          
        }
        #endregion
    }
}
