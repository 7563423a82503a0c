// Example for the Honeywell.Mobility library's print part: a few lines with bold and a form feed,
// to the file printer and to the serial printer of ITC_CONFIG.XML, and the bytes that came out.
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
