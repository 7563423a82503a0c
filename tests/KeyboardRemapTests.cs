/*
 * Calls the static KeyboardRemap API directly and checks single-key edits, defaults, XML export
 * and import, the notify flag and how driver errors are reported. Stubs.Reset runs once in the
 * static constructor, not per test, so each test that depends on the mapping state first calls
 * ResetAll.
 */
using System;
using System.IO;
using Intermec.Device;
using Xunit;

namespace Tests
{
    public class KeyboardRemapTests
    {
        /// <summary>
        /// HID usage page 7 holds keyboard keys; usage 4 is A, which matches the default value read
        /// back below, and usage 5 is B.
        /// </summary>
        const byte Page = 7, KeyA = 0x04, KeyB = 0x05;

        static KeyboardRemapTests() { Stubs.Reset(); }

        [Fact]
        public void NamesTheDriverAndKeyboard()
        {
            Assert.Equal("2.1.0.7", KeyboardRemap.Version);
            Assert.Equal("KBD\\HID\\0", KeyboardRemap.KeyboardID);
            // Keyboard 3 reads back as an empty ID rather than throwing.
            Assert.Equal("", KeyboardRemap.GetKeyboardID(3));
        }

        [Fact]
        public void RemapsAKeyAndReadsItBack()
        {
            KeyboardRemap.ResetAll();
            KeyboardRemap.SetKey(PLANES.Orange, Page, KeyA, KEYTYPE.Normal, KEYATTRIBUTE.VKEY | KEYATTRIBUTE.NoRepeat, KEYMODIFIER.LED1, 0x71);
            // Every field written to the Orange plane reads back unchanged.
            KeyboardRemap.GetKey(PLANES.Orange, Page, KeyA, out KEYTYPE type, out KEYATTRIBUTE attr, out KEYMODIFIER mod, out byte value);
            Assert.Equal((KEYTYPE.Normal, KEYATTRIBUTE.VKEY | KEYATTRIBUTE.NoRepeat, KEYMODIFIER.LED1, (byte)0x71), (type, attr, mod, value));
            KeyboardRemap.GetDefaultKey(PLANES.Normal, Page, KeyA, out type, out attr, out mod, out value);
            Assert.Equal((byte)'A', value);
            Assert.True(KeyboardRemap.KeyExists(PLANES.Orange, Page, KeyA));
            // The Orange plane has a mapping for A but no default one.
            Assert.False(KeyboardRemap.KeyDefaultExists(PLANES.Orange, Page, KeyA));
        }

        [Fact]
        public void ResetsAndDisablesKeys()
        {
            KeyboardRemap.ResetAll();
            KeyboardRemap.SetKey(PLANES.Normal, Page, KeyA, KEYTYPE.Normal, KEYATTRIBUTE.VKEY, KEYMODIFIER.None, (byte)'Z');
            KeyboardRemap.DisableKey(PLANES.Normal, Page, KeyB);
            // A disabled key reads back as NOOP with value 0.
            KeyboardRemap.GetKey(PLANES.Normal, Page, KeyB, out _, out KEYATTRIBUTE attr, out _, out byte value);
            Assert.Equal((KEYATTRIBUTE.NOOP, (byte)0), (attr, value));
            KeyboardRemap.ResetKey(PLANES.Normal, Page, KeyA);
            KeyboardRemap.GetKey(PLANES.Normal, Page, KeyA, out _, out _, out _, out value);
            Assert.Equal((byte)'A', value);
            KeyboardRemap.ResetAll();
            // After ResetAll the exported mapping text is empty.
            Assert.Equal("", KeyboardRemap.Keys);
        }

        [Fact]
        public void ExportsAndImportsTheMappings()
        {
            KeyboardRemap.ResetAll();
            KeyboardRemap.SetKey(PLANES.Green, Page, KeyB, KEYTYPE.Normal, KEYATTRIBUTE.Shifted, KEYMODIFIER.StickyOnce, 0x42);
            string text = KeyboardRemap.Keys;
            // 0x42 appears as Value="66", KeyB as Usage="5", and the Shifted attribute and
            // StickyOnce modifier each as their own ="1" attribute.
            Assert.Contains("<Key Page=\"7\" Usage=\"5\" Value=\"66\" Shifted=\"1\" StickyOnce=\"1\" />", text);
            // The Green plane is written as plane Number 2.
            Assert.Contains("Number=\"2\"", text);
            string file = Path.Combine(Stubs.Dir, "keys.xml");
            KeyboardRemap.ExportKeys(file);
            // ExportKeys writes exactly the Keys text.
            Assert.Equal(text, File.ReadAllText(file));
            // DefaultKeys includes A's default as value 65.
            Assert.Contains("Value=\"65\"", KeyboardRemap.DefaultKeys);

            KeyboardRemap.ResetAll();
            KeyboardRemap.ImportKeys(file, false);                  // from a file
            Assert.Equal(text, KeyboardRemap.Keys);
            KeyboardRemap.Keys = "";                                // an empty import resets
            Assert.False(KeyboardRemap.KeyExists(PLANES.Green, Page, KeyB));
            KeyboardRemap.Keys = text;                              // the text itself
            Assert.True(KeyboardRemap.KeyExists(PLANES.Green, Page, KeyB));
            KeyboardRemap.ImportKeys(text.Replace("Usage=\"5\"", "Usage=\"6\""), true);   // additive keeps the other
            Assert.True(KeyboardRemap.KeyExists(PLANES.Green, Page, KeyB) && KeyboardRemap.KeyExists(PLANES.Green, Page, 6));
        }

        [Fact]
        public void KeepsTheNotifyFlag()
        {
            KeyboardRemap.KeyboardNotify = true;
            Assert.True(KeyboardRemap.KeyboardNotify);
            KeyboardRemap.KeyboardNotify = false;
            Assert.False(KeyboardRemap.KeyboardNotify);
        }

        [Fact]
        public void DriverErrorsBecomeExceptionsWithTheSystemText()
        {
            // An out-of-range plane makes the driver call fail; the exception carries the system
            // message and code 87.
            var e = Assert.Throws<KeyboardRemapException>(() => KeyboardRemap.SetKey((PLANES)5, Page, KeyA, KEYTYPE.Normal, KEYATTRIBUTE.None, KEYMODIFIER.None, 1));
            Assert.Equal(("The parameter is incorrect.", 87), (e.Message, e.HResult));
            // A missing import file gives code 2.
            e = Assert.Throws<KeyboardRemapException>(() => KeyboardRemap.ImportKeys(Path.Combine(Stubs.Dir, "missing.xml"), false));
            Assert.Equal(2, e.HResult);
            // The keyboard-index overload of GetKey throws for keyboard 2 in this state, while
            // GetKeyboardID returned an empty string for keyboard 3.
            Assert.Throws<KeyboardRemapException>(() => KeyboardRemap.GetKey(2, PLANES.Normal, Page, KeyA, out _, out _, out _, out _));
        }
    }
}
