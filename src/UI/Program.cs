/*
 * Starts the terminal. It sets up log4net's basic configuration and calls ZHttpProtocol.Register.
 * It then fills RootWorkItem's shared service registry, which later code reads services from, and
 * runs MainForm until it closes.
 */
using System;
using System.IO;
using System.Windows.Forms;

using OpenNETCF.IoC;

using UI.Features.Main;
using UI.Services;
using UI.Services.ReceiptConfirmation;
using UI.Services.ScanItem;
using UI.Services.VoidItem;

namespace UI
{
    public static class Program
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Program));

        [STAThread]
        public static void Main()
        {
            // Configured first, so the start line and anything logged while the services are built
            // is written.
            log4net.Config.BasicConfigurator.Configure();
            logger.Info("Terminal start");
            ObveTec.Net.ZHttpProtocol.Register();

            // Built from the application's base directory, so the settings are found whatever the
            // working directory is.
            RegisterServices(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserSettings.xml"));

            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Creates the terminal's services and registers them in RootWorkItem.
        /// </summary>
        public static void RegisterServices(string userSettingsFileName)
        {
            RootWorkItem.Services.Add(UserSettingsService.Load(userSettingsFileName));
            // The repository is registered before the services that take it in their constructors.
            RepositoryService repository = RootWorkItem.Services.Add(new RepositoryService());
            RootWorkItem.Services.Add(new SecurityService(repository));
            // AddNew lets the registry construct the service from the services already added, so
            // whatever it depends on must be registered above this line.
            RootWorkItem.Services.AddNew<SynchronizerService>();
            RootWorkItem.Services.Add(new SearchItemService(repository));
            RootWorkItem.Services.Add(new ScanItemService());
            RootWorkItem.Services.Add(new VoidItemService());
            RootWorkItem.Services.Add(new ReceiptConfirmationService());
        }
    }
}
