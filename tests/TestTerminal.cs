using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using OpenNETCF.IoC;

using UI.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A terminal as the program starts it, in a fresh working folder, and the sync server's
    /// stand-in on a loopback port.
    /// </summary>
    public static class TestTerminal
    {
        /// <summary>
        /// Makes a fresh working folder the current one, with a copy of the shipped settings, and
        /// registers the program's services.
        /// </summary>
        public static string Start()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wic-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            string settings = Path.Combine(folder, "UserSettings.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserSettings.xml"), settings);
            ObveTec.Net.ZHttpProtocol.Register();
            UI.Program.RegisterServices(settings);
            return folder;
        }

        /// <summary>
        /// Starts the server's stand-in on a copy of its data (ServerData in the working folder)
        /// and points the terminal's settings at it.
        /// </summary>
        public static string StartServer()
        {
            string data = Path.GetFullPath("ServerData");
            Directory.CreateDirectory(data);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
            {
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => TerminalSyncServices.Program.Main(new string[] { port.ToString(), data })) { IsBackground = true }.Start();
            SynchronizationSettings settings = RootWorkItem.Services.Get<UserSettingsService>().SynchronizationSettings;
            settings.Host = "localhost";
            settings.Port = port;
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("localhost", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return data;
        }

        /// <summary>
        /// Runs a synchronisation on this thread, as the synchronise screen's worker does.
        /// </summary>
        public static SynchronizerService Synchronize(string user, string password)
        {
            SynchronizerService synchronizer = RootWorkItem.Services.Get<SynchronizerService>();
            synchronizer.Synchronize(new OpenNETCF.ComponentModel.BackgroundWorker(), user, password);
            return synchronizer;
        }

        /// <summary>
        /// Starts the server, synchronises the started terminal and logs alice in.
        /// </summary>
        public static UI.Model.Cashier SynchronizeAndLogIn()
        {
            StartServer();
            SynchronizerService synchronizer = Synchronize("terminal", "terminal1");
            Assert.False(synchronizer.Error, synchronizer.ErrorMessage);
            SecurityService security = RootWorkItem.Services.Get<SecurityService>();
            Assert.True(security.Login("alice", "alice1"));
            return security.Cashier;
        }
    }
}
