// Example for the 002 library: tones, a PolyTone, relays and optical inputs.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Intermec.Device.Audio;
using Intermec.Device.IO;

class Program
{
    static void Main()
    {
        Console.WriteLine("Tone supported: " + Tone.IsAudioToneSupported);
        var tone = new Tone(1000, 100, Tone.VOLUME.LOUD);
        tone.Play();
        Console.WriteLine("Tone: " + tone.ResultMessage());
        var poly = new PolyTone(800, 70, 4, 1400, 70, 8);
        poly.Play();
        Console.WriteLine("PolyTone of " + poly.Count + ": " + poly.LastResultMessage);

        // The stand-in's inputs: none on at the start; the loop below switches two on, as a wire on
        // the device would.
        string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR") ?? "/tmp/device-stubs";
        // CreateDirectory does nothing when the folder already exists. Without it, WriteAllText
        // below would throw DirectoryNotFoundException on a machine where the folder has not been
        // made yet.
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "opto"), "0\n");
        using (var relay = new RelayOptical(50))
        {
            relay.Relay1 = true;
            relay.Relay4 = true;
            Console.WriteLine("Relay1 " + relay.Relay1 + ", Relay2 " + relay.Relay2 + ", Relay4 " + relay.Relay4);
            Console.WriteLine("Opto0 " + relay.Opto0 + ", Opto3 " + relay.Opto3);
            bool changed = false;
            // The handler is attached before the inputs file is rewritten further down. A change
            // event raised right after that write therefore already finds a handler.
            relay.OptoChange += (s, e) =>
            {
                Console.Write("OptoChange: inputs on");
                // Prints the index of each of the first 16 entries of State that is true.
                for (int n = 0; n < 16; n++) if (e.State[n]) Console.Write(" " + n);
                Console.WriteLine();
                changed = true;
            };
            File.WriteAllText(Path.Combine(dir, "opto"), "9\n");
            // Waits at most 200 rounds of 10 ms, about two seconds, running pending messages each
            // round, and stops as soon as the handler has set changed.
            for (int i = 0; i < 200 && !changed; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }
    }
}
