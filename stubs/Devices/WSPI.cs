// Stand-in for the card reader library SoliSYSTEMS.WSPI (a device's SDK that can't be had here).
// The card in the reader is the text file Card.txt in the working folder (no file: no card), one
// Key=Value a line, dates yyyy-MM-dd, decimals with '.':
//   PAN=6000010000000012
//   IssuingEntity=1
//   IssuingDate=2026-11-01
//   FirstDateToSpend=2026-12-01
//   Expiration=2026-12-31
//   BenefitMonth=202612
//   Balance=02|000|2.00                  (category|subcategory|units, one a line)
//   NextMonth=2027-01-01|2027-01-31      (optional: first|last date to spend next month's benefits)
//   NextMonthBalance=02|000|3.00         (optional, as Balance)
// The reader's settings are Data/WSPI.xml and its phrases Data/TerminalPhrases.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace SoliSYSTEMS.WSPI
{
    public enum WSPI_RETURN_CODE
    {
        RETURN_CODE_SUCCESS,
        RF_FAILURE_TRANSACTION_TERMINATED,
        MIFARE_FAILURE_TRANSACTION_TERMINATED,
        ERR_CARD_NOT_SUPPORTED,
        ERR_NOT_SIMULATED_CARD,
        ERR_PACKET_SIZE_GT_MAX,
        ERR_HOT_CARD,
        ERR_INSUFFICIENT_BALANCE
    }

    public enum PROCESSING_MODE
    {
        NORMAL,
        TRAINING
    }

    public enum STATUS_CHANGE_CODE
    {
        NO_CHANGE
    }

    public class NextMonthBenefits
    {
        public DateTime FirstDateToSpendDate { get; set; }

        public DateTime EndDateToSpendDate { get; set; }

        public List<WICItemStructure> Items { get; set; }
    }

    public interface ITerminalHelper
    {
        string SAMPin { get; }
    }

    public interface ISAMKeysProvider
    {
        /// <summary>
        /// The MAC key as a hex string.
        /// </summary>
        string GetMacKey();
    }

    public interface IHCLManager
    {
        bool IsHotCard(string bin, string pan);
    }

    public class WICRegisterService
    {
        private const string CARD_FILE = "Card.txt";
        private const string SETTINGS_FILE = "Data/WSPI.xml";
        private const string PHRASES_FILE = "Data/TerminalPhrases.xml";
        private const string DATE_FORMAT = "yyyy-MM-dd";

        private static readonly WICRegisterService instance = new WICRegisterService();

        public static WICRegisterService Instance
        {
            get { return instance; }
        }

        public ITerminalHelper TerminalHelper
        {
            get { return (ITerminalHelper)this.CreateFromSettings("//Section[@Name='WICReader']/Key[@Name='Helper']/@Value"); }
        }

        public WSPI_RETURN_CODE TryReadPAN()
        {
            string pan;
            return this.TryReadPAN(out pan);
        }

        public WSPI_RETURN_CODE TryReadPAN(out string pan)
        {
            List<string[]> card = ReadCard();
            pan = card == null ? null : Value(card, "PAN");
            return card == null ? WSPI_RETURN_CODE.RF_FAILURE_TRANSACTION_TERMINATED : WSPI_RETURN_CODE.RETURN_CODE_SUCCESS;
        }

        public WSPI_RETURN_CODE ReconnectCard(string samPin)
        {
            return this.TryReadPAN();
        }

        public WSPI_RETURN_CODE ReadBalance(DateTime today, bool checkHotCardList, ref DateTime expiration, ref DateTime firstDateToSpend, ref string issuingEntity, ref DateTime issuingDate, ref string benefitMonth, ref List<WICItemStructure> items, out NextMonthBenefits nextMonthBenefits, out STATUS_CHANGE_CODE statusChangeCode)
        {
            nextMonthBenefits = null;
            statusChangeCode = STATUS_CHANGE_CODE.NO_CHANGE;
            List<string[]> card = ReadCard();
            if (card == null)
            {
                return WSPI_RETURN_CODE.RF_FAILURE_TRANSACTION_TERMINATED;
            }

            string pan = Value(card, "PAN");
            if (checkHotCardList)
            {
                IHCLManager hclManager = (IHCLManager)this.CreateFromSettings("//Section[@Name='HotCardList']/Key[@Name='HCLManagerClass']/@Value");
                if (hclManager.IsHotCard(pan.Substring(0, 6), pan))
                {
                    return WSPI_RETURN_CODE.ERR_HOT_CARD;
                }
            }

            expiration = ParseDate(Value(card, "Expiration"));
            firstDateToSpend = ParseDate(Value(card, "FirstDateToSpend"));
            issuingEntity = Value(card, "IssuingEntity");
            issuingDate = ParseDate(Value(card, "IssuingDate"));
            benefitMonth = Value(card, "BenefitMonth");
            items = Items(card, "Balance");
            string nextMonth = Value(card, "NextMonth");
            if (nextMonth != null)
            {
                string[] dates = nextMonth.Split('|');
                nextMonthBenefits = new NextMonthBenefits()
                {
                    FirstDateToSpendDate = ParseDate(dates[0]),
                    EndDateToSpendDate = ParseDate(dates[1]),
                    Items = Items(card, "NextMonthBalance")
                };
            }
            return WSPI_RETURN_CODE.RETURN_CODE_SUCCESS;
        }

        /// <summary>
        /// Takes the utilization off the card's balance. The signature is the HMACSHA1, keyed with
        /// the SAM's MAC key, of "PAN|trxReference|category|subcategory|units|…" in ASCII.
        /// </summary>
        public WSPI_RETURN_CODE DebitBalance(int trxReference, List<WICItemStructure> utilization, out byte[] signature)
        {
            signature = new byte[0];
            List<string[]> card = ReadCard();
            if (card == null)
            {
                return WSPI_RETURN_CODE.RF_FAILURE_TRANSACTION_TERMINATED;
            }

            List<WICItemStructure> balance = Items(card, "Balance");
            StringBuilder signed = new StringBuilder(Value(card, "PAN") + "|" + trxReference);
            foreach (WICItemStructure line in utilization)
            {
                WICItemStructure item = balance.FirstOrDefault(b => b.CategoryCode == line.CategoryCode && b.SubCategoryCode == line.SubCategoryCode);
                if (item == null || item.Units < line.Units)
                {
                    return WSPI_RETURN_CODE.ERR_INSUFFICIENT_BALANCE;
                }
                item.Units -= line.Units;
                signed.AppendFormat(CultureInfo.InvariantCulture, "|{0}|{1}|{2}", line.CategoryCode, line.SubCategoryCode, line.Units);
            }

            int index = 0;
            foreach (string[] pair in card.Where(p => p[0] == "Balance"))
            {
                WICItemStructure item = balance[index++];
                pair[1] = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", item.CategoryCode, item.SubCategoryCode, item.Units);
            }
            File.WriteAllLines(CARD_FILE, card.Select(p => p.Length == 1 ? p[0] : p[0] + "=" + p[1]));

            ISAMKeysProvider keysProvider = (ISAMKeysProvider)this.CreateFromSettings(
                "concat(//Section[@Name='SAMKeysProvider']/Key[@Name='Implementor']/@Value, ', ', //Section[@Name='SAMKeysProvider']/Key[@Name='Assembly']/@Value)");
            string key = keysProvider.GetMacKey();
            byte[] keyBytes = Enumerable.Range(0, key.Length / 2).Select(i => Convert.ToByte(key.Substring(i * 2, 2), 16)).ToArray();
            using (HMACSHA1 hmac = new HMACSHA1(keyBytes))
            {
                signature = hmac.ComputeHash(Encoding.ASCII.GetBytes(signed.ToString()));
            }
            return WSPI_RETURN_CODE.RETURN_CODE_SUCCESS;
        }

        public void ShowMessage(Settings.TerminalPhrases.Phrase phrase, bool waitForKey)
        {
            XmlDocument document = new XmlDocument();
            document.Load(PHRASES_FILE);
            XmlNode node = document.SelectSingleNode(string.Format("/Phrases/Phrase[@number='{0}']/@text", (int)phrase));
            string text = node == null ? phrase.ToString() : node.Value;
            if (waitForKey)
            {
                MessageBox.Show(text, "Card reader");
            }
            else
            {
                Console.WriteLine(text);
            }
        }

        private object CreateFromSettings(string typeNameXPath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(SETTINGS_FILE);
            string typeName = (string)document.CreateNavigator().Evaluate("string(" + typeNameXPath + ")");
            return Activator.CreateInstance(Type.GetType(typeName, true));
        }

        /// <summary>
        /// The card's lines as {key, value}, or {line} for a line without '='; null with no card.
        /// </summary>
        private static List<string[]> ReadCard()
        {
            if (!File.Exists(CARD_FILE))
            {
                return null;
            }
            return File.ReadAllLines(CARD_FILE).Select(l => l.Split(new[] { '=' }, 2)).ToList();
        }

        private static string Value(List<string[]> card, string key)
        {
            return card.Where(p => p[0] == key && p.Length == 2).Select(p => p[1]).FirstOrDefault();
        }

        private static List<WICItemStructure> Items(List<string[]> card, string key)
        {
            return card.Where(p => p[0] == key && p.Length == 2)
                .Select(p => p[1].Split('|'))
                .Select(f => new WICItemStructure(f[0], f[1], decimal.Parse(f[2], CultureInfo.InvariantCulture)))
                .ToList();
        }

        private static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text, DATE_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}

namespace SoliSYSTEMS.WSPI.Settings
{
    public class TerminalPhrases
    {
        public enum Phrase
        {
            DEBIT_FAILED_TERMINATE = 3
        }
    }
}
