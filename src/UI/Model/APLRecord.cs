namespace UI.Model
{
    /// <summary>
    /// An item of a WIC authority's approved product list, with the descriptions of its
    /// benefit category and subcategory.
    /// </summary>
    public class APLRecord
    {
        public decimal UPCPLU { get; set; }

        public string ItemDescription { get; set; }

        public string CategoryCode { get; set; }

        public string CategoryDescription { get; set; }

        public string SubcategoryCode { get; set; }

        public string SubcategoryDescription { get; set; }

        public string BroadbandSubcatDescription { get; set; }

        public decimal BenefitQuantity { get; set; }

        public bool HasBroadbandItem { get; set; }

        public bool IsCVV { get; set; }
    }
}
