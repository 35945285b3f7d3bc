/*
 * Persists the terminal's data as XML-serialised files in a folder that FileSystemHelper gives,
 * either the live folder or, with the temporary flag, the temporary one. A synchronisation can
 * fill the temporary repository; PreserveTransactions copies stored sales into it, and
 * ApplyTemporaryData, on the live instance, replaces the live folder with it. A sale is first
 * written as a .tmp file, then either confirmed into a .xml file or deleted, and only .xml files
 * are read, deleted or preserved as transactions. Every lookup re-reads its file, and only the
 * terminal settings are cached, with the cache cleared whenever the folder is erased or replaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using UI.Helpers;
using UI.Model;

namespace UI.Services
{
    /// <summary>
    /// The terminal's store: a folder of XML files (FileSystemHelper names it). Its temporary
    /// twin is filled by a synchronisation and then made current by ApplyTemporaryData.
    /// </summary>
    public class RepositoryService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RepositoryService));

        private const string TERMINAL_SETTINGS_FILE = "TerminalSettings.xml";
        private const string CASHIERS_FILE = "Cashiers.xml";
        private const string WIC_AUTHORITIES_FILE = "WICAuthorities.xml";
        private const string ITEMS_FILE = "Items.xml";
        private const string TERMINAL_MESSAGES_FILE = "TerminalMessages.xml";
        private const string TRANSACTIONS_FOLDER = "Transactions";
        private const string BROADBAND_ITEM_SUBCATEGORY = "000";
        private const string CVV_CATEGORY = "19";

        /// <summary>
        /// Fixed at construction; picks the folder and the APL and BEN file names.
        /// </summary>
        private readonly bool temporary;
        /// <summary>
        /// Cache behind CurrentTerminalSettings. Null means not loaded yet or no file, so a missing
        /// file is checked again on every read.
        /// </summary>
        private TerminalSettings currentTerminalSettings;

        public RepositoryService()
            : this(false)
        {
        }

        private RepositoryService(bool temporary)
        {
            this.temporary = temporary;
        }

        public RepositoryService TemporaryRepository
        {
            // A new instance on every call, so temporary instances never share this one's settings
            // cache.
            get { return new RepositoryService(true); }
        }

        /// <summary>
        /// The synchronised settings, or null before the first synchronisation.
        /// </summary>
        public TerminalSettings CurrentTerminalSettings
        {
            get
            {
                if (this.currentTerminalSettings == null)
                {
                    this.currentTerminalSettings = this.Load<TerminalSettings>(this.GetPath(TERMINAL_SETTINGS_FILE));
                }
                return this.currentTerminalSettings;
            }
        }

        #region Synchronisation

        /// <summary>
        /// Deletes the folder with everything in it and recreates it empty. The cache is cleared so
        /// settings from the removed files are not served.
        /// </summary>
        public void Erase()
        {
            if (Directory.Exists(this.Folder))
            {
                Directory.Delete(this.Folder, true);
            }
            Directory.CreateDirectory(this.Folder);
            this.currentTerminalSettings = null;
        }

        /// <summary>
        /// Deletes the live folder first and then moves the temporary folder into its place. If the
        /// temporary folder does not exist, Directory.Move throws after the live data is already
        /// gone. Stored transactions survive only if PreserveTransactions copied them beforehand.
        /// </summary>
        public void ApplyTemporaryData()
        {
            logger.Info("Applying the synchronised data");
            if (Directory.Exists(this.Folder))
            {
                Directory.Delete(this.Folder, true);
            }
            Directory.Move(FileSystemHelper.GetDataFolder(true), this.Folder);
            this.currentTerminalSettings = null;
        }

        /// <summary>
        /// Overwrites the file and caches the given object itself, so later reads return that
        /// instance without reloading.
        /// </summary>
        public void SetTerminalSettings(TerminalSettings terminalSettings)
        {
            this.Save(this.GetPath(TERMINAL_SETTINGS_FILE), terminalSettings);
            this.currentTerminalSettings = terminalSettings;
        }

        /// <summary>
        /// Behaves exactly like SetTerminalSettings.
        /// </summary>
        public void UpdateTerminalSettings(TerminalSettings terminalSettings)
        {
            this.SetTerminalSettings(terminalSettings);
        }

        /// <summary>
        /// Each append reads the whole list, adds to it and rewrites the file. Nothing checks for
        /// duplicates, so appending the same cashier twice stores it twice.
        /// </summary>
        public void AppendCashier(Cashier cashier)
        {
            this.Append(CASHIERS_FILE, new List<Cashier>() { cashier });
        }

        public void AppendWICAuthority(WICAuthority wicAuthority)
        {
            this.Append(WIC_AUTHORITIES_FILE, new List<WICAuthority>() { wicAuthority });
        }

        public void BulkAppendItem(List<Item> items)
        {
            this.Append(ITEMS_FILE, items);
        }

        public void BulkAppendTerminalMessages(List<TerminalMessage> messages)
        {
            this.Append(TERMINAL_MESSAGES_FILE, messages);
        }

        public List<Cashier> GetCashiers()
        {
            return this.LoadList<Cashier>(CASHIERS_FILE);
        }

        public List<WICAuthority> GetWICAuthorities()
        {
            return this.LoadList<WICAuthority>(WIC_AUTHORITIES_FILE);
        }

        public WICAuthority SearchWICAuthority(string bin)
        {
            // The first authority with that BIN, or null when none matches or the file is absent.
            return this.GetWICAuthorities().FirstOrDefault(w => w.BIN == bin);
        }

        /// <summary>
        /// Turns the downloaded APL file, whose lines are benefit records
        /// (B|category|subcategory|category description|subcategory description|unit) and item
        /// records (I|UPC/PLU|description|category|subcategory|benefit quantity), into the
        /// authority's APL records and its BEN file.
        /// </summary>
        public void IndexAPLFile(string bin)
        {
            // The raw APL file is read and then overwritten with its XML form. It has to be
            // downloaded again before it can be indexed again.
            string aplFileName = FileSystemHelper.GetAPLFileName(bin, this.temporary);
            // Empty lines are dropped and fields are split on '|' without trimming.
            List<string[]> records = File.ReadAllLines(aplFileName)
                .Where(l => l.Length > 0)
                .Select(l => l.Split('|'))
                .ToList();
            List<string[]> benefits = records.Where(r => r[0] == "B").ToList();
            List<APLRecord> aplRecords = new List<APLRecord>();
            foreach (string[] record in records.Where(r => r[0] == "I"))
            {
                // First throws when an item's category and subcategory have no B record. That
                // aborts indexing before anything is saved.
                string[] benefit = benefits.First(b => b[1] == record[3] && b[2] == record[4]);
                // The B record of the same category with subcategory "000". For example, an item
                // of 02/001, with B records for 02/001 and 02/000, gets HasBroadbandItem true and
                // the 02/000 record's subcategory description.
                string[] broadband = benefits.FirstOrDefault(b => b[1] == record[3] && b[2] == BROADBAND_ITEM_SUBCATEGORY);
                // UPC/PLU is parsed as a decimal, so leading zeros vanish: "00123" is stored as
                // 123, the same number SearchItemService looks up for code "00123".
                aplRecords.Add(new APLRecord()
                {
                    UPCPLU = decimal.Parse(record[1], CultureInfo.InvariantCulture),
                    ItemDescription = record[2],
                    CategoryCode = record[3],
                    CategoryDescription = benefit[3],
                    SubcategoryCode = record[4],
                    SubcategoryDescription = benefit[4],
                    BenefitQuantity = decimal.Parse(record[5], CultureInfo.InvariantCulture),
                    HasBroadbandItem = broadband != null,
                    BroadbandSubcatDescription = broadband == null ? null : broadband[4],
                    IsCVV = CVV_CATEGORY.Equals(record[3])
                });
            }
            this.Save(aplFileName, aplRecords);
            // The code is category and subcategory concatenated, for example "02" and "001" give
            // "02001", which SearchBENRecord compares.
            this.Save(FileSystemHelper.GetBENFileName(bin, this.temporary), benefits.Select(b => new BENRecord()
            {
                CatSubcatCode = b[1] + b[2],
                SubcategoryDescription = b[4],
                BenefitUnit = b[5]
            }).ToList());
            logger.InfoFormat("APL {0} indexed: {1} items, {2} benefits", bin, aplRecords.Count, benefits.Count);
        }

        /// <summary>
        /// The benefit record of the code (category and subcategory) in the authority's BEN
        /// file, or null.
        /// </summary>
        public BENRecord SearchBENRecord(BENRecord benRecord, WICAuthority wicAuthority)
        {
            // Only the argument's CatSubcatCode is used. If the BEN file does not exist, Load
            // gives null and the LINQ call throws ArgumentNullException rather than answering
            // null.
            return this.Load<List<BENRecord>>(FileSystemHelper.GetBENFileName(wicAuthority.BIN, this.temporary))
                .FirstOrDefault(b => b.CatSubcatCode == benRecord.CatSubcatCode);
        }

        /// <summary>
        /// The APL record of the code in the authority's APL data, or null.
        /// </summary>
        public APLRecord SearchAPLRecord(string bin, decimal upcplu)
        {
            // As with the BEN file, an absent APL file makes this throw ArgumentNullException.
            return this.Load<List<APLRecord>>(FileSystemHelper.GetAPLFileName(bin, this.temporary))
                .FirstOrDefault(r => r.UPCPLU == upcplu);
        }

        /// <summary>
        /// The store item of that number, or null.
        /// </summary>
        public Item SearchItem(decimal itemNumber)
        {
            // A missing items file gives an empty list and so a null answer.
            return this.LoadList<Item>(ITEMS_FILE).FirstOrDefault(i => i.ItemNumber == itemNumber);
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Writes the pending sale and answers its file.
        /// </summary>
        public string SaveTempTransaction(Transaction transaction)
        {
            Directory.CreateDirectory(this.GetPath(TRANSACTIONS_FOLDER));
            // Named by date to the second and the trace audit number padded to six digits, for
            // example trace 42 ends in "_000042.tmp". Names then sort in time order, and two sales
            // with the same second and number share one file.
            string fileName = this.GetPath(Path.Combine(TRANSACTIONS_FOLDER,
                string.Format("{0:yyyyMMddHHmmss}_{1:000000}.tmp", transaction.TransactionDate, transaction.TraceAuditNumber)));
            this.Save(fileName, transaction);
            return fileName;
        }

        /// <summary>
        /// Puts the digital signature into the pending sale, as its ICC, and makes it a stored
        /// transaction.
        /// </summary>
        public void ConfirmTransaction(string digitalSignature, string fileName)
        {
            // Load gives null for a missing file, so the next line then throws
            // NullReferenceException.
            Transaction transaction = this.Load<Transaction>(fileName);
            transaction.ICC = digitalSignature;
            // The .xml is written before the .tmp is deleted, so a failure in between leaves both
            // files rather than neither.
            this.Save(Path.ChangeExtension(fileName, ".xml"), transaction);
            File.Delete(fileName);
            logger.InfoFormat("Transaction {0} stored", transaction.TraceAuditNumber);
        }

        public void RollbackTransaction(string fileName)
        {
            // File.Delete does not throw when the file is already gone.
            File.Delete(fileName);
            logger.InfoFormat("Transaction {0} rolled back", fileName);
        }

        public IEnumerable<Transaction> ReadTransactions()
        {
            // Loaded eagerly, in file-name order, which is time order; pending .tmp sales are not
            // included.
            return this.TransactionFiles.Select(f => this.Load<Transaction>(f)).ToList();
        }

        public void DeleteTransactions()
        {
            // Only confirmed .xml files; pending .tmp sales stay.
            foreach (string file in this.TransactionFiles)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Copies the stored transactions into the temporary repository, so that they are still
        /// there after ApplyTemporaryData.
        /// </summary>
        public void PreserveTransactions()
        {
            string target = Path.Combine(FileSystemHelper.GetDataFolder(true), TRANSACTIONS_FOLDER);
            Directory.CreateDirectory(target);
            foreach (string file in this.TransactionFiles)
            {
                // File.Copy without overwrite throws IOException if the file is already in the
                // target, so this runs once per filled temporary folder. The live files stay until
                // ApplyTemporaryData removes the live folder.
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
        }

        private IEnumerable<string> TransactionFiles
        {
            get
            {
                string folder = this.GetPath(TRANSACTIONS_FOLDER);
                if (!Directory.Exists(folder))
                {
                    // No transactions folder yet means no transactions.
                    return new string[0];
                }
                return Directory.GetFiles(folder, "*.xml").OrderBy(f => f);
            }
        }

        #endregion

        #region Files

        private string Folder
        {
            get { return FileSystemHelper.GetDataFolder(this.temporary); }
        }

        private string GetPath(string name)
        {
            return Path.Combine(this.Folder, name);
        }

        private void Append<T>(string name, List<T> records)
        {
            List<T> list = this.LoadList<T>(name);
            list.AddRange(records);
            this.Save(this.GetPath(name), list);
        }

        private List<T> LoadList<T>(string name)
        {
            return this.Load<List<T>>(this.GetPath(name)) ?? new List<T>();
        }

        /// <summary>
        /// The class constraint lets a missing file answer null, which LoadList turns into an empty
        /// list.
        /// </summary>
        private T Load<T>(string fileName) where T : class
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (Stream stream = File.OpenRead(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private void Save<T>(string fileName, T value)
        {
            // File.Create truncates an existing file and needs the folder to exist already.
            using (Stream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }

        #endregion
    }
}
