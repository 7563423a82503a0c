// Example for the 011 library: remap a key, read it back, export and import the mappings.
using System;
using Intermec.Device;

class Program
{
    static void Main()
    {
        Console.WriteLine("Driver " + KeyboardRemap.Version + ", keyboard " + KeyboardRemap.KeyboardID);
        // The A key (HID page 7, usage 4) sends F5 on the orange plane.
        KeyboardRemap.SetKey(PLANES.Orange, 7, 4, KEYTYPE.Normal, KEYATTRIBUTE.VKEY, KEYMODIFIER.None, 0x74);
        KeyboardRemap.GetKey(PLANES.Orange, 7, 4, out KEYTYPE type, out KEYATTRIBUTE attr, out KEYMODIFIER mod, out byte value);
        Console.WriteLine("Orange A: " + type + ", " + attr + ", " + mod + ", value 0x" + value.ToString("X2"));
        string mappings = KeyboardRemap.Keys;
        Console.WriteLine("Exported:\n" + mappings);
        KeyboardRemap.ResetAll();
        Console.WriteLine("After ResetAll, orange A exists: " + KeyboardRemap.KeyExists(PLANES.Orange, 7, 4));
        KeyboardRemap.Keys = mappings;
        Console.WriteLine("After import, orange A exists: " + KeyboardRemap.KeyExists(PLANES.Orange, 7, 4));
        try
        {
            KeyboardRemap.ResetKey((PLANES)9, 7, 4);
        }
        catch (KeyboardRemapException e)
        {
            Console.WriteLine("Invalid plane: " + e.Message + " (" + e.HResult + ")");
        }
        KeyboardRemap.ResetAll();
    }
}
