/*
 * Checks SynchronizerService against a test server whose files live under ServerData. A
 * synchronization is expected to fill the terminal's Data files, user settings and repository, and
 * to send the transactions already stored. Start resets the terminal and starts the server, and
 * AssertSynchronized requires no error and a finalized run. The tests cover two things: files are
 * kept when a synchronization fails or has nothing new, and an APL file is downloaded only when
 * the name in the server's settings changes. Snapshot compares every Data file and the user
 * settings before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using OpenNETCF.IoC;
using SyncLib.TerminalWebServices;

using UI.Model;
using UI.Services;
using Xunit;

namespace Tests
{
    public class SynchronizerTests
    {
        private const string BIN = "600001";

        /// <summary>
        /// Runs once without and once with compression, so both transfer paths must give the same
        /// data.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SynchronizationFillsTheCurrentDataAndSendsStoredTransactions(bool useCompression)
        {
            RepositoryService repository = Start();
            RootWorkItem.Services.Get<UserSettingsService>().SynchronizationSettings.UseCompression = useCompression;

            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            Assert.Equal("Corner Grocery", repository.CurrentTerminalSettings.StoreName);
            Assert.Equal("00112233445566778899AABBCCDDEEFF", UserSettingsService.Load("UserSettings.xml").SAMSettings.KEncKey);
            Assert.Equal(new[] { "alice", "bob" }, repository.GetCashiers().Select(c => c.User));
            Assert.Equal("600001_20261201.APL", repository.SearchWICAuthority(BIN).LastAPLFile);
            Assert.Equal(3.49m, repository.SearchItem(70000000011m).Price);
            string messages = File.ReadAllText("Data/TerminalMessages.xml");
            Assert.Contains("Please synchronize the terminal", messages);
            Assert.DoesNotContain("Insert card", messages);
            Assert.Equal("WHOLE MILK 1 GAL", repository.SearchAPLRecord(BIN, 70000000011m).ItemDescription);
            // The BEN record is looked up by category and subcategory joined into one code, here
            // 02 and 001.
            Assert.Equal("GAL", repository.SearchBENRecord(new BENRecord { CatSubcatCode = "02001" }, repository.SearchWICAuthority(BIN)).BenefitUnit);
            Assert.Equal("6000010000000099", File.ReadAllText("Data/600001.HCL").Trim());
            Assert.Contains("UI.Helpers.WELBEZOTerminalHelper", File.ReadAllText("Data/WSPI.xml"));
            // All four phrases written to TerminalPhrases.xml must have type "T".
            Assert.Equal(new[] { "T", "T", "T", "T" },
                XDocument.Load("Data/TerminalPhrases.xml").Root.Elements("Phrase").Select(p => (string)p.Attribute("type")));

            StoreTransaction(repository);
            // The second synchronization sends the stored transaction: it appears as one XML file
            // under Transactions and leaves the repository.
            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            string sent = Assert.Single(Directory.GetFiles("Transactions"));
            using (Stream stream = File.OpenRead(sent))
            {
                TransactionData data = (TransactionData)new XmlSerializer(typeof(TransactionData)).Deserialize(stream);
                Assert.Equal("sig", data.ICC);
                Assert.Equal(70000000011m, Assert.Single(data.TransactionDetails).UPCPLU);
            }
            Assert.Empty(repository.ReadTransactions());
        }

        [Fact]
        public void WrongPasswordEndsWithTheServersMessageAndKeepsTheCurrentData()
        {
            RepositoryService repository = Start();
            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));
            StoreTransaction(repository);
            // The snapshot is taken after a good synchronization so a failed one can be compared
            // against real data.
            Dictionary<string, string> before = Snapshot();

            SynchronizerService synchronizer = TestTerminal.Synchronize("terminal", "wrong");

            Assert.True(synchronizer.Error);
            Assert.Equal("Invalid user or password", synchronizer.ErrorMessage);
            Assert.Equal(before, Snapshot());
            // With the login refused, the stored transaction must not be sent.
            Assert.False(Directory.Exists("Transactions"));
        }

        [Fact]
        public void APLFileIsDownloadedOnlyWhenItsNameChanges()
        {
            RepositoryService repository = Start();
            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));
            string apl = "ServerData/600001_20261201.APL";
            // The server's APL content changes but keeps its name, so the next synchronization
            // must not download it.
            File.WriteAllText(apl, File.ReadAllText(apl).Replace("WHOLE MILK 1 GAL", "CHANGED MILK"));

            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            Assert.Equal("WHOLE MILK 1 GAL", repository.SearchAPLRecord(BIN, 70000000011m).ItemDescription);
            Assert.NotNull(repository.SearchBENRecord(new BENRecord { CatSubcatCode = "02001" }, repository.SearchWICAuthority(BIN)));

            // Renaming the file and the reference to it in the server's settings makes the new
            // name differ from LastAPLFile, so this time it is downloaded.
            File.Move(apl, "ServerData/600001_20261202.APL");
            string settings = "ServerData/TerminalSettings.xml";
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("600001_20261201.APL", "600001_20261202.APL"));

            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            Assert.Equal("CHANGED MILK", repository.SearchAPLRecord(BIN, 70000000011m).ItemDescription);
            Assert.Equal("600001_20261202.APL", repository.SearchWICAuthority(BIN).LastAPLFile);
        }

        [Fact]
        public void HCLFileIsKeptForAnAuthorityWithoutAPLFile()
        {
            Start();
            string settings = "ServerData/TerminalSettings.xml";
            // Removing the APL name leaves the authority with only its HCL file, which must still
            // be kept after two synchronizations.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("600001_20261201.APL", ""));
            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            Assert.Equal("6000010000000099", File.ReadAllText("Data/600001.HCL").Trim());
        }

        [Fact]
        public void TransactionsStoredBeforeTheFirstSynchronizationAreKept()
        {
            RepositoryService repository = Start();
            StoreTransaction(repository);

            // No transaction is sent on the first synchronization, so the stored one stays in the
            // repository and no Transactions folder appears.
            AssertSynchronized(TestTerminal.Synchronize("terminal", "terminal1"));

            Assert.Equal("sig", Assert.Single(repository.ReadTransactions()).ICC);
            Assert.False(Directory.Exists("Transactions"));
        }

        private static RepositoryService Start()
        {
            TestTerminal.Start();
            TestTerminal.StartServer();
            return RootWorkItem.Services.Get<RepositoryService>();
        }

        private static void AssertSynchronized(SynchronizerService synchronizer)
        {
            // The server's error message becomes the failure text, so a failed run says why.
            Assert.False(synchronizer.Error, synchronizer.ErrorMessage);
            Assert.True(synchronizer.Finalized);
        }

        private static void StoreTransaction(RepositoryService repository)
        {
            Transaction transaction = new Transaction
            {
                BIN = BIN,
                PAN = "6000010000000001",
                CashierNumber = "1001",
                TraceAuditNumber = 7,
                TransactionDate = new DateTime(2026, 12, 2, 10, 30, 0),
                IssuingDate = new DateTime(2026, 12, 1),
                TransactionAmount = 3.49m
            };
            transaction.AddDetail(new TransactionDetail { UPCPLU = 70000000011m, ItemNumber = 70000000011m, CategoryCode = "02", SubcategoryCode = "001", Price = 3.49m, PurchaseQuantity = 1m, PurchasedUnits = 1m });
            // The transaction is saved as temporary and then confirmed with "sig", which later
            // shows up as its ICC once sent.
            repository.ConfirmTransaction("sig", repository.SaveTempTransaction(transaction));
        }

        private static Dictionary<string, string> Snapshot()
        {
            // Paths are the keys and contents the values, so Assert.Equal on two snapshots catches
            // any added, removed or changed file.
            Dictionary<string, string> files = Directory.GetFiles("Data", "*", SearchOption.AllDirectories)
                .ToDictionary(f => f, f => File.ReadAllText(f));
            files["UserSettings.xml"] = File.ReadAllText("UserSettings.xml");
            return files;
        }
    }
}
