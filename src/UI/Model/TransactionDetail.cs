namespace UI.Model
{
    public class TransactionDetail
    {
        public decimal UPCPLU { get; set; }

        public decimal ItemNumber { get; set; }

        public string ItemDescription { get; set; }

        public string CategoryCode { get; set; }

        public string CategoryDescription { get; set; }

        public string SubcategoryCode { get; set; }

        public string SubcategoryDescription { get; set; }

        public decimal Price { get; set; }

        public decimal PurchasedUnits { get; set; }

        public decimal PurchaseQuantity { get; set; }
    }
}
