// Example for the Honeywell.Mobility library's print part: a few lines with bold and a form feed,
// to the file, serial, NPCP and infrared printers of ITC_CONFIG.XML, and the bytes that came out.
using System;
using System.IO;
using System.Text;
using Honeywell.Mobility.Print;

class Program
{
    static void Main()
    {
        string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR") ?? "/tmp/device-stubs";
        Print("FilePrinter", "/tmp/lineprinter.prn");
        Print("SerialPrinter", Path.Combine(dir, "com1"));      // COM1: of the serial stand-in
        Print("NpcpPrinter", Path.Combine(dir, "npc1"));        // the NPCP driver of the serial stand-in
        try
        {
            Print("IrDAPrinter", Path.Combine(dir, "irda-1a2b3c4d")); // the printer that $DEVICE_STUB_DIR/irda lists
        }
        catch (LinePrinterException e)
        {
            Console.WriteLine("IrDAPrinter: " + e.Message);
        }
    }

    static void Print(string printer, string output)
    {
        if (File.Exists(output)) File.Delete(output);
        var lp = new LinePrinter(printer);
        lp.Open();
        lp.WriteLn("Delivery note 0042");
        lp.BoldOn();
        lp.Write("Total: 12 items");
        lp.BoldOff();
        lp.NewLine();
        lp.FormFeed();
        lp.Close();

        var shown = new StringBuilder();
        foreach (byte b in File.ReadAllBytes(output))
            shown.Append(b >= 32 && b < 127 ? ((char)b).ToString() : "<" + b.ToString("X2") + ">");
        Console.WriteLine(printer + " -> " + output + ":\n" + shown + "\n");
    }
}
