using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>The device stand-ins' state folder (stubs/native/stub.h), one per test run.</summary>
    internal static class Stubs
    {
        internal static readonly string Dir = Path.Combine(Path.GetTempPath(), "device-stubs-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        static Stubs()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("DEVICE_STUB_DIR", Dir);
            // The files the device libraries look for under \windows.
            Directory.CreateDirectory("/windows");
            foreach (var f in new[] { "ITCRelayOptical.dll", "windrvr6.dll", "KBDTools.cpl" })
                if (!File.Exists("/windows/" + f)) File.WriteAllText("/windows/" + f, "");
        }

        internal static void Reset()
        {
            foreach (var f in Directory.GetFiles(Dir)) File.Delete(f);
        }

        internal static string[] Lines(string name)
        {
            var p = Path.Combine(Dir, name);
            return File.Exists(p) ? File.ReadAllLines(p) : new string[0];
        }

        internal static void Set(string name, object value) { File.WriteAllText(Path.Combine(Dir, name), value + "\n"); }

        /// <summary>Pumps this thread's messages until the condition holds or the time is up.</summary>
        internal static bool PumpUntil(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
            return done();
        }
    }
}

namespace Tests
{
    internal static partial class Feed
    {
        /// <summary>Appends lines to the scanner stand-in's feed, as a scan on the device would.</summary>
        internal static void Scanner(params string[] lines) =>
            System.IO.File.AppendAllText(System.IO.Path.Combine(Stubs.Dir, "scanner.in"), string.Join("\n", lines) + "\n");
    }
}
