/*
 * Looks up a keyed or scanned code in two places, the APL data of the authority with that BIN and
 * the store's item list. Each miss is reported as its own flag, so a caller can tell which lookup
 * failed. The two repository reads happen only when the code is a number.
 */
using System;

using UI.Model;

namespace UI.Services
{
    /// <summary>
    /// Finds a code in the WIC authority's APL data and among the store's items.
    /// </summary>
    public class SearchItemService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SearchItemService));

        private readonly RepositoryService repository;

        public SearchItemService(RepositoryService repository)
        {
            this.repository = repository;
        }

        public class SearchItemResult
        {
            public bool APLRecordNotFound { get; set; }

            public bool ItemNotFound { get; set; }

            public APLRecord APLRecord { get; set; }

            public Item Item { get; set; }
        }

        public SearchItemResult SearchItem(string bin, string code, DateTime date, bool scanned)
        {
            logger.DebugFormat("SearchItem {0} {1} scanned: {2}", bin, code, scanned);
            SearchItemResult result = new SearchItemResult();
            decimal upcplu;
            // Uses the current culture and NumberStyles.Number. A non-numeric code skips both
            // lookups, so both flags come back true.
            if (decimal.TryParse(code, out upcplu))
            {
                result.APLRecord = this.repository.SearchAPLRecord(bin, upcplu);
                // The same number is used for both lookups, so an item is found only when its
                // ItemNumber equals the UPC/PLU.
                result.Item = this.repository.SearchItem(upcplu);
            }
            result.APLRecordNotFound = result.APLRecord == null;
            result.ItemNotFound = result.Item == null;
            return result;
        }
    }
}
