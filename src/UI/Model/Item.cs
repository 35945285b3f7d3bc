namespace UI.Model
{
    public class Item
    {
        public decimal ItemNumber { get; set; }

        public string Description { get; set; }

        public string SecondDescription { get; set; }

        public decimal Price { get; set; }

        public bool RequirePriceEntry { get; set; }

        public bool ScaleMerchandise { get; set; }
    }
}
