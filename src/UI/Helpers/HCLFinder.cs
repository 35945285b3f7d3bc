using System.IO;
using System.Linq;

namespace UI.Helpers
{
    /// <summary>
    /// Named in the card reader's settings, which create it. A card is hot when its PAN is a line
    /// of its WIC authority's hot card list file.
    /// </summary>
    public class HCLFinder : SoliSYSTEMS.WSPI.IHCLManager
    {
        public bool IsHotCard(string bin, string pan)
        {
            string fileName = FileSystemHelper.GetHCLFileName(bin, false);
            return File.Exists(fileName) && File.ReadAllLines(fileName).Any(line => line.Trim() == pan);
        }
    }
}
