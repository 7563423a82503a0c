/*
 * Drives the push-to-talk form against a socat pseudo-terminal pair and the test state folder,
 * checking the form's labels, the watch file and the key presses recorded in keys.log. Each test
 * resets the state, builds a fresh form and then pumps the message loop with Stubs.PumpUntil while
 * the form's port monitor thread reacts to the dock. Private members such as the monitor flag, the
 * monitor thread and the platform check are reached by reflection. Dispose stops the monitor,
 * waits, disposes the form and ends socat, so the next test can recreate the port link.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SerialPushToTalk;
using Xunit;

namespace Tests
{
    public class PushToTalkTests : IDisposable
    {
        /// <summary>
        /// Tests expect this file to exist while Test Mode runs or while DSR holds TALK, and to be
        /// gone after the release.
        /// </summary>
        const string WatchFile = "/tmp/ptt-test/talk.txt";
        /// <summary>
        /// The test's end of the pty pair: bytes written here reach the form's port, and bytes the
        /// form sends can be read back from here.
        /// </summary>
        readonly string dock = Path.Combine(Stubs.Dir, "dock");
        /// <summary>
        /// Modem-line state for the test port, named in the state folder; writing "DSR" raises that
        /// line and an empty file clears it.
        /// </summary>
        readonly string lines = Path.Combine(Stubs.Dir, "ttyUSBPTTtest.lines");
        /// <summary>
        /// Set by Plug; Dispose kills it if it is still running.
        /// </summary>
        Process socat;
        /// <summary>
        /// Stays null when a test builds no form, and is set back to null after Quit, so Dispose
        /// skips the shutdown.
        /// </summary>
        FormPushToTalk form;

        /// <summary>The stand-in dock: a pty pair, the program's end at the PTT port of App.config.</summary>
        void Dock(bool docked)
        {
            // Clears every state file, keys.log included, so later key assertions see only this
            // test's presses.
            Stubs.Reset();
            // Written before the form is built, so the constructor sees this dock state; tests
            // change it later to undock or redock.
            Stubs.Set("docked", docked ? 1 : 0);
            // Removes a watch file an earlier test left behind, so File.Exists checks reflect only
            // this test.
            if (File.Exists(WatchFile)) File.Delete(WatchFile);
            Plug();
        }

        void Plug()
        {
            File.Delete("/dev/ttyUSBPTTtest");                          // a link an earlier dock left
            // Links two raw, non-echoing ptys, with the program's end at /dev/ttyUSBPTTtest and
            // the test's end at dock.
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=/dev/ttyUSBPTTtest pty,raw,echo=0,link=" + dock) { UseShellExecute = false });
            // socat creates the links after it starts, so this waits up to 5 s for both; without
            // the wait the form could find no port.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(dock) && File.Exists("/dev/ttyUSBPTTtest"), 5000));
        }

        public void Dispose()
        {
            if (form != null)
            {
                // Ends the form's port monitor, as Quit does.
                typeof(FormPushToTalk).GetField("KeepPortMonitorGoing", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, false);
                // The condition never holds, so this simply pumps messages for 2.2 s, giving the
                // monitor thread time to see the flag before the form is disposed.
                Stubs.PumpUntil(() => false, 2200);
                form.Dispose();
            }
            if (socat != null && !socat.HasExited) socat.Kill();
        }

        /// <summary>
        /// Searches child controls recursively; indexing [0] throws if no control has that name.
        /// </summary>
        string Text(string control) => form.Controls.Find(control, true)[0].Text;

        /// <summary>
        /// Matches exact text among the items of the first top-level menu; First throws when
        /// nothing matches.
        /// </summary>
        MenuItem Menu(string text) => form.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().First(m => m.Text == text);

        /// <summary>
        /// Each call opens the dock end, writes the ASCII bytes the dock would send, and closes it
        /// again.
        /// </summary>
        void SendFromDock(string data)
        {
            using (var s = new FileStream(dock, FileMode.Open, FileAccess.Write))
            {
                var bytes = Encoding.ASCII.GetBytes(data);
                s.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Invokes the private static Program.IsSupportedPlatform and unboxes its bool result.
        /// </summary>
        static bool Supported()
        {
            return (bool)typeof(FormPushToTalk).Assembly.GetType("SerialPushToTalk.Program")
                .GetMethod("IsSupportedPlatform", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// Trace: the name "CK3X" is rejected, a name ending in CN51 is accepted and sets
        /// ThisDevice, deleting the key rejects again, and the emulator name in oem_info is then
        /// enough.
        /// </summary>
        [Fact]
        public void StartsOnlyOnTheEmulatorOrAKnownModel()
        {
            Stubs.Reset();
            Registry.LocalMachine.CreateSubKey("Ident").SetValue("Name", "CK3X");
            Assert.False(Supported());
            Registry.LocalMachine.CreateSubKey("Ident").SetValue("Name", "Intermec CN51");
            Assert.True(Supported());
            Assert.Equal("CN51", typeof(FormPushToTalk).Assembly.GetType("SerialPushToTalk.Program").GetField("ThisDevice").GetValue(null).ToString());
            Registry.LocalMachine.DeleteSubKey("Ident");
            Assert.False(Supported());
            Stubs.Set("oem_info", "Microsoft DeviceEmulator");
            Assert.True(Supported());
        }

        [Fact]
        public void ReadsItsSettingsAndMirrorsTheLogByLevel()
        {
            Dock(false);
            // Logging is configured before the form is built, so its startup entries reach the
            // list box.
            log4net.Config.XmlConfigurator.Configure(new FileInfo("LogFiles/Log4NetConfig.xml"));
            form = new FormPushToTalk();
            Assert.Equal("Push To Talk (test)", form.Text);
            Assert.Equal("Unit removed from dock", Text("labelDockStatus"));
            var list = (ListBox)form.Controls.Find("listBox1", true)[0];
            Assert.True(Stubs.PumpUntil(() => list.Items.Cast<string>().Any(i => i.EndsWith("PPT port to monitor is /dev/ttyUSBPTTtest"))));
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Warn;
            // Clearing the list first means Assert.Empty checks only the next click.
            list.Items.Clear();
            Menu("Minimise and Test Keys").PerformClick();          // its list entries are DEBUG
            Assert.Empty(list.Items);
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Debug;
            Menu("Minimise and Test Keys").PerformClick();
            Assert.Contains(list.Items.Cast<string>(), i => i.EndsWith(" Test Complete"));
            // Both clicks pressed the key, including the one made at Warn, so the log level
            // filters only the list and not the test itself.
            Assert.Equal(new[] { "down 0x72", "up 0x72", "down 0x72", "up 0x72" }, Stubs.Lines("keys.log"));
        }

        [Fact]
        public void OpensThePortWhileDockedAndClosesItWhenUndocked()
        {
            Dock(true);
            form = new FormPushToTalk();
            // Already Ready straight after construction, so the port is opened inside the
            // constructor while the unit is docked.
            Assert.Equal("Ready", Text("labelDockStatus"));
            Stubs.Set("docked", 0);
            Assert.True(Stubs.PumpUntil(() => Text("labelDockStatus") == "Unit removed from dock" && Text("labelPptTalkStatus") == "N/A", 6000));
            Stubs.Set("docked", 1);
            Assert.True(Stubs.PumpUntil(() => Text("labelDockStatus") == "Ready", 6000));
        }

        [Fact]
        public void RetriesAPortThatCannotBeOpened()
        {
            Stubs.Reset();
            Stubs.Set("docked", 1);
            // -sfn replaces any existing link with one whose target does not exist.
            Process.Start("ln", "-sfn /nonexistent /dev/ttyUSBPTTtest").WaitForExit();   // listed, but nothing behind it
            form = new FormPushToTalk();
            Assert.StartsWith("Retrying port - ", Text("labelDockStatus"));
            // Plug deletes the dangling link and creates the pty link in its place.
            Plug();                                                 // the port can be opened now
            // The 8 s limit leaves time for the form's retries to reach the new port.
            Assert.True(Stubs.PumpUntil(() => Text("labelDockStatus") == "Ready", 8000));
        }

        [Fact]
        public void PressesAndReleasesTheTalkKey()
        {
            Dock(true);
            form = new FormPushToTalk();
            SendFromDock("+PTT=P\r\n");
            Assert.True(Stubs.PumpUntil(() => Text("labelPptTalkStatus") == "TALK"));
            // The unrelated "AT" line sits between the two commands and changes nothing; only
            // "+PTT=R" releases.
            SendFromDock("AT\r\n+PTT=R\r\n");
            Assert.True(Stubs.PumpUntil(() => Text("labelPptTalkStatus") == "LISTEN"));
            Assert.Equal(new[] { "down 0x72", "up 0x72" }, Stubs.Lines("keys.log"));

            File.WriteAllText(lines, "DSR");                         // the dock raises DSR
            Assert.True(Stubs.PumpUntil(() => Text("labelPptTalkStatus") == "TALK"));
            // Talk started by DSR also creates the watch file, and the release at 146 removes it.
            Assert.True(File.Exists(WatchFile));
            File.WriteAllText(lines, "");
            Assert.True(Stubs.PumpUntil(() => Text("labelPptTalkStatus") == "LISTEN"));
            Assert.False(File.Exists(WatchFile));
            Assert.Equal(new[] { "down 0x72", "up 0x72", "down 0x72", "up 0x72" }, Stubs.Lines("keys.log"));
        }

        [Fact]
        public void TheMenuTestsAndQuits()
        {
            Dock(true);
            form = new FormPushToTalk();
            // Opened before the click so the bytes that Test Mode sends can be read on the dock
            // side.
            using (var dockSide = new FileStream(dock, FileMode.Open, FileAccess.Read))
            {
                Menu("Test Mode").PerformClick();
                Assert.True(File.Exists(WatchFile));
                var buf = new byte[64];
                // Read blocks until data arrives, and the greeting is expected in a single read.
                int n = dockSide.Read(buf, 0, buf.Length);
                Assert.Equal("Hello there", Encoding.ASCII.GetString(buf, 0, n));
            }
            // Quit asks first; the timer answers Yes.
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            // Setting DialogResult on every other open form closes the modal question with Yes;
            // the timer can still tick because the dialog pumps messages.
            answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f != form) f.DialogResult = DialogResult.Yes;
            };
            answer.Start();
            // PerformClick returns only after the timer has answered the question.
            Menu("Quit").PerformClick();
            answer.Stop();
            var monitor = (Thread)typeof(FormPushToTalk).GetField("threadForPortMonitoring", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // Quit must end the monitor thread within 5 s.
            Assert.True(Stubs.PumpUntil(() => !monitor.IsAlive, 5000));
            // Set to null so Dispose does not stop and dispose the form a second time.
            form = null;
        }
    }
}
