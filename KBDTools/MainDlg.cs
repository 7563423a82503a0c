/*
 * Shows and edits the key mappings of the keyboard numbered Program.HighKbdNum. On load, the
 * physical keys and sendable values come from KBDTools.xml, and the driver's exported XML is
 * parsed into a sorted dictionary keyed by plane, HID page and usage. Add Key changes only that
 * dictionary. SaveKeyDefinitions writes the whole dictionary back as XML and signals the driver,
 * and closing the window calls it unless Abort was chosen. Restore and Import change the driver
 * directly and then reload the dictionary, so any unsaved local changes are dropped.
 */
namespace KBDTools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// The editor window. The user picks a plane, a physical key and the value it is to send, and
    /// sees the key's current and default mapping. The mappings are those the driver exports for
    /// the highest active keyboard; changes are kept here until they are saved into the driver.
    /// </summary>
    public partial class MainDlg : Form
    {
        #region Types

        /// <summary>
        /// A physical key: its HID page and usage, and the name shown for it.
        /// </summary>
        public class KEY
        {
            public byte Page;
            public byte Usage;
            public string Name;

            public KEY(byte page, byte usage, string name)
            {
                Page = page;
                Usage = usage;
                Name = name;
            }

            public override string ToString() { return Name; }
        }

        /// <summary>
        /// A value a key can send: key type, attributes, modifiers and value byte as the driver
        /// stores them, and the same key as a scan code (for a virtual key) or as its value (for
        /// any other), with the name shown for it.
        /// </summary>
        public class KEYVALUE
        {
            public byte Types;
            public byte Attributes;
            public byte Modifiers;
            public byte Value;
            /// <summary>
            /// Equals Value, except for a type-0 value with the VKEY attribute, where it holds the
            /// scan code VKEY2Scan gives for it; ValueName uses it to recognise mappings the driver
            /// stores as plain scan codes.
            /// </summary>
            public byte Scan;
            public string Name;

            public KEYVALUE(byte types, byte attributes, byte modifiers, byte value, byte scan, string name)
            {
                Types = types;
                Attributes = attributes;
                Modifiers = modifiers;
                Value = value;
                Scan = scan;
                Name = name;
            }

            public override string ToString() { return Name; }
        }

        /// <summary>
        /// One key's mapping as the driver exports it.
        /// </summary>
        public struct KEYSTRUCT
        {
            public byte Page;
            public byte Id;
            public byte Value;
            public byte Modifiers;
            public byte Attributes;
            public byte Types;

            public override string ToString()
            {
                // The arguments are in the order the text names them, so Types comes before
                // Attributes even though the fields are declared the other way round.
                return String.Format("Page 0x{0:X2} usage 0x{1:X2} sends 0x{2:X2} (type 0x{3:X2}, attributes 0x{4:X2}, modifiers 0x{5:X2})",
                    Page, Id, Value, Types, Attributes, Modifiers);
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// These match bit positions in AttributeFlags: VKEY is index 3 (1 &lt;&lt; 3 = 0x08) and
        /// NOOP is index 4 (1 &lt;&lt; 4 = 0x10).
        /// </summary>
        private const byte ATTR_VKEY = 0x08;
        private const byte ATTR_NOOP = 0x10;
        private const string CONFIG_FILE = "KBDTools.xml";

        // The flag attributes of a key in the driver's XML: the field they set and their bit.
        private static readonly string[] TypeFlags = { "PlaneShift", "NamedEvent", "MultiKey", "Modifier", "AppLaunch", "DLLFunc", "Rotate", "Unicode" };
        /// <summary>
        /// In each flag table, the name at index i stands for bit 1 &lt;&lt; i of its byte; Flags
        /// and WriteFlags both depend on this order.
        /// </summary>
        private static readonly string[] AttributeFlags = { "Extended", "NoRepeat", "Silent", "VKEY", "NOOP", "Shifted", "NoChord" };
        /// <summary>
        /// The null at index 3 leaves modifier bit 0x08 without a name, so Flags never sets it and
        /// WriteFlags never writes it.
        /// </summary>
        private static readonly string[] ModifierFlags = { "StickyOnce", "StickyPersist", "StickyLock", null, "LED1", "LED2", "LED3" };

        /// <summary>
        /// Filled once by ReadConfigFile from MainDlg_Load; they are also the combo box items, and
        /// ValueName searches values.
        /// </summary>
        private readonly List<KEY> keys = new List<KEY>();
        private readonly List<KEYVALUE> values = new List<KEYVALUE>();
        // The mappings that differ from the defaults, by plane, page and usage.
        private readonly SortedDictionary<int, KEYSTRUCT> mappings = new SortedDictionary<int, KEYSTRUCT>();
        /// <summary>
        /// Set only by Abort, so that the Closing handler skips saving.
        /// </summary>
        private bool aborted;

        #endregion

        public MainDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True while there are changes that are not saved into the driver.
        /// </summary>
        public bool KeyChangesMade { get; set; }

        #region Configuration

        /// <summary>
        /// Adds the physical keys and values of the configuration file, found beside the program or
        /// in the Windows folder.
        /// </summary>
        public void ReadConfigFile(ref List<KEY> keyList, ref List<KEYVALUE> valueList)
        {
            // The file beside the assembly takes precedence; the Windows folder is tried only when
            // it is missing, and that path is not checked before Load.
            string fileName = Path.Combine(Path.GetDirectoryName(typeof(MainDlg).Assembly.Location), CONFIG_FILE);
            if (!File.Exists(fileName))
            {
                StringBuilder winDir = new StringBuilder(260);
                Imported.GetWinDir(winDir);
                fileName = winDir.ToString() + "\\" + CONFIG_FILE;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document's external references are not fetched.
            doc.XmlResolver = null;
            doc.Load(fileName);
            foreach (XmlElement key in doc.SelectNodes("/KBDTools/Keys/Key"))
            {
                keyList.Add(new KEY(Byte(key, "Page"), Byte(key, "Usage"), ResourceText(key.GetAttribute("Name"))));
            }
            foreach (XmlElement value in doc.SelectNodes("/KBDTools/Values/Value"))
            {
                byte types = Byte(value, "Type");
                byte attributes = Byte(value, "Attributes");
                byte code = Byte(value, "Value");
                // For anything other than a type-0 VKEY value, the scan is the value byte itself.
                byte scan = code;
                if (types == 0 && (attributes & ATTR_VKEY) != 0)
                {
                    byte extended;
                    // The extended flag VKEY2Scan returns is not used.
                    scan = VKEYScan.VKEY2Scan(code, out extended);
                }
                valueList.Add(new KEYVALUE(types, attributes, Byte(value, "Modifiers"), code, scan, ResourceText(value.GetAttribute("Name"))));
            }
        }

        private static byte Byte(XmlElement element, string attribute)
        {
            // Attributes are parsed as decimal text, so a missing or non-numeric attribute makes
            // byte.Parse throw, which ends the read.
            return byte.Parse(element.GetAttribute(attribute));
        }

        private static string ResourceText(string resourceName)
        {
            string text = KBDTools.ResourceManager.GetString(resourceName, KBDTools.Culture);
            // When the resource has no text for this name, the name itself is shown.
            return text ?? resourceName;
        }

        public void PopulatePhysicalKeys(ref List<KEY> keyList)
        {
            // Clearing first means a repeated call replaces the items instead of adding them
            // again.
            physicalKeyList.Items.Clear();
            foreach (KEY key in keyList)
            {
                physicalKeyList.Items.Add(key);
            }
        }

        public void PopulateKeyValues(ref List<KEYVALUE> valueList)
        {
            keyValueList.Items.Clear();
            foreach (KEYVALUE value in valueList)
            {
                keyValueList.Items.Add(value);
            }
        }

        #endregion

        #region Driver

        private static int Index(int plane, byte page, byte usage)
        {
            // Packs plane, page and usage into one int. For example, plane 1, page 0x07, usage
            // 0x04 gives 0x010704. Page and usage are bytes, so they never overlap, and sorting by
            // this key orders entries by plane first, which is the grouping SaveKeyDefinitions
            // needs.
            return (plane << 16) | (page << 8) | usage;
        }

        /// <summary>
        /// Reads the highest keyboard's mappings from the driver's export.
        /// </summary>
        private void LoadMappings()
        {
            mappings.Clear();
            int len = 0;
            // The first call, with no buffer, only reports the needed length; one more character
            // is added for the terminator.
            Imported.ExportKeysEx(Program.HighKbdNum, null, null, ref len);
            StringBuilder text = new StringBuilder(++len);
            // A nonzero return is treated as failure, and the dictionary stays empty.
            if (Imported.ExportKeysEx(Program.HighKbdNum, null, text, ref len) != 0)
            {
                MessageBox.Show(KBDTools.STR_DEVICE_ERROR);
                return;
            }
            // An empty export means no key differs from its default.
            if (text.Length == 0)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text.ToString());
            // The root's children are read as Plane elements and their children as Key elements; a
            // later key with the same plane, page and usage overwrites an earlier one.
            foreach (XmlElement planeNode in doc.DocumentElement.ChildNodes)
            {
                int plane = int.Parse(planeNode.GetAttribute("Number"));
                foreach (XmlElement keyNode in planeNode.ChildNodes)
                {
                    KEYSTRUCT key = new KEYSTRUCT();
                    key.Page = Byte(keyNode, "Page");
                    key.Id = Byte(keyNode, "Usage");
                    key.Value = Byte(keyNode, "Value");
                    key.Types = Flags(keyNode, TypeFlags);
                    key.Attributes = Flags(keyNode, AttributeFlags);
                    key.Modifiers = Flags(keyNode, ModifierFlags);
                    mappings[Index(plane, key.Page, key.Id)] = key;
                }
            }
        }

        private static byte Flags(XmlElement key, string[] names)
        {
            int bits = 0;
            for (int i = 0; i < names.Length; i++)
            {
                // Only the exact text "1" sets a bit. For example, Silent="1" and VKEY="1" give
                // 0x04 | 0x08 = 0x0C.
                if (names[i] != null && key.GetAttribute(names[i]) == "1")
                {
                    bits |= 1 << i;
                }
            }
            return (byte)bits;
        }

        private static void WriteFlags(XmlWriter writer, byte bits, string[] names)
        {
            for (int i = 0; i < names.Length; i++)
            {
                // Only set bits are written, and an absent attribute reads back as 0 in Flags, so
                // a byte survives the round trip apart from bits that have no name.
                if (names[i] != null && (bits & (1 << i)) != 0)
                {
                    writer.WriteAttributeString(names[i], "1");
                }
            }
        }

        /// <summary>
        /// Saves the mappings into the driver, replacing those it had, and tells the driver.
        /// </summary>
        public void SaveKeyDefinitions()
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("KeyMap");
                // Starting at -1 makes the first entry always open a Plane element; after that, a
                // change in the top bits of the key closes the current plane and opens the next.
                int plane = -1;
                foreach (KeyValuePair<int, KEYSTRUCT> entry in mappings)
                {
                    if (entry.Key >> 16 != plane)
                    {
                        if (plane >= 0) writer.WriteEndElement();
                        plane = entry.Key >> 16;
                        writer.WriteStartElement("Plane");
                        writer.WriteAttributeString("Number", plane.ToString());
                    }
                    writer.WriteStartElement("Key");
                    writer.WriteAttributeString("Page", entry.Value.Page.ToString());
                    writer.WriteAttributeString("Usage", entry.Value.Id.ToString());
                    writer.WriteAttributeString("Value", entry.Value.Value.ToString());
                    WriteFlags(writer, entry.Value.Types, TypeFlags);
                    WriteFlags(writer, entry.Value.Attributes, AttributeFlags);
                    WriteFlags(writer, entry.Value.Modifiers, ModifierFlags);
                    writer.WriteEndElement();
                }
                // WriteEndDocument closes the last open Plane and the KeyMap element. An empty
                // dictionary produces an empty KeyMap.
                writer.WriteEndDocument();
            }
            if (Imported.ImportKeysEx(Program.HighKbdNum, text.ToString(), false) != 0)
            {
                // On failure the method returns before signalling, so KeyChangesMade stays true.
                MessageBox.Show(KBDTools.STR_DEVICE_ERROR);
                return;
            }
            Imported.SignalDriver();
            KeyChangesMade = false;
        }

        #endregion

        #region Display

        private string PlaneName(int plane)
        {
            string[] names = { KBDTools.STR_Normal, KBDTools.STR_ORANGE, KBDTools.STR_GREEN, KBDTools.STR_PLANE4 };
            // The index comes from planeList, which holds four entries, so it stays within these
            // four names.
            return names[plane];
        }

        /// <summary>
        /// Names the value a mapping sends: a value of the list, or a scan code of one of them.
        /// </summary>
        private string ValueName(KEYSTRUCT key)
        {
            // A NOOP mapping reads as disabled whatever its other fields hold.
            if ((key.Attributes & ATTR_NOOP) != 0)
            {
                return KBDTools.STR_DISABLED;
            }
            bool typeKnown = false;
            foreach (KEYVALUE value in values)
            {
                if (value.Types != key.Types)
                {
                    continue;
                }
                // Records that the list has at least one value of this type, which decides which
                // fallback text is used below.
                typeKnown = true;
                if (value.Modifiers == key.Modifiers && value.Attributes == key.Attributes && value.Value == key.Value)
                {
                    return value.Name;
                }
                // Matches a driver mapping stored as a scan code. For example, a list value with
                // attributes 0x08 (VKEY) and Scan s matches a type-0 mapping with attributes 0x00
                // and Value s, as long as the modifiers are equal.
                if (key.Types == 0 && (key.Attributes & ATTR_VKEY) == 0 && value.Scan == key.Value
                    && (value.Attributes & ~ATTR_VKEY) == key.Attributes && value.Modifiers == key.Modifiers)
                {
                    return value.Name;
                }
            }
            // If values of this type exist but none matches, the value is unknown; if the type
            // itself is absent from the list, it cannot be displayed.
            return typeKnown ? KBDTools.STR_UNKNOWN_VALUE : KBDTools.STR_KEYVAL_NOT_DISPLAYABLE;
        }

        private void ShowMapping()
        {
            KEY key = physicalKeyList.SelectedItem as KEY;
            int plane = planeList.SelectedIndex;
            // Selection events can arrive before both lists are set; until then nothing is shown.
            if (key == null || plane < 0)
            {
                return;
            }
            KEYSTRUCT mapping;
            currentLabel.Text = PlaneName(plane) + ": " +
                (mappings.TryGetValue(Index(plane, key.Page, key.Usage), out mapping) ? ValueName(mapping) : KBDTools.STR_DEFAULT);
            bool exists;
            if (Imported.KeyDefaultExistsEx(Program.HighKbdNum, (byte)plane, key.Page, key.Usage, out exists) != 0)
            {
                defaultLabel.Text = KBDTools.STR_DEVICE_ERROR;
            }
            else
            {
                // When a default exists, the key's own name is shown; otherwise the key reads as
                // disabled.
                defaultLabel.Text = KBDTools.STR_DEFAULT + ": " + (exists ? key.Name : KBDTools.STR_DISABLED);
            }
        }

        #endregion

        #region Event Handling

        private void MainDlg_Load(object sender, EventArgs e)
        {
            menuAddKey.Text = KBDTools.STR_AddKey;
            menuMenu.Text = KBDTools.STR_MENU;
            menuImport.Text = KBDTools.STR_IMPORT;
            menuExport.Text = KBDTools.STR_EXPORT;
            menuRestore.Text = KBDTools.STR_RESTORE;
            menuAbout.Text = KBDTools.STR_About;
            menuAbort.Text = KBDTools.STR_Abort;
            physicalKeyLabel.Text = KBDTools.STR_KEY_PHYSICAL;
            keyValueLabel.Text = KBDTools.STR_KEYVALUE;
            planeList.Items.AddRange(new object[] { KBDTools.STR_NORMAL_PLANE, KBDTools.STR_ORANGE_PLANE, KBDTools.STR_GREEN_PLANE, KBDTools.STR_PLANE4_PLANE });

            // These locals refer to the field lists, so passing them by ref fills keys and values
            // themselves.
            List<KEY> keyList = keys;
            List<KEYVALUE> valueList = values;
            ReadConfigFile(ref keyList, ref valueList);
            PopulatePhysicalKeys(ref keyList);
            PopulateKeyValues(ref valueList);
            // The mappings and value list have to be loaded before the selections below, because
            // each selection change calls ShowMapping.
            LoadMappings();

            // Setting the plane first triggers a ShowMapping that returns early, because no key is
            // selected yet; the physical key selection then shows the first real mapping.
            // keyValueList has no change handler.
            planeList.SelectedIndex = 0;
            physicalKeyList.SelectedIndex = physicalKeyList.Items.Count > 0 ? 0 : -1;
            keyValueList.SelectedIndex = keyValueList.Items.Count > 0 ? 0 : -1;
        }

        private void Selection_Changed(object sender, EventArgs e)
        {
            ShowMapping();
        }

        /// <summary>
        /// Maps the selected key, on the selected plane, to the selected value.
        /// </summary>
        private void MenuAddKey_Click(object sender, EventArgs e)
        {
            KEY key = physicalKeyList.SelectedItem as KEY;
            KEYVALUE value = keyValueList.SelectedItem as KEYVALUE;
            if (key == null || value == null || planeList.SelectedIndex < 0)
            {
                return;
            }
            KEYSTRUCT mapping = new KEYSTRUCT();
            mapping.Page = key.Page;
            mapping.Id = key.Usage;
            mapping.Value = value.Value;
            mapping.Types = value.Types;
            mapping.Attributes = value.Attributes;
            mapping.Modifiers = value.Modifiers;
            // The mapping is stored even when it matches the default, and the driver sees it only
            // when SaveKeyDefinitions runs.
            mappings[Index(planeList.SelectedIndex, key.Page, key.Usage)] = mapping;
            KeyChangesMade = true;
            ShowMapping();
        }

        private void MenuImport_Click(object sender, EventArgs e)
        {
            using (Import_Dlg dlg = new Import_Dlg())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // After a confirmed import, the driver is signalled and the dictionary is
                    // reloaded from the driver, which drops local edits and clears the change
                    // flag.
                    Imported.SignalDriver();
                    KeyChangesMade = false;
                    LoadMappings();
                    ShowMapping();
                }
            }
        }

        private void MenuExport_Click(object sender, EventArgs e)
        {
            // The dialog is given this window; once it closes, the display is refreshed.
            using (Export_Dlg dlg = new Export_Dlg(this))
            {
                dlg.ShowDialog();
            }
            ShowMapping();
        }

        /// <summary>
        /// Gives every key of the keyboard back its default mapping.
        /// </summary>
        private void MenuRestore_Click(object sender, EventArgs e)
        {
            // Importing empty XML leaves no mapping that differs from the default. Even when the
            // import fails, the code still signals, clears the change flag and reloads from the
            // driver.
            if (Imported.ImportKeysEx(Program.HighKbdNum, "", false) != 0)
            {
                MessageBox.Show(KBDTools.STR_DEVICE_ERROR);
            }
            Imported.SignalDriver();
            KeyChangesMade = false;
            LoadMappings();
            ShowMapping();
        }

        private void MenuAbout_Click(object sender, EventArgs e)
        {
            ushort major, minor, build, revision;
            // These are the version parts of the helper library behind Imported, shown beside the
            // program's own assembly version.
            Imported.GetVersion(out major, out minor, out build, out revision);
            MessageBox.Show(KBDTools.STR_ABOUT_TEXT + "\r\n" +
                KBDTools.STR_ABOUT_VERSION + typeof(MainDlg).Assembly.GetName().Version + "\r\n" +
                KBDTools.STR_ABOUT_HELPER_LIB_VER_LBL + major + "." + minor + "." + build + "." + revision + "\r\n" +
                KBDTools.STR_ABOUT_KBD_ID_LBL + Program.HighKbdString, KBDTools.STR_About);
        }

        private void MenuAbort_Click(object sender, EventArgs e)
        {
            // The flag has to be set before Close, because Close raises the Closing handler that
            // checks it.
            aborted = true;
            Close();
        }

        /// <summary>
        /// Closing the window saves the changes, unless the user aborted.
        /// </summary>
        private void MainDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is never cancelled, even if the save reports a device error.
            if (!aborted && KeyChangesMade)
            {
                SaveKeyDefinitions();
            }
        }

        #endregion
    }
}
