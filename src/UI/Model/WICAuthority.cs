namespace UI.Model
{
    public class WICAuthority
    {
        public string BIN { get; set; }

        public string Name { get; set; }

        public string LastAPLFile { get; set; }

        public string LastHCLFile { get; set; }

        public string MerchantID { get; set; }
    }
}
