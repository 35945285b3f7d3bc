using System;
using System.Windows.Forms;

namespace UI
{
    public static class Program
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Program));

        [STAThread]
        public static void Main()
        {
            log4net.Config.BasicConfigurator.Configure();
            logger.Info("Terminal start");
            ObveTec.Net.ZHttpProtocol.Register();
        }
    }
}
