using System.IO;

namespace UI.Helpers
{
    /// <summary>
    /// Names the terminal's data files. The current data live in the folder Data of the working
    /// folder; a synchronisation fills DataTemp, which then becomes Data.
    /// </summary>
    public static class FileSystemHelper
    {
        private const string DATA_FOLDER = "Data";
        private const string TEMPORARY_DATA_FOLDER = "DataTemp";

        public static string GetDataFolder(bool temporary)
        {
            return Path.GetFullPath(temporary ? TEMPORARY_DATA_FOLDER : DATA_FOLDER);
        }

        public static string GetAPLFileName(string bin, bool temporary)
        {
            return Path.Combine(GetDataFolder(temporary), bin + ".APL");
        }

        public static string GetBENFileName(string bin, bool temporary)
        {
            return Path.Combine(GetDataFolder(temporary), bin + ".BEN");
        }

        public static string GetHCLFileName(string bin, bool temporary)
        {
            return Path.Combine(GetDataFolder(temporary), bin + ".HCL");
        }

        public static string GetWSPIFileName(bool temporary)
        {
            return Path.Combine(GetDataFolder(temporary), "WSPI.xml");
        }

        public static string GetTerminalPhrasesFileName(bool temporary)
        {
            return Path.Combine(GetDataFolder(temporary), "TerminalPhrases.xml");
        }
    }
}
