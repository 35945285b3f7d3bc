namespace UI.Features.Redemption
{
    /// <summary>
    /// A line of the sale window; Index is its position in the food basket.
    /// </summary>
    public class TransactionLineViewModel
    {
        public int Index { get; set; }

        public string Description { get; set; }

        public int Quantity { get; set; }

        public decimal Price { get; set; }

        public int VoidedQuantity { get; set; }
    }
}
