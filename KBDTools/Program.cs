/*
 * Runs a keyboard-mapping tool as a single instance. It either carries out command-line import,
 * export or dump operations through functions of the native KBDTools.CPL library, or opens the
 * MainDlg window when no such switch is given. Main first takes a named mutex, then checks that
 * the library file exists, then walks the arguments. Import, export and dump all target keyboard
 * slots found by probing GetKeyboardIDEx. The highest active slot number and its ID string are
 * looked up on first use of HighKbdNum or HighKbdString and cached in static fields. A debug-only
 * helper annotates a dumped XML file with a hex summary and text per key.
 */
namespace KBDTools
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;
    using System.IO;
    using System.Xml;

    #region Imported DLL functions

    /// <summary>
    /// This class holds the functions that we import from the KBDTools DLL.
    /// </summary>
    internal class Imported
    {
        /// <summary>
        /// P/Invokes the KBDTools.CPL!ExportKeysEx() function.
        /// </summary>
        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int ExportKeysEx(byte keyBd, string fileName, StringBuilder str, ref Int32 len);

        /// <summary>
        /// P/Invokes the KBDTools.CPL!ImportKeysEx() function.
        /// </summary>
        [DllImport("KBDTools.CPL", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int ImportKeysEx(byte keyBd, string str, bool additive);

        /// <summary>
        /// P/Invokes the KBDTools.CPL!GetVersion() function.
        /// </summary>
        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int GetVersion(out ushort major, out ushort minor, out ushort build, out ushort revision);

        /// <summary>
        /// P/Invokes the KBDTools.CPL!KeyDefaultExistsEx() function.
        /// </summary>
        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int KeyDefaultExistsEx(byte keyBd, byte plane, byte page, byte usage, out Boolean result);

        /// <summary>
        /// P/Invokes the KBDTools.CPL!SignalDriver() function.
        /// </summary>
        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int SignalDriver();

        /// <summary>
        /// P/Invokes the KBDTools.CPL!GetWinDir() function.
        /// </summary>
        [DllImport("KBDTools.CPL", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int GetWinDir(StringBuilder path);

        /// <summary>
        /// P/Invokes the KBDTools.CPL!GetKeyboardIDEx() function.
        /// </summary>
        [DllImport("KBDTools.CPL", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int GetKeyboardIDEx(byte keyBd, StringBuilder str, ref uint len);
    }

    #endregion

    #region Program class

    /// <summary>
    /// The main class of the program.
    /// </summary>
    public static class Program
    {
        #region private members

        // Holds the number of the highest active KBD keyboard
        private static byte kbdIdNum;
        // Holds the ID of the highest active KBD keyboard
        private static String kbdIdStr;

        #endregion // private members

        #region external methods

        // Use P/Invoke to gain access to needed Win32 API functions
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr CreateMutexW(IntPtr lpMutexAttributes, bool bInitialOwner, string Name);
        /// <summary>
        /// Paired with CreateMutexW: Main releases the mutex it created with initial ownership once
        /// its work finishes normally.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool ReleaseMutex(IntPtr hMutex);

        #endregion // external methods

        #region public methods

        // Main entry point
        [MTAThread]
        public static void Main(string[] args)
        {
            // We can only have one instance of ourselves running. Create the Mutex
            // object, and determine if information associated with our app "signature"
            // indicates that another instance of our app exists. If that is so, just
            // exit.
            const int ERROR_ALREADY_EXISTS = 183;
            // Stays true only when no argument matches a recognised switch. Any /I:, /X: or /DUMP:
            // argument suppresses the window, and unrecognised arguments are ignored.
            bool doUI = true;

            try
            {
                // Requests initial ownership of a mutex with a fixed name. When that name already
                // exists the call still returns a handle but sets the last error, which is how a
                // second copy detects the first.
                IntPtr hMutex = CreateMutexW(IntPtr.Zero, true, "KBDTools {27A727DB-F843-4088-A457-5F91B02A0182}");
                // SetLastError on the import makes GetLastWin32Error report the result of
                // CreateMutexW here. A valid handle and error 183 are both needed to treat this
                // run as a second instance.
                if (hMutex != IntPtr.Zero && Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
                {
                    return;
                }
                else
                {
                    // All switch handling and the dialog depend on the native library at this
                    // fixed path. Without it, only an error message box is shown.
                    if (File.Exists(@"\windows\KBDTools.cpl"))
                    {
                        // Arguments are processed in order and each matching one runs its
                        // operation, so several switches on one command line all take effect.
                        foreach (String arg in args)
                        {
                            // Matching is case-insensitive on the prefix only, so /i:file and
                            // /I:file behave the same. The text after the three-character prefix
                            // is the file name.
                            if (arg.ToUpper().StartsWith("/I:"))
                            {
                                String fileName = arg.Substring(3);

                                // On an import, we always merge all active keyboards
                                for (sbyte i = (sbyte)Program.HighKbdNum; i >= 0; --i)
                                {
                                    // The counter is signed so the loop can step from the highest
                                    // slot down to 0 and stop at -1; a byte counter would wrap
                                    // from 0 to 255. With slots 0 and 2 active and HighKbdNum 2,
                                    // slots 2, 1 and 0 are probed, and only 2 and 0 receive the
                                    // file.
                                    if (KbdExist((byte)i))
                                    {
                                        // The file name is passed as the string argument, with
                                        // additive set to false. The return value is not checked,
                                        // so the window is suppressed whatever the import returns.
                                        Imported.ImportKeysEx((byte)i, fileName, false);
                                    }
                                }

                                doUI = false;
                            }
                            else if (arg.ToUpper().StartsWith("/X:"))
                            {
                                String fileName = arg.Substring(3);
                                // No output buffer is supplied. cnt starts at 0 and its updated
                                // value is not read afterwards.
                                int cnt = 0;

                                // On export, we export only the highest keyboard
                                Imported.ExportKeysEx(Program.HighKbdNum, fileName, null, ref cnt);

                                doUI = false;
                            }
                            else if (arg.ToUpper().StartsWith("/DUMP:"))
                            {
                                StringBuilder fileName = null;
                                // Only an argument of exactly /DUMP:*, with DUMP in any case,
                                // selects the automatic name. Anything else after the
                                // six-character prefix is used as the file name as given.
                                if (arg.Substring(6).CompareTo("*") == 0)
                                {
                                    // The automatic name is the highest keyboard's ID plus .xml,
                                    // with each backslash replaced by an underscore so the ID adds
                                    // no path separators. For example, an ID of A\B gives A_B.xml.
                                    fileName = new StringBuilder(Program.HighKbdString + ".xml");
                                    fileName.Replace('\\', '_');
                                }
                                else
                                {
                                    fileName = new StringBuilder(arg.Substring(6));
                                }
                                
                                int cnt = 0;

                                // Dump uses the same export call as /X:, differing only in how the
                                // file name is chosen.
                                Imported.ExportKeysEx(Program.HighKbdNum, fileName.ToString(), null, ref cnt);

                                doUI = false;
                            }
                        }

                        if (doUI)
                        {
                            // Application.Run blocks until the dialog closes, so the mutex stays
                            // held for the whole interactive session.
                            Application.Run(new MainDlg());
                        }
                    }
                    else
                    {
                        MessageBox.Show(KBDTools.STR_MISSING_DLL_ERROR);
                    }
                }
            
                // Reached after the dialog closes, after all switches have run, or after the
                // missing-library message.
                ReleaseMutex(hMutex);
            }
            catch (Exception e)
            {
                String exceptMsg = e.Message;
                // Some exceptions carry an empty message; a stock text is substituted so the box
                // is never blank.
                if (e.Message.Length <= 0)
                {
                    exceptMsg = KBDTools.STR_UNEXPECTED_UNKNOWN_ERROR;
                }

                MessageBox.Show(exceptMsg, KBDTools.STR_UNEXPECTED_EXCEPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        #endregion // public methods

        #region private methods

        /// <summary>
        /// Calls to this method are removed from builds that do not define DEBUG, so it has effect
        /// only in debug builds.
        /// </summary>
        [ConditionalAttribute("DEBUG")]
        private static void AnnotateXML(String fileName)
        {
            // Annotate the XML
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(fileName);
            XmlNode rootNode = doc.DocumentElement;
            // The expected shape is root, then page elements, then key elements. Only the second
            // level is treated as pages, and their children as keys.
            XmlNodeList pageNodes = rootNode.ChildNodes;
            // The dialog is used here for its configuration reading and list population, and the
            // using block disposes it after the file is saved.
            using (MainDlg dlg = new MainDlg())
            {
                // Both lists start with fixed entries and are handed by reference to the dialog
                // for reading the configuration and populating its key lists.
                List<MainDlg.KEY> keys = new List<MainDlg.KEY>(10);
                List<MainDlg.KEYVALUE> values = new List<MainDlg.KEYVALUE>(10);

                // Create a few "fake" keys
                keys.Add(new MainDlg.KEY(7, 0, "No Event"));
                keys.Add(new MainDlg.KEY(7, 1, "Overrun Error"));
                keys.Add(new MainDlg.KEY(7, 2, "POST Fail"));
                keys.Add(new MainDlg.KEY(7, 3, "Error Undefined"));

                values.Add(new MainDlg.KEYVALUE(0x01, 0x02, 0x00, 0x01, 0x01, "Orange Shift Plane"));
                values.Add(new MainDlg.KEYVALUE(0x01, 0x02, 0x00, 0x02, 0x02, "Green Shift Plane"));

                dlg.ReadConfigFile(ref keys, ref values);
                dlg.PopulatePhysicalKeys(ref keys);
                dlg.PopulateKeyValues(ref values);

                // Page elements without children are skipped, and every child of a page is handled
                // as a key element.
                foreach (XmlNode pageNode in pageNodes)
                {
                    if (pageNode.HasChildNodes)
                    {
                        XmlNodeList keyNodes = pageNode.ChildNodes;
                        foreach (XmlNode keyNode in keyNodes)
                        {
                            // Compute the hex dump and creat an attribute
                            MainDlg.KEYSTRUCT key = new MainDlg.KEYSTRUCT();
                            XmlAttributeCollection attrNodes = keyNode.Attributes;

                            // Page, Usage and Value must be present and hold decimal numbers from
                            // 0 to 255. byte.Parse throws on anything else, which ends the
                            // annotation through the exception.
                            key.Page = byte.Parse(attrNodes.GetNamedItem("Page").Value);
                            key.Id = byte.Parse(attrNodes.GetNamedItem("Usage").Value);
                            key.Value = byte.Parse(attrNodes.GetNamedItem("Value").Value);

                            // Each flag attribute counts only when it exists and equals exactly 1,
                            // and each one sets its own bit in Modifiers. LED1 and StickyOnce
                            // together give 0x10 | 0x01 = 0x11.
                            if (attrNodes.GetNamedItem("LED1") != null &&
                                attrNodes.GetNamedItem("LED1").Value.CompareTo("1") == 0)
                            {
                                key.Modifiers |= 0x10;
                            }

                            if (attrNodes.GetNamedItem("LED2") != null &&
                                attrNodes.GetNamedItem("LED2").Value.CompareTo("1") == 0)
                            {
                                key.Modifiers |= 0x20;
                            }

                            if (attrNodes.GetNamedItem("LED3") != null &&
                                attrNodes.GetNamedItem("LED3").Value.CompareTo("1") == 0)
                            {
                                key.Modifiers |= 0x40;
                            }

                            if (attrNodes.GetNamedItem("StickyLock") != null &&
                                attrNodes.GetNamedItem("StickyLock").Value.CompareTo("1") == 0)
                            {
                                key.Modifiers |= 0x04;
                            }

                            if (attrNodes.GetNamedItem("StickyOnce") != null &&
                                attrNodes.GetNamedItem("StickyOnce").Value.CompareTo("1") == 0)
                            {
                                key.Modifiers |= 0x01;
                            }

                            if (attrNodes.GetNamedItem("StickyPersist") != null &&
                                attrNodes.GetNamedItem("StickyPersist").Value.CompareTo("1") == 0)
                            {
                                key.Modifiers |= 0x02;
                            }

                            if (attrNodes.GetNamedItem("AppLaunch") != null &&
                                attrNodes.GetNamedItem("AppLaunch").Value.CompareTo("1") == 0)
                            {
                                // Unlike the bit flags, Types is assigned rather than OR-ed, so it
                                // holds a single value. When several of these attributes are 1,
                                // the last one checked wins, so Unicode takes precedence over all
                                // the others.
                                key.Types = 0x10;
                            }

                            if (attrNodes.GetNamedItem("DLLFunc") != null &&
                                attrNodes.GetNamedItem("DLLFunc").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x20;
                            }

                            if (attrNodes.GetNamedItem("Modifier") != null &&
                                attrNodes.GetNamedItem("Modifier").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x08;
                            }

                            if (attrNodes.GetNamedItem("MultiKey") != null &&
                                attrNodes.GetNamedItem("MultiKey").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x04;
                            }

                            if (attrNodes.GetNamedItem("NamedEvent") != null &&
                                attrNodes.GetNamedItem("NamedEvent").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x02;
                            }

                            if (attrNodes.GetNamedItem("PlaneShift") != null &&
                                attrNodes.GetNamedItem("PlaneShift").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x01;
                            }

                            if (attrNodes.GetNamedItem("Rotate") != null &&
                                attrNodes.GetNamedItem("Rotate").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x40;
                            }

                            if (attrNodes.GetNamedItem("Unicode") != null &&
                                attrNodes.GetNamedItem("Unicode").Value.CompareTo("1") == 0)
                            {
                                key.Types = 0x80;
                            }

                            if (attrNodes.GetNamedItem("Extended") != null &&
                                attrNodes.GetNamedItem("Extended").Value.CompareTo("1") == 0)
                            {
                                // Attributes gathers bits the same way as Modifiers: Extended and
                                // NoRepeat both set give 0x01 | 0x02 = 0x03.
                                key.Attributes |= 0x01;
                            }

                            if (attrNodes.GetNamedItem("NoChord") != null &&
                                attrNodes.GetNamedItem("NoChord").Value.CompareTo("1") == 0)
                            {
                                key.Attributes |= 0x40;
                            }

                            if (attrNodes.GetNamedItem("NOOP") != null &&
                                attrNodes.GetNamedItem("NOOP").Value.CompareTo("1") == 0)
                            {
                                key.Attributes |= 0x10;
                            }

                            if (attrNodes.GetNamedItem("NoRepeat") != null &&
                                attrNodes.GetNamedItem("NoRepeat").Value.CompareTo("1") == 0)
                            {
                                key.Attributes |= 0x02;
                            }

                            if (attrNodes.GetNamedItem("Shifted") != null &&
                                attrNodes.GetNamedItem("Shifted").Value.CompareTo("1") == 0)
                            {
                                key.Attributes |= 0x20;
                            }

                            if (attrNodes.GetNamedItem("Silent") != null &&
                                attrNodes.GetNamedItem("Silent").Value.CompareTo("1") == 0)
                            {
                                key.Attributes |= 0x04;
                            }

                            if (attrNodes.GetNamedItem("VKEY") != null &&
                                attrNodes.GetNamedItem("VKEY").Value.CompareTo("1") == 0)
                            {
                                key.Attributes |= 0x08;
                            }

                            XmlAttribute hexDump = doc.CreateAttribute("HexDump");
                            // Writes six two-digit hex bytes in the fixed order page, usage,
                            // modifiers, attributes, types, value. A key with Page 7, Usage 4,
                            // Modifiers 0x11, no attributes, PlaneShift and Value 4 yields 0x07
                            // 0x04 0x11 0x00 0x01 0x04.
                            hexDump.Value = "0x" + key.Page.ToString("X2") + " 0x" + key.Id.ToString("X2") +
                                " 0x" + key.Modifiers.ToString("X2") + " 0x" + key.Attributes.ToString("X2") +
                                " 0x" + key.Types.ToString("X2") + " 0x" + key.Value.ToString("X2");
                            // SetNamedItem replaces an existing attribute of the same name, so
                            // annotating the same file twice leaves one up-to-date HexDump rather
                            // than a duplicate.
                            attrNodes.SetNamedItem(hexDump);

                            XmlAttribute comment = doc.CreateAttribute("Comment");
                            // The Comment text comes from the key structure's own ToString.
                            comment.Value = key.ToString();
                            attrNodes.SetNamedItem(comment);
                        }
                    }
                }
           
                // The annotated document overwrites the file it was loaded from.
                doc.Save(fileName);
            }
        }

        #endregion // private methods

        #region Properties

        internal static String HighKbdString
        {
            get 
            {
                // A null ID string marks the lookup as not yet done. After one call both fields
                // are set, so later reads return the cached values without calling into the
                // library.
                if (Program.kbdIdStr == null)
                {
                    GetHighKbdIdHolderStr();
                }

                return kbdIdStr; 
            }
        }

        internal static byte HighKbdNum
        {
            get 
            {
                // Checks the string, not the number, because kbdIdNum is a byte with no unset
                // state. Reading HighKbdNum therefore also fills HighKbdString.
                if (Program.kbdIdStr == null)
                {
                    GetHighKbdIdHolderStr();
                }

                return kbdIdNum; 
            }
        }

        #endregion // Properties

        #region private properties

        /// <summary>
        /// Finds the highest numbered keyboard that is active, and stores it's ID. 
        /// </summary>
        private static void GetHighKbdIdHolderStr()
        {
            // Receives the length reported for the slot the loop settles on, which then sizes the
            // buffer for reading that slot's ID.
            uint len = 0;

            // Find out the highest numbered keyboard that is currently active
            for (sbyte i = 9; i >= 0; --i)
            {
                // Slots are probed from 9 down to 0, and the first active one stops the search;
                // with slots 1 and 4 active, kbdIdNum ends as 4. When none is active, the loop
                // finishes with kbdIdNum 0 and len 0.
                Program.kbdIdNum = (byte)i;
                if (Program.KbdExist(Program.kbdIdNum, out len))
                {
                    break;
                }
            }

            // Take the size of the buffer + 1 for the string terminator
            StringBuilder kbdIdHolder = new StringBuilder((int)++len);

            // Now that we have an active keyboard reference (or not), we can actually read it's ID
            Imported.GetKeyboardIDEx(Program.kbdIdNum, kbdIdHolder, ref len);

            // Store the string representation of the ID
            Program.kbdIdStr = kbdIdHolder.ToString();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Overload for callers that need only the yes-or-no answer and not the reported length.
        /// </summary>
        private static bool KbdExist(byte keyBd)
        {
            uint l;
            return KbdExist(keyBd, out l);
        }

        /// <summary>
        /// Determines if a keyboard exists at the designated place.
        /// </summary>
        /// <param name="keyBd">0 - 9</param>
        private static bool KbdExist(byte keyBd, out uint len)
        {
            // len is set to 0 and no buffer is passed, so the call is used only for the length it
            // writes back into len.
            len = 0;
            Imported.GetKeyboardIDEx(keyBd, null, ref len);
            // A reported length of 1 is treated the same as 0: the slot counts as inactive and
            // callers see len 0.
            if (len == 1)
            {
                len = 0;
            }
            return (len != 0);
        }

        #endregion // private methods
    }

    #endregion // class Program
}
