namespace UI.Model
{
    public class Cashier
    {
        public string CashierNumber { get; set; }

        public string User { get; set; }

        public string Password { get; set; }
    }
}
