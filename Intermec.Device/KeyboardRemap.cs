using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.Device
{
	/// <summary>
    /// This class is a simple wrapper to the Keyboard Remapping 
    /// native DLL on Windows CE devices. This entire class
    /// is static so there is no need to instanciate it.
    /// </summary>
	public class KeyboardRemap : Component
	{
		#region CONSTRUCTORS_AND_DESTRUCTORS
        /// <summary>
        /// This constructor could be called to instantiate
        /// an instance of KeyboardRemap. However, since 
        /// this class is completely static, there is really
        /// no need to do so.
        /// </summary>
		public KeyboardRemap()
		{
		}
		#endregion


		#region PROPERTIES
        /// <summary>
        /// Returns a string containing the ID of the DLL.
        /// Can be used to ensure that the device supports
        /// KBDTools.CPL file
        /// </summary>
        public static string KeyboardID
        {
            get
            {
                // The first call passes a null buffer so the driver reports the length it needs in
                // strLen. The second call then fills a buffer of that size. Keyboard module 0 is
                // used, the same as GetKeyboardID(0).
                int strLen = 0;
                Imported.GetKeyboardIDEx(0, null, ref strLen);
                HandlePossibleError(Marshal.GetLastWin32Error());
                // Unlike the export getters, the length is not incremented here. The buffer
                // capacity equals the reported length exactly.
                StringBuilder s = new StringBuilder(strLen);
                Imported.GetKeyboardIDEx(0, s, ref strLen);
                HandlePossibleError(Marshal.GetLastWin32Error());
                return s.ToString();
            }
        }

        /// <summary>
        /// Determines the version of KBDTools.CPL being used.
        /// </summary>
        public static string Version
        {
            get
            {
                ushort major, minor, build, revision;
                Imported.GetVersion(out major, out minor, out build, out revision);
                HandlePossibleError(Marshal.GetLastWin32Error());
                return major + "." + minor + "." + build + "." + revision;
            }
        }

        /// <summary>
        /// Flags wheter the CPL applet has changed its keymap.
        /// Used mainly to sychronize with the CPL applet.
        /// </summary>
        public static bool KeyboardNotify
        {
            set
            {
                // Writes the shared flag the CPL applet uses to signal a keymap change. Reading it
                // through the getter reports the driver's current state and caches nothing.
                Imported.SetKeyboardNotify(value);
                HandlePossibleError(Marshal.GetLastWin32Error());
            }
            get
            {
                bool retval;
                Imported.GetKeyboardNotify(out retval);
                HandlePossibleError(Marshal.GetLastWin32Error());
                return retval;
            }
        }

        /// <summary>
        /// Dumps the default String of Keyboard key mappings 
        /// </summary>
        public static string DefaultKeys
        {
            get
            {
                // The export and the ID lookup follow the same pattern: first a size query with no
                // file and no buffer, then a second call that fills the buffer.
                int len = 0;
                Imported.ExportDefaultKeysEx(0, null, null, ref len);
                HandlePossibleError(Marshal.GetLastWin32Error());
                // The ++len adds one character of room on top of the reported length. For a
                // reported 120, the builder is sized 121 and len passes 121 to the second call.
                StringBuilder s = new StringBuilder(++len);
                Imported.ExportDefaultKeysEx(0, null, s, ref len);
                HandlePossibleError(Marshal.GetLastWin32Error());
                return s.ToString();
            }
        }

        /// <summary>
        /// Dumps the currenly mapped keys and their remapped values 
        /// as a String. Since only Keys that have been remapped are dumped,
        /// dumping a new Keyboard will return an empty string. Use this after
        /// remapping the encountered keys. 
        /// If used as an setter, an empty string or null will cause a 
        /// reset of all keys to their default values.
        /// </summary>
        public static string Keys
        {
            set
            {
                // A non-additive import replaces the whole mapping. Keys set away from their
                // defaults are reset first, so the string assigned becomes the complete set of
                // remaps.
                bool additive = false;
                Imported.ImportKeysEx(0, value, additive);
                HandlePossibleError(Marshal.GetLastWin32Error());
            } 
            get
            {
                int len = 0;
                Imported.ExportKeysEx(0, null, null, ref len);
                HandlePossibleError(Marshal.GetLastWin32Error());
                // The same one-character growth as DefaultKeys, since an unchanged keyboard
                // reports only its remapped keys and the length may be small or zero.
                StringBuilder s = new StringBuilder(++len);
                Imported.ExportKeysEx(0, null, s, ref len);
                HandlePossibleError(Marshal.GetLastWin32Error());
                return s.ToString();
            }
        }
		#endregion


		#region METHODS
        /// <summary>
        /// This method returns the Keyboard ID for the keyboard module specified.
        /// </summary>
        /// <param name="keyBd">
        /// if not specified, it assumes first keyboard
        /// </param>
        public static string GetKeyboardID(byte keyBd)
        {
            int strLen = 0;
            Imported.GetKeyboardIDEx(keyBd, null, ref strLen);
            HandlePossibleError(Marshal.GetLastWin32Error());
            StringBuilder s = new StringBuilder(strLen);
            Imported.GetKeyboardIDEx(keyBd, s, ref strLen);
            HandlePossibleError(Marshal.GetLastWin32Error());
            return s.ToString();
        }

        /// <summary>
        /// This method informs the driver that the supplied
        /// key maps to a new value.
        /// 
        /// Note that if you are planning to use the modifier and/or Alt/Blue/Red
        /// keys then the keyAttribute should be set to NOOP
        ///   </summary>
        /// <param name="plane">
        /// This is only used for packial keyboards where there are alternate planes. 
        /// A TripleTap keyboard has only one plane (Normal).
        /// A Full QWERTY keyboard has three planes (Normal).
        /// Setting this parameter to greater than the number of available planes
        /// does not result in an exception, the plane is simply ignored and must be 0.
        ///</param>    
        /// <param name="page">
        /// The HID usage page for this key
        ///</param>
        /// <param name="usage">
        /// The HID usage id for this key
        ///</param>
        /// <param name="keyType">
        /// This represents the replacement value which is either an 
        /// Application Control code, a Vkey for a normal keyboard key
        /// or a Mulii-key sequence. Plane shift and Modifier keys may 
        /// also be set from this method. 
        ///</param>
        /// <param name="keyAttribute">
        /// This represents the replacement value which is either an 
        /// Application Control code, a Vkey for a normal keyboard key
        /// or a Mulii-key sequence. Plane shift and Modifier keys may 
        /// also be set from this method. 
        /// ///</param>
        /// <param name="modifier">Used to control the sticky persistence
        /// of modfier keys.</param>
        /// <param name="value">
        /// This represents the replacement value which is either an 
        /// Application Control code, a Vkey for a normal keyboard key
        /// or a Mulii-key sequence. Plane shift and Modifier keys may 
        /// also be set from this method. </param>
        public static void SetKey(PLANES plane, byte page, byte usage, KEYTYPE keyType, KEYATTRIBUTE keyAttribute, KEYMODIFIER modifier, byte value)
        {
            // Every overload without a keyBd argument targets keyboard module 0.
            SetKey(0, plane, page, usage, keyType, keyAttribute, modifier, value);
        }

        /// <summary>
        /// This method informs the driver that the supplied
        /// key maps to a new value.
        /// The key is for the specified keyboard module.
        /// </summary>
        public static void SetKey(byte keyBd, PLANES plane, byte page, byte usage, KEYTYPE keyType, KEYATTRIBUTE keyAttribute, KEYMODIFIER modifier, byte value)
        {
            // The enums are cast to byte for the driver, so only their low 8 bits are passed. All
            // the values defined in the enums fit in that range.
            Imported.SetKeyEx(keyBd, (byte)plane, page, usage, (byte)keyType, (byte)keyAttribute, (byte)modifier, value);
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method retrieves the current plane's key as specified.
        /// </summary>
        public static void GetKey(PLANES plane, byte page, byte usage, out KEYTYPE keyType, out KEYATTRIBUTE keyAttribute, out KEYMODIFIER modifier, out byte value)
        {
            GetKey(0, plane, page, usage, out keyType, out keyAttribute, out modifier, out value);
        }

        /// <summary>
        /// This method retrieves the current plane's key as specified for
        /// the specified keyboard module.
        /// </summary>
        public static void GetKey(byte keyBd, PLANES plane, byte page, byte usage, out KEYTYPE keyType, out KEYATTRIBUTE keyAttribute, out KEYMODIFIER modifier, out byte value)
        {
            // Locals are needed because an out byte cannot be bound directly to an enum-typed out
            // parameter.
            byte key;
            byte attrib;
            byte mod;
            // The driver returns raw bytes, which are cast back to the enums without any check. A
            // byte with no named member still yields an enum value, shown as a number, and flags
            // are not validated.
            Imported.GetKeyEx(keyBd, (byte)plane, page, usage, out key, out attrib, out mod, out value);
            HandlePossibleError(Marshal.GetLastWin32Error());
            keyType = (KEYTYPE)key;
            keyAttribute = (KEYATTRIBUTE)attrib;
            modifier = (KEYMODIFIER)mod;
        }

        /// <summary>
        /// This method retrieves the current plane's key as specified for
        /// the default mapping.
        /// </summary>
        public static void GetDefaultKey(PLANES plane, byte page, byte usage, out KEYTYPE keyType, out KEYATTRIBUTE keyAttribute, out KEYMODIFIER modifier, out byte value)
        {
            GetDefaultKey(0, plane, page, usage, out keyType, out keyAttribute, out modifier, out value);
        }

        /// <summary>
        /// This method retrieves the current plane's key as specified for
        /// the specified keyboard module's default mapping.
        /// </summary>
        public static void GetDefaultKey(byte keyBd, PLANES plane, byte page, byte usage, out KEYTYPE keyType, out KEYATTRIBUTE keyAttribute, out KEYMODIFIER modifier, out byte value)
        {
            byte key;
            byte attrib;
            byte mod;
            // Reads the driver's default table, not the current mapping, so remaps made with
            // SetKey do not show here.
            Imported.GetDefaultKeyEx(keyBd, (byte)plane, page, usage, out key, out attrib, out mod, out value);
            HandlePossibleError(Marshal.GetLastWin32Error());
            keyType = (KEYTYPE)key;
            keyAttribute = (KEYATTRIBUTE)attrib;
            modifier = (KEYMODIFIER)mod;
        }

        /// <summary>
        /// This method resets a singe key back to its default values.
        /// This will have no effect if the key has not been remapped.
        /// </summary>
        public static void ResetKey(PLANES plane, byte page, byte usage)
        {
            ResetKey(0, plane, page, usage);
        }

        /// <summary>
        /// This method resets a singe key back to its default values.
        /// This will have no effect if the key has not been remapped.
        /// for the specified keyboard module.
        /// </summary>
        public static void ResetKey(byte keyBd, PLANES plane, byte page, byte usage)
        {
            // Returns the one key on the given plane to its default. A key that was never remapped
            // is left as it is.
            Imported.ResetKeyEx(keyBd, (byte)plane, page, usage);
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method disables the keys for the plane specified on the
        /// specificied keyboard module.
        /// </summary>
        public static void DisableKey(PLANES plane, byte page, byte usage)
        {
            DisableKey(0, plane, page, usage);
        }

        /// <summary>
        /// This method disables the keys for the plane specified on the
        /// specificied keyboard module.
        /// </summary>
        public static void DisableKey(byte keyBd, PLANES plane, byte page, byte usage)
        {
            // Disabling works per plane. The same key on other planes keeps its mapping.
            Imported.DisableKeyEx(keyBd, (byte)plane, page, usage);
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method resets the keyboard to its default state.
        /// Basically a call to ResetKey() to all keys.
        /// </summary>
        public static void ResetAll()
        {
            // Clears every remap, but only through this driver entry point. It is not a loop over
            // ResetKey.
            Imported.ResetAll();
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method exports the default mapping to to specified filename in
        /// ANSI format.
        /// </summary>
        public static void ExportDefaultKeys(string filename)
        {
            ExportDefaultKeys(0, filename);
        }

        /// <summary>
        /// This method exports the default mapping to to specified filename in
        /// ANSI format for the specified keyboard module.
        /// </summary>
        public static void ExportDefaultKeys(byte keyBd, string filename)
        {
            int len = 0;
            // Passing a file name with a null buffer makes the driver write the mapping to that
            // file. The len is only a placeholder in this mode.
            Imported.ExportDefaultKeysEx(keyBd, filename, null, ref len);
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method exports the existing mapping to to specified filename in
        /// ANSI format.
        /// </summary>
        public static void ExportKeys(string filename)
        {
            ExportKeys(0, filename);
        }

        /// <summary>
        /// This method exports the existing mapping to to specified filename in
        /// ANSI format for the specified keyboard module.
        /// </summary>
        public static void ExportKeys(byte keyBd, string filename)
        {
            int len = 0;
            // This writes only the current remaps. The complete default table comes from
            // ExportDefaultKeys.
            Imported.ExportKeysEx(keyBd, filename, null, ref len);
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method nports a file that contains keyboard mappings.
        /// If additive is set to false, any keys currently mapped to none
        /// default values get reset.
        /// </summary>
        public static void ImportKeys(string str, bool additive)
        {
            ImportKeys(0, str, additive);
        }

        /// <summary>
        /// This method imports a file that contains keyboard mappings.
        /// If additive is set to false, any keys currently mapped to none
        /// default values get reset.
        /// For the specified keyboard module.
        /// </summary>
        public static void ImportKeys(byte keyBd, string str, bool additive)
        {
            // The str argument is passed to the driver unchanged. With additive false, existing
            // remaps are reset before the import.
            Imported.ImportKeysEx(keyBd, str, additive);
            HandlePossibleError(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// This method determines if a key exists for the plane and usage
        /// </summary>
        public static bool KeyExists(PLANES plane, byte page, byte usage)
        {
            return KeyExists(0, plane, page, usage);
        }

        /// <summary>
        /// This method determines if a key exists for the plane and usage
        /// for the specified keyboard module.
        /// </summary>
        public static bool KeyExists(byte keyBd, PLANES plane, byte page, byte usage)
        {
            bool retval;
            // The driver writes the result into retval. If the call fails, HandlePossibleError
            // throws before the value is returned.
            Imported.KeyExistsEx(keyBd, (byte)plane, page, usage, out retval);
            HandlePossibleError(Marshal.GetLastWin32Error());
            return retval;
        }

        /// <summary>
        /// This method determines if a key's default mapping exists
        /// for the plane and usage requested
        /// </summary>
        public static bool KeyDefaultExists(PLANES plane, byte page, byte usage)
        {
            return KeyDefaultExists(0, plane, page, usage);
        }

        /// <summary>
        /// This method determines if a key's default mapping exists
        /// for the plane and usage requested for the specified keyboard module.
        /// </summary>
        public static bool KeyDefaultExists(byte keyBd, PLANES plane, byte page, byte usage)
        {
            bool retval;
            // Tests the default table, not the current remap state, for the given plane and usage.
            Imported.KeyDefaultExistsEx(keyBd, (byte)plane, page, usage, out retval);
            HandlePossibleError(Marshal.GetLastWin32Error());
            return retval;
        }

		#endregion


		#region INTERNAL_METHODS
        /// <summary>
        /// Turns the last Win32 error of a driver call into a KeyboardRemapException. A code of 0
        /// means success and returns at once, so every wrapper calls this right after its native
        /// call, before any other P/Invoke can overwrite the last error.
        /// </summary>
        internal static void HandlePossibleError(int errorCode)
        {
            if (errorCode == 0) return;
            // The system text is written into a 512-character buffer, and the capacity is passed
            // as its length. A message that fails to format leaves the buffer empty, and the
            // exception is still thrown, with an empty message.
            StringBuilder errorStr = new StringBuilder(512);
            const string module = null;
            const uint LANG_NEUTRAL = 0;
            const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;
            // FormatMessageW is itself a P/Invoke, but the message id passed is read again from
            // GetLastWin32Error rather than taken from errorCode. It is still the driver's code
            // only because nothing runs in between; any call added before this line would change
            // which message is looked up.
            Imported.FormatMessageW(FORMAT_MESSAGE_FROM_SYSTEM, 
                IntPtr.Zero,
                (uint)Marshal.GetLastWin32Error(), LANG_NEUTRAL, errorStr, 
                (uint)errorStr.Capacity, module);
            // The message text comes from the system table, but the code kept in the exception is
            // always the original errorCode.
            throw new KeyboardRemapException(errorStr.ToString(), errorCode);
        }
    #endregion
	}

    /// <summary>
    /// This class encapsulates errors that can occur during keyboard remapping.
    /// </summary>
    public class KeyboardRemapException : Exception
    {
        /// <summary>
        /// Create a new exception.
        /// </summary>
        /// <param name="errorStr"></param>
        /// <param name="errorCode"></param>
        public KeyboardRemapException(string errorStr, int errorCode) : base(errorStr)
        {
            // HResult carries the raw Win32 error code, not an HRESULT built from it, so callers
            // compare it against plain Win32 error numbers.
            this.HResult = errorCode;
        }
    }

    /// <summary>
    /// Every import sets SetLastError = true. Without it Marshal.GetLastWin32Error would not
    /// reflect the driver's failure, and HandlePossibleError would never throw.
    /// </summary>
    class Imported
    {

        /// <summary>
        /// The native int return values are ignored throughout this wrapper. Success or failure is
        /// judged only from the last Win32 error.
        /// </summary>
        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int SetKeyEx(byte keyBd, byte plane, byte page,
            byte usage, byte keyType, byte keyAttribute, byte keyModifier, byte value);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int GetKeyEx(byte keyBd, byte plane, byte page,
            byte usage, out byte keyType, out byte keyAttribute, out byte keyModifier, out byte value);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int GetDefaultKeyEx(byte keyBd, byte plane, byte page,
            byte usage, out byte keyType, out byte keyAttribute, out byte keyModifier, out byte value);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int DisableKeyEx(byte keyBd, byte plane, byte page, byte usage);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int ResetKeyEx(byte keyBd, byte plane, byte page, byte usage);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int ResetAll();

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int ExportKeysEx(byte keyBd, string fileName, StringBuilder str, ref int len);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int ExportDefaultKeysEx(byte keyBd, string fileName, StringBuilder str, ref int len);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int ImportKeysEx(byte keyBd, string str, bool additive);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int GetKeyboardNotify(out bool enabled);

        [DllImport("KBDTools.CPL", SetLastError=true)]
        internal static extern int SetKeyboardNotify(bool enable);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int GetKeyboardIDEx(byte keyBd, StringBuilder str, ref int len);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int GetVersion(out ushort major, out ushort minor, out ushort build, out ushort revision);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int KeyExistsEx(byte keyBd, byte plane, byte page, byte usage, out bool result);

        [DllImport("KBDTools.CPL", SetLastError = true)]
        internal static extern int KeyDefaultExistsEx(byte keyBd, byte plane, byte page, byte usage, out bool result);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern int FormatMessageW(uint flags, IntPtr source, uint messageId, uint language, StringBuilder s, uint len, String format);
    }

	#region ENUMERATIONS
    /// <summary>
    /// This enumeration defines the different types of keys
    /// </summary>
    public enum KEYTYPE : int
    {
        /// <summary>
        /// Normal key
        /// </summary>
        Normal = 0,

        /// <summary>Plane shift key
        /// </summary>
        PlaneShift,

        /// <summary>
        /// Named Event
        /// </summary>
        NamedEvent,

        /// <summary>
        /// Multi key key (Hot key)
        /// </summary>
        Multikey = 0x4,

        /// <summary>
        /// Modifier key
        /// </summary>
        Modifier = 0x8,

        /// <summary>
        /// Application Launch key
        /// </summary>
        AppLaunch = 0x10,

        /// <summary>
        /// Rotate key
        /// </summary>
        Rotate = 0x40
    };

    /// <summary>
    /// This enumeration defines the different attributes of keys
    /// </summary>
    [Flags]
    public enum KEYATTRIBUTE : int
    {
        /// <summary>
        /// Normal
        /// </summary>
        None = 0x0,

        ///<summary>
        /// Sets the Extended bit in a keyboard event
        ///</summary>
        Extended = 0x1,

        /// <summary>
        /// Do not generate a keyboard repeat message when the key is held down. 
        /// A keyboard event is still sent if using Keyboard Event 
        /// notification, it is just not a repeated event
        /// </summary>
        NoRepeat = 0x2,

        /// <summary>
        /// Disable message if using Named Event notification 
        /// (no effect if Keyboard Event notification is being used)
        /// </summary>
        Silent = 0x4,

        /// <summary>
        /// The Key Type must be Normal if this is set, 
        /// and the wParam is a virtual key as defined in Win32 
        /// </summary>
        VKEY = 0x8,

        /// <summary>
        /// The key is no operation, nothing is sent 
        /// </summary>
        NOOP = 0x10,

        /// <summary>
        /// The character is sent shifted by default 
        /// </summary>
        Shifted = 0x20,

        /// <summary>
        /// The character is sent as a standalone key press
        /// (that is, when * then A are pressed in sequence, 
        /// they are therefore sent as * followed by A)
        /// </summary>
        NoChord = 0x40
    }

    /// <summary>
    /// This enumeration defines the different modifiers that 
    /// one can apply to keys.
    /// </summary>
    [Flags]
    public enum KEYMODIFIER : int
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Use the modifier only once; i.e. once pressed, the modifier is
        /// automatically released after the first key is pressed.
        /// This may also be called select once for OFF
        /// </summary>
        StickyOnce = 0x1,

        /// <summary>
        ///  Use the shift and hold the shift until the shift is pressed again. 
        /// This may also be called select must for OFF
        /// </summary>
        StickyPersist = 0x2,

        /// <summary>
        /// Use the modifier until it is pressed again; i.e. once pressed, 
        /// the modifier remains "latched" until the modifier is pressed again.
        /// This may also be called select toggle
        /// </summary>
        StickyLock = 0x4,

        /// <summary>
        /// Normal Intermec LED settings: set the system LED
        /// </summary>
        LED1 = 0x10,

        /// <summary>
        /// Normal Intermec LED settings: 
        /// set the battery LED
        /// </summary>
        LED2 = 0x20,

        /// <summary>
        /// Normal Intermec LED settings:
        /// set the alt LED
        /// </summary>
        LED3 = 0x40,

    }

    /// <summary>
    /// The supported planes for the default CN3/4 keyboard mapping:
    ///</summary>
    public enum PLANES : int
    {
        /// <summary>
        /// Normal one tap keys
        /// </summary>
        Normal = 0x0,

        /// <summary>
        /// Orange/Yellow planeshift
        /// </summary>
        Orange,

        /// <summary>
        /// Green planeShfit
        /// </summary>
        Green

    }
	#endregion
}
