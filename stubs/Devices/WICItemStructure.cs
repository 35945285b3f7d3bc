// Stand-in for the card reader library SoliSYSTEMS.WSPI (a device's SDK that can't be had here):
// one benefit balance line of a WIC card.
namespace SoliSYSTEMS.WSPI
{
    public class WICItemStructure
    {
        public WICItemStructure(string categoryCode, string subCategoryCode, decimal units)
        {
            this.CategoryCode = categoryCode;
            this.SubCategoryCode = subCategoryCode;
            this.Units = units;
        }

        public string CategoryCode { get; set; }

        public string SubCategoryCode { get; set; }

        public decimal Units { get; set; }
    }
}
