/*
 * Reads the terminal's settings from an XML file into one object whose sections are its
 * properties, and writes the whole object back to the same file. Load records the file name and
 * links the SAM and transaction sections to their owner. A section's Save therefore rewrites the
 * entire file. The constructor used by the serialiser does neither, so only a Load result can be
 * saved.
 */
using System.IO;
using System.Xml.Serialization;

namespace UI.Services
{
    /// <summary>
    /// The terminal's own settings, kept in the file UserSettings.xml that ships beside the
    /// program.
    /// </summary>
    [XmlRoot("UserSettings")]
    public class UserSettingsService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UserSettingsService));

        private string fileName;

        public PreferencesSettings PreferencesSettings { get; set; }

        public SynchronizationSettings SynchronizationSettings { get; set; }

        public SAMSettings SAMSettings { get; set; }

        public TransactionsSettings TransactionsSettings { get; set; }

        public static UserSettingsService Load(string fileName)
        {
            UserSettingsService settings;
            using (Stream stream = File.OpenRead(fileName))
            {
                settings = (UserSettingsService)new XmlSerializer(typeof(UserSettingsService)).Deserialize(stream);
            }
            // The file name is a private field, so the serialiser never reads or writes it and it
            // is set here instead.
            settings.fileName = fileName;
            // If the file lacks the SAMSettings or TransactionsSettings element, that property
            // stays null and this line throws.
            settings.SAMSettings.Owner = settings;
            settings.TransactionsSettings.Owner = settings;
            return settings;
        }

        public void Save()
        {
            logger.DebugFormat("Saving {0}", this.fileName);
            // File.Create truncates the old file, so every public property is written out again in
            // full.
            using (Stream stream = File.Create(this.fileName))
            {
                new XmlSerializer(typeof(UserSettingsService)).Serialize(stream, this);
            }
        }
    }

    public class PreferencesSettings
    {
        /// <summary>
        /// The device's serial number: 32 hex digits.
        /// </summary>
        public string TerminalID { get; set; }

        public bool PrintBeginningBalance { get; set; }

        public int MaxItems { get; set; }
    }

    public class SynchronizationSettings
    {
        public string Host { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// In seconds.
        /// </summary>
        public int Timeout { get; set; }

        public bool UseCompression { get; set; }

        /// <summary>
        /// The largest page of an APL or HCL file, in KB.
        /// </summary>
        public int MaxRawSize { get; set; }

        public int PageSize { get; set; }
    }

    /// <summary>
    /// A part of the settings that saves the whole file.
    /// </summary>
    public abstract class SettingsSection
    {
        /// <summary>
        /// Without this the serialiser would follow Owner back to the root, a circular reference.
        /// </summary>
        [XmlIgnore]
        public UserSettingsService Owner { get; set; }

        /// <summary>
        /// Owner is set only by Load, so a section made any other way throws here.
        /// </summary>
        public void Save()
        {
            this.Owner.Save();
        }
    }

    public class SAMSettings : SettingsSection
    {
        public string KEncKey { get; set; }

        public string KMacKey { get; set; }

        public string PIN { get; set; }

        public int Slot { get; set; }
    }

    public class TransactionsSettings : SettingsSection
    {
        public int CurrentTrxNumber { get; set; }
    }
}
