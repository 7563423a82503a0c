// Example for the barcode reader library: reads, a read error, the scanner enable, a
// configuration value and the ports.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Honeywell.Mobility.DataCollection;

class Program
{
    static void Main()
    {
        using (var reader = new BarcodeReader())
        {
            int events = 0;
            reader.BarcodeRead += (s, e) => { events++; Console.WriteLine("Read " + e.StrBarcodeData + " (" + e.SymbologyName + ") on " + e.PortName); };
            reader.BarcodeReadError += (s, e) => { events++; Console.WriteLine("Error: " + e.ErrorMessage); };

            reader.ScannerEnable = true;                     // a disabled scanner reads nothing
            Console.WriteLine("Scanner enabled: " + reader.ScannerEnable);

            // Two scans and a failed one, fed to the scanner stand-in as the device would see them.
            string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR") ?? "/tmp/device-stubs";
            File.AppendAllText(Path.Combine(dir, "scanner.in"), "READ 1 2 PALLET-0042\nREAD 1 3 4006381333931\nERROR 5\n");
            for (int i = 0; i < 300 && events < 3; i++) { Application.DoEvents(); Thread.Sleep(10); }

            int value = 0;
            BarcodeReader.WriteConfigInfo(reader.CurrentBCHandle, 0x40, 0x10, 3);
            BarcodeReader.ReadConfigInfo(reader.CurrentBCHandle, 0x40, 0x10, ref value);
            Console.WriteLine("Config 0x40/0x10 = " + value);

            var ports = new BarcodeReader.PortInfo[reader.NumgerOfPort];
            reader.GetPortInfo(ports);
            foreach (var p in ports)
                Console.WriteLine("Port " + p.PortId + ": " + p.PortName + ", " + p.PortDeviceType + ", " + p.PortStateName);
        }
    }
}
