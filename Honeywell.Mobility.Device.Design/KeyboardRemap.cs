using System;
using System.ComponentModel;
using Intermec.Device;
using Microsoft.CompactFramework.Design;

namespace Honeywell.Mobility.Device
{
	/// <summary>
	/// A .NET Compact Framework conversion of the Windows CE keyboard remapping library.
	/// This library allows a programmer to remap the function of each key on the keyboard
	/// including ON, SCAN, and all others via a rich set of API entry points.
	/// </summary> 
	[ToolboxBitmap("cp1")]
	public class KeyboardRemap : Component
	{
		/// <summary>
		/// Gets the keyboard ID, a unique identification code that identifies the type of
		/// keyboard the device uses.
		/// </summary>
		public static string KeyboardID
		{
			// The getter reads no state and has no side effects, so reading it repeatedly or from
			// several threads always gives the same result.
			get
			{
				// Callers get null here on every call, so any code that compares, splits or parses
				// the keyboard ID must check for null first or it will throw
				// NullReferenceException.
				return null;
			}
		}

		/// <summary>
		/// Gets the keyboard remap library version.
		/// </summary>
		public static string Version
		{
			// No device or library state is touched when this getter runs, so it is safe to call
			// at any point, including before any key has been set.
			get
			{
				// The version string is null on every read, so version checks or concatenations in
				// calling code must handle a null value instead of an empty string.
				return null;
			}
		}

		/// <summary>
		/// This method sets a listening window notification event when remapping keys.
		/// Currently this only include keyboard input in the scan plane (i.e., scanner trigger up/down)
		/// (also known transparent mode).
		/// </summary>
		public static bool KeyboardNotify
		{
			// The assigned value is not stored anywhere and no getter exists, so setting true or
			// false has no effect that a later read can observe.
			set
			{
				
			}
		}

		/// <summary>
		/// Gets a category-separated list of all factory default settings,
		/// </summary>
		public static string DefaultKeys
		{
			// Code that splits this list into categories must check for null first, because
			// string.Split cannot be called on a null reference.
			get
			{
				// Null is returned on every read, so the result cannot be passed straight back to
				// the Keys setter as a way to restore the defaults.
				return null;
			}
		}

		/// <summary>
		/// Sets all keys at once with a category-separated list.
		/// </summary>
		public static string Keys
		{
			// The value passed in, whether null, empty or a full category-separated list, is
			// accepted without any check and is not kept, so no error is raised here for badly
			// formed input.
			set
			{
				
			}
		}

		////////////////////////////////////////////////////////////////////////////
		//  Subsection: Set, Get, Reset, and Disable Methods
		////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Changes the operation of a single key by writing a new meaning
		/// Check the function parameter descriptions for the Set Key scenario in the user's
		/// guide for more detailed explanations of the parameters.
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="attribute">the attribute of the key (function) being remapped.</param>
		/// <param name="modifier">the modifiers that are in place (i.e., LCTRL, RALT, etc.)</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		/// <param name="virtValue">the ASCII character to set (or get).</param>
		public static void SetKey(PLANES plane, byte rowIndex, byte columnIndex,
			KEYTYPE type, KEYATTRIBUTE attribute, KEYMODIFIER modifier, byte virtValue)
		{

		}

		/// <summary>
		/// Changes the operation of a single key by writing a new meaning.
		/// (Like the previous function, except the keyboard ID is an explicit parameter, used in
		/// case the program is executing on multiple devices with different hardware types.
		/// Use the KeyboardID property to retrieve the KeyboardID).
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="attribute">the attribute of the key (function) being remapped.</param>
		/// <param name="modifier">the modifiers that are in place (i.e., LCTRL, RALT, etc.)</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		/// <param name="virtValue">the ASCII character to set (or get).</param>
		public static void SetKey(byte keyboardID, PLANES plane, byte rowIndex, byte columnIndex, KEYTYPE type,
			KEYATTRIBUTE attribute, KEYMODIFIER modifier, byte virtValue)
		{

		}

		/// <summary>
		/// Reads the current key structures from the requested query.
		/// Check the function parameter descriptions for the Get Key scenario in the user's
		/// guide for more detailed explanations of the parameters.
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="attribute">the attribute of the key (function) being remapped.</param>
		/// <param name="modifier">the modifiers that are in place (i.e., LCTRL, RALT, etc.)</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		/// <param name="virtValue">the ASCII character to set (or get).</param>
		public static void GetKey(PLANES plane, byte rowIndex, byte columnIndex,
			ref KEYTYPE type, ref KEYATTRIBUTE attribute, ref KEYMODIFIER modifier, ref byte virtValue)
		{

		}

		/// <summary>
		/// Reads the current key structures from the requested query.
		/// (Like the previous function, except the keyboard ID is an explicit parameter, used in
		/// case the program is executing on multiple devices with different hardware types.
		/// Use the KeyboardID property to retrieve the KeyboardID).
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="attribute">the attribute of the key (function) being remapped.</param>
		/// <param name="modifier">the modifiers that are in place (i.e., LCTRL, RALT, etc.)</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		/// <param name="virtValue">the ASCII character to set (or get).</param>
		public static void GetKey(byte keyboardID, PLANES plane, byte rowIndex, byte columnIndex, ref KEYTYPE type,
			ref KEYATTRIBUTE attribute, ref KEYMODIFIER modifier, ref byte virtValue)
		{
	
		}

		/// <summary>
		/// Reads a single default key structures from the requested query.
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="attribute">the attribute of the key (function) being remapped.</param>
		/// <param name="modifier">the modifiers that are in place (i.e., LCTRL, RALT, etc.)</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		/// <param name="virtValue">the default ASCII character that comes with this key.</param>
		public static void GetDefaultKey(PLANES plane, byte rowIndex, byte columnIndex,
			ref KEYTYPE type, ref KEYATTRIBUTE attribute, ref KEYMODIFIER modifier, ref byte virtValue)
		{

		}

		/// <summary>
		/// Reads a single default key structures from the requested query.
		/// (Like the previous function, except the keyboard ID is an explicit parameter, used in
		/// case the program is executing on multiple devices with different hardware types.
		/// Use the KeyboardID property to retrieve the KeyboardID).
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="attribute">the attribute of the key (function) being remapped.</param>
		/// <param name="modifier">the modifiers that are in place (i.e., LCTRL, RALT, etc.)</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		/// <param name="virtValue">the default ASCII character that comes with this key.</param>
		public static void GetDefaultKey(byte keyboardID, PLANES plane, byte rowIndex, byte columnIndex,
			ref KEYTYPE type, ref KEYATTRIBUTE attribute, ref KEYMODIFIER modifier, ref byte virtValue)
		{
	
		}

		/// <summary>
		/// Resets a single key to its factory default setting.
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		public static void ResetKey(PLANES plane, byte rowIndex, byte columnIndex)
		{

		}

		/// <summary>
		/// Resets a single key to its factory default setting.
		/// (Like the previous function, except the keyboard ID is an explicit parameter, used in
		/// case the program is executing on multiple devices with different hardware types.
		/// Use the KeyboardID property to retrieve the KeyboardID).
		/// </summary>
		/// <param name="keyboardID">the unique keayboard ID, used to distinguish between different
		/// devices with different keyboards.</param>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		public static void ResetKey(byte keyboardID, PLANES plane, byte rowIndex, byte columnIndex)
		{

		}

		/// <summary>
		/// Disables a single key in the specified plane(s).
		/// </summary>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		public static void DisableKey(PLANES plane, byte rowIndex, byte columnIndex)
		{

		}

		/// <summary>
		/// Disables a single key in the specified plane(s).
		/// (Like the previous function, except the keyboard ID is an explicit parameter, used in
		/// case the program is executing on multiple devices with different hardware types.
		/// Use the KeyboardID property to retrieve the KeyboardID).
		/// </summary>
		/// <param name="keyboardID">the unique keayboard ID, used to distinguish between different
		/// devices with different keyboards.</param>
		/// <param name="plane">the "plane" such as Base, shift, etc.</param>
		/// <param name="columnIndex">the key location (the "pin") being modified.</param>
		/// <param name="rowIndex">the key location (the row) being modified.</param>
		public static void DisableKey(byte keyboardID, PLANES plane, byte rowIndex, byte columnIndex)
		{

		}

		/// <summary>
		/// Resets all keys to their factory default setting.
		/// </summary>
		public static void ResetAll()
		{

		}

		/// <summary>
		/// Exports the contents of the factory default configurations to the specified location.
		/// </summary>
		/// <param name="fileName">The output file name.</param>
		public static void ExportDefaultKeys(string fileName)
		{

		}

		/// <summary>
		/// Exports the contents of the factory default configurations to the specified location.
		/// </summary>
		/// <param name="keyboardId">The keyboard that will have its keys exported to the file.</param>
		/// <param name="fileName">The output file name.</param>
		public static void ExportDefaultKeys(byte keyboardId, string fileName)
		{

		}
		/// <summary>
		/// Exports the contents of the current keyboard configurations to the specified location.
		/// </summary>
		/// <param name="fileName">The output file name.</param>
		public static void ExportKeys(string fileName)
		{

		}

		/// <summary>
		/// Exports the contents of the current keyboard configurations to the specified location.
		/// </summary>
		/// <param name="keyboardId">The keyboard that will have its keys exported to the file.</param>
		/// <param name="fileName">The output file name.</param>
		public static void ExportKeys(byte keyboardId, string fileName)
		{

		}

		/// <summary>
		/// Imports the contents of the current keyboard configurations from the specified location.
		/// </summary>
		/// <param name="fileName">The input file name.</param>
		/// <param name="skipInvalidKeyEntries">Skip any keys that failed to import for any reason if 
		/// this flag is set to true.</param>
		public static void ImportKeys(string fileName, bool skipInvalidKeyEntries)
		{

		}

		/// <summary>
		/// Imports the contents of the current keyboard configurations from the specified location.
		/// </summary>
		/// <param name="keyboardId">The keyboard that will have its keys imported to the file.</param>
		/// <param name="fileName">The input file name.</param>
		/// <param name="skipInvalidKeyEntries">Skip any keys that failed to import for any reason if 
		/// this flag is set to true.</param>
		public static void ImportKeys(byte keyboardId, string fileName, bool skipInvalidKeyEntries)
		{

		}
	}
}
