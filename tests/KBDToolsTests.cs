/*
 * Runs the KBDTools program and its dialogs in process, with a timer that answers each modal form
 * by its type name, and checks the key maps it exports and the messages it shows. The constructor
 * resets the Stubs state and the program's stored keyboard ID, then starts the responder, which
 * looks up an answer in the answers dictionary, marks the form through its Tag so it is answered
 * once, and records the strings of each message box in messages. Tests fill answers before opening
 * the dialogs that need them; Main passes switches such as /X:, /I: and /DUMP: to the program's
 * entry point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intermec.Device;
using KBDTools;
using Xunit;

namespace Tests
{
    public class KBDToolsTests : IDisposable
    {
        readonly string file = Path.Combine(Stubs.Dir, "map.xml");
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal loops
        /// that ShowDialog and message boxes run.
        /// </summary>
        readonly System.Windows.Forms.Timer responder = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// Keyed by form type name; forms with no entry are left open and untouched.
        /// </summary>
        readonly Dictionary<string, Action<Form>> answers = new Dictionary<string, Action<Form>>();

        public KBDToolsTests()
        {
            Stubs.Reset();
            // The program keeps the highest keyboard it found; each test looks again.
            typeof(MainDlg).Assembly.GetType("KBDTools.Program").GetField("kbdIdStr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Answers the dialogs and message boxes the program opens, by their type.
            responder.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    Action<Form> answer;
                    // The Tag marks a form as answered, so a form that stays open is not answered
                    // again on the next tick.
                    if (!answers.TryGetValue(f.GetType().Name, out answer) || f.Tag != null) continue;
                    f.Tag = "answered";
                    // The message box's private string fields, joined with a bar, are the text the
                    // tests search for messages.
                    if (f.GetType().Name == "MessageBoxForm")
                        messages.Add(string.Join("|", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f))));
                    // Answered after the tick, so that the timer goes on ticking in the modal loops the
                    // answer opens.
                    f.BeginInvoke((Action)(() => answer(f)));
                }
            };
            responder.Start();
        }

        public void Dispose()
        {
            // Stops the timer so it no longer answers forms once the test has ended.
            responder.Dispose();
        }

        /// <summary>
        /// params lets each test pass every switch as its own argument.
        /// </summary>
        static void Main(params string[] args) => KBDTools.Program.Main(args);

        /// <summary>
        /// Finds the control by name anywhere under the form and takes the first match; an unknown
        /// name throws.
        /// </summary>
        static void SetText(Form f, string control, string text) => f.Controls.Find(control, true)[0].Text = text;

        [Fact]
        public void StartsOnceAndNeedsTheDriver()
        {
            // A separate process holds the single-instance mutex, which shows up as a file in
            // Stubs.Dir once it is taken.
            var first = Process.Start(new ProcessStartInfo("mono", "KBDTools.exe") { UseShellExecute = false });
            try
            {
                Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(Stubs.Dir, "mutex-KBDTools_{27A727DB-F843-4088-A457-5F91B02A0182}")), 10000));
                Thread.Sleep(2000);
                Main("/X:" + file);                  // a second instance exits at once
                // The export switch wrote nothing, which is how the early exit is seen.
                Assert.False(File.Exists(file));
            }
            finally { first.Kill(); first.WaitForExit(); }

            // The missing-driver message box is confirmed with OK.
            answers["MessageBoxForm"] = f => f.DialogResult = DialogResult.OK;
            // Moving the driver file away, and back in the finally, makes the program report it
            // missing and export nothing.
            File.Move("/windows/KBDTools.cpl", "/windows/KBDTools.cpl.away");
            try { Main("/X:" + file); }
            finally { File.Move("/windows/KBDTools.cpl.away", "/windows/KBDTools.cpl"); }
            Assert.Contains(messages, m => m.Contains("The keyboard driver KBDTools.cpl is missing"));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void EditsSavesAndRestoresAKey()
        {
            using (var dlg = new MainDlg())
            {
                dlg.Show();
                var planes = (ComboBox)dlg.Controls.Find("planeList", true)[0];
                var keys = (ComboBox)dlg.Controls.Find("physicalKeyList", true)[0];
                var values = (ComboBox)dlg.Controls.Find("keyValueList", true)[0];
                // Plane index 1 is the Orange plane, as the current label shows.
                planes.SelectedIndex = 1;
                keys.SelectedItem = keys.Items.Cast<MainDlg.KEY>().First(k => k.Name == "A");
                Assert.Equal("Orange: Default", dlg.Controls.Find("currentLabel", true)[0].Text);
                Assert.Equal("Default: Disabled", dlg.Controls.Find("defaultLabel", true)[0].Text);
                values.SelectedItem = values.Items.Cast<MainDlg.KEYVALUE>().First(v => v.Name == "F2");
                dlg.Menu.MenuItems[0].PerformClick();                       // Add Key
                // Add Key marks the change as pending; it is written out when the dialog closes.
                Assert.True(dlg.KeyChangesMade);
                Assert.Equal("Orange: F2", dlg.Controls.Find("currentLabel", true)[0].Text);
                dlg.Close();                                                // saves
            }
            Main("/X:" + file);
            // The export shows the saved key: usage 4 is A on page 7, and F2 is stored as value
            // 113.
            Assert.Contains("<Key Page=\"7\" Usage=\"4\" Value=\"113\" VKEY=\"1\" />", File.ReadAllText(file));
            // The save is expected to record exactly one kbd_signals entry.
            Assert.Equal(new[] { "1" }, Stubs.Lines("kbd_signals"));

            using (var dlg = new MainDlg())
            {
                dlg.Show();
                var keys = (ComboBox)dlg.Controls.Find("physicalKeyList", true)[0];
                ((ComboBox)dlg.Controls.Find("planeList", true)[0]).SelectedIndex = 1;
                keys.SelectedItem = keys.Items.Cast<MainDlg.KEY>().First(k => k.Name == "A");
                Assert.Equal("Orange: F2", dlg.Controls.Find("currentLabel", true)[0].Text);
                // Restore Defaults, the third item of the second menu, clears the Orange mapping;
                // once the dialog is disposed the key no longer exists.
                dlg.Menu.MenuItems[1].MenuItems[2].PerformClick();          // Restore Defaults
                Assert.Equal("Orange: Default", dlg.Controls.Find("currentLabel", true)[0].Text);
            }
            Assert.False(KeyboardRemap.KeyExists(PLANES.Orange, 7, 4));
        }

        [Fact]
        public void ImportsAndExportsFromTheMenu()
        {
            // A one-key map for plane 2, which is the Green plane the check below looks in.
            File.WriteAllText(file, "<KeyMap><Plane Number=\"2\"><Key Page=\"7\" Usage=\"5\" Value=\"66\" VKEY=\"1\" /></Plane></KeyMap>");
            string exported = Path.Combine(Stubs.Dir, "exported.xml");
            // The export target already exists, so the export has to ask before overwriting it.
            File.WriteAllText(exported, "old");
            using (var dlg = new MainDlg())
            {
                dlg.Show();
                answers["Import_Dlg"] = f => { SetText(f, "ImportfileName", file); f.DialogResult = DialogResult.OK; };
                // Import, the first item of the second menu; the responder fills in the file name
                // and confirms.
                dlg.Menu.MenuItems[1].MenuItems[0].PerformClick();
                Assert.True(KeyboardRemap.KeyExists(PLANES.Green, 7, 5));

                // Export first offers to save the unsaved change, then asks before overwriting.
                dlg.Menu.MenuItems[0].PerformClick();
                answers["Export_Dlg"] = f => { SetText(f, "ExportfileName", exported); f.DialogResult = DialogResult.OK; };
                answers["MessageBoxForm"] = f => f.DialogResult = DialogResult.OK;
                // The two message boxes, save and overwrite, are both confirmed with OK, which
                // saves the pending change and clears KeyChangesMade.
                dlg.Menu.MenuItems[1].MenuItems[1].PerformClick();
                Assert.False(dlg.KeyChangesMade);
                Assert.Equal(2, messages.Count);
                Assert.Contains("Usage=\"5\" Value=\"66\"", File.ReadAllText(exported));
                Assert.Contains("Usage=\"39\" Value=\"65\"", File.ReadAllText(exported));   // the saved change: key 0 sends a
            }
        }

        [Fact]
        public void ImportingAMissingFileAsksAgainOrGivesUp()
        {
            // The import dialog is given a file that does not exist, and the not-found message box
            // is answered with Cancel.
            answers["Import_Dlg"] = f => { SetText(f, "ImportfileName", Path.Combine(Stubs.Dir, "missing.xml")); f.DialogResult = DialogResult.OK; };
            answers["MessageBoxForm"] = f => f.DialogResult = DialogResult.Cancel;
            using (var dlg = new Import_Dlg())
            {
                // The dialog still returns OK after the not-found box is cancelled.
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            }
            Assert.Contains(messages, m => m.Contains("The file was not found."));
            // No kbd_signals entry is recorded for the failed import.
            Assert.Equal(new string[0], Stubs.Lines("kbd_signals"));
        }

        [Fact]
        public void TheSwitchesImportIntoEveryKeyboardAndExportTheHighest()
        {
            Stubs.Set("keyboards", 0x5);                                     // keyboards 0 and 2
            File.WriteAllText(file, "<KeyMap><Plane Number=\"0\"><Key Page=\"7\" Usage=\"6\" Value=\"90\" VKEY=\"1\" /></Plane></KeyMap>");
            // The lower-case /i: switch imports into both keyboards set above.
            Main("/i:" + file);
            Assert.True(KeyboardRemap.KeyExists(0, PLANES.Normal, 7, 6) && KeyboardRemap.KeyExists(2, PLANES.Normal, 7, 6));
            // Neither plain text nor a cut-off key map is imported, and neither removes the keys
            // already set.
            foreach (string notAKeyMap in new[] { "plain text", "<KeyMap><Plane Number=\"0\"><Key Page=\"7\" Usage=\"6\"" })
            {
                File.WriteAllText(file, notAKeyMap);
                Main("/I:" + file);                                          // leaves the keys as they were
                Assert.True(KeyboardRemap.KeyExists(0, PLANES.Normal, 7, 6) && KeyboardRemap.KeyExists(2, PLANES.Normal, 7, 6));
            }
            // Clearing keyboard 0 leaves the mapping only on keyboard 2, the highest keyboard,
            // which the export is expected to name.
            KeyboardRemap.ResetKey(0, PLANES.Normal, 7, 6);
            string exported = Path.Combine(Stubs.Dir, "x.xml");
            Main("/X:" + exported, "/DUMP:*");
            Assert.Contains("Keyboard=\"2\"", File.ReadAllText(exported));
            // /DUMP:* also writes KBD_HID_2.xml in the working folder with the same text; the test
            // deletes it afterwards.
            Assert.Equal(File.ReadAllText(exported), File.ReadAllText("KBD_HID_2.xml"));
            File.Delete("KBD_HID_2.xml");
        }
    }
}
