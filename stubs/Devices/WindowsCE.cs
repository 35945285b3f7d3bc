// Stand-in for the device clock of the terminal's WindowsCE library: this machine's clock.
namespace WindowsCE
{
    public static class DateTime
    {
        public static System.DateTime Now
        {
            get { return System.DateTime.Now; }
        }
    }
}
