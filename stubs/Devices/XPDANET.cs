// Stand-in for the barcode scanner library XPDANET (a device). Each line typed on the program's
// standard input is one scan, handed to the port enabled at that time (dropped when none is).
using System;
using System.Threading;

namespace XPDANET
{
    public delegate void ScannerEventHandler(object sender, ScannerEventArgs e);

    public class ScannerEventArgs : EventArgs
    {
        public ScannerEventArgs(string barcodeValue)
        {
            this.BarcodeValue = barcodeValue;
        }

        public string BarcodeValue { get; private set; }
    }

    public class ScannerPort : IDisposable
    {
        private static readonly object sync = new object();
        private static Thread reader;
        private static ScannerPort enabledPort;

        private readonly SynchronizationContext context;

        /// <summary>
        /// Scans are raised on the thread that creates the port; the standard input reader thread
        /// is started by the first port.
        /// </summary>
        public ScannerPort()
        {
            this.context = SynchronizationContext.Current ?? new SynchronizationContext();
            lock (sync)
            {
                if (reader == null)
                {
                    reader = new Thread(ReadInput) { IsBackground = true, Name = "Scanner" };
                    reader.Start();
                }
            }
        }

        public event ScannerEventHandler DataReceived;

        public void ScanEnable(bool enable, bool beep)
        {
            lock (sync)
            {
                if (enable)
                {
                    enabledPort = this;
                }
                else if (enabledPort == this)
                {
                    enabledPort = null;
                }
            }
        }

        public void Dispose()
        {
            this.ScanEnable(false, false);
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                ScannerPort port;
                lock (sync)
                {
                    port = enabledPort;
                }
                if (port != null)
                {
                    port.context.Post(port.Raise, line);
                }
            }
        }

        private void Raise(object barcode)
        {
            ScannerEventHandler handler = this.DataReceived;
            if (enabledPort == this && handler != null)
            {
                handler(this, new ScannerEventArgs((string)barcode));
            }
        }
    }

    public class DeviceCtrl
    {
        private static bool scannerPowered;

        public static bool SCANPowerStatus()
        {
            return scannerPowered;
        }

        public static void SCANPowerOn()
        {
            scannerPowered = true;
        }

        public static void SCANPowerOff()
        {
            scannerPowered = false;
        }
    }
}
