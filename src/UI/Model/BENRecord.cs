namespace UI.Model
{
    /// <summary>
    /// A benefit subcategory of a WIC authority: its code (category and subcategory), unit and
    /// description.
    /// </summary>
    public class BENRecord
    {
        public string CatSubcatCode { get; set; }

        public string BenefitUnit { get; set; }

        public string SubcategoryDescription { get; set; }
    }
}
