// Example for the Honeywell.Mobility library: a tone, a user LED, and a few printed lines on the
// file, serial, NPCP and infrared printers of ITC_CONFIG.XML, with the bytes that came out.
using System;
using System.IO;
using System.Text;
using Honeywell.Mobility.Device.Audio;
using Honeywell.Mobility.Device.LED;
using Honeywell.Mobility.Print;

class Program
{
    static void Main()
    {
        var tone = new Tone(1200, 100, Tone.VOLUME.NORMAL);
        tone.Play();
        Console.WriteLine("Tone: " + tone.ResultMessage());
        LEDControl.SetLED((int)LEDControl.LedType.LED_VM3_USER_GREEN, 10, 2);
        int period = 0, blink = 0;
        LEDControl.GetLED((int)LEDControl.LedType.LED_VM3_USER_GREEN, ref period, ref blink);
        Console.WriteLine("Green LED: active period " + period + ", blink rate " + blink + "\n");

        string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR") ?? "/tmp/device-stubs";
        Print("FilePrinter", "/tmp/lineprinter.prn");
        Print("SerialPrinter", Path.Combine(dir, "com1"));          // COM1: of the serial stand-in
        Print("NpcpPrinter", Path.Combine(dir, "npc1"));            // the NPCP driver of the serial stand-in
        Print("IrDAPrinter", Path.Combine(dir, "irda-1a2b3c4d"));   // the printer that $DEVICE_STUB_DIR/irda lists
    }

    static void Print(string printer, string output)
    {
        if (File.Exists(output)) File.Delete(output);
        var lp = new LinePrinter(printer);
        try
        {
            lp.Open();
            lp.WriteLn("Delivery note 0042");
            lp.BoldOn();
            lp.Write("Total: 12 items");
            lp.BoldOff();
            lp.NewLine();
            lp.FormFeed();
        }
        catch (LinePrinterException e)
        {
            Console.WriteLine(printer + ": " + e.Message + "\n");
            return;
        }
        finally
        {
            lp.Close();
        }

        var shown = new StringBuilder();
        foreach (byte b in File.ReadAllBytes(output))
            shown.Append(b >= 32 && b < 127 ? ((char)b).ToString() : "<" + b.ToString("X2") + ">");
        Console.WriteLine(printer + " -> " + output + ":\n" + shown + "\n");
    }
}
