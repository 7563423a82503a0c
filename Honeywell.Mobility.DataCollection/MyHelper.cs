using System;

namespace Honeywell.Mobility.DataCollection
{
    /// <summary>
    /// Codes of the library's own failures, beside those the scanner DLL returns.
    /// </summary>
    internal enum CustomDllErrorValues
    {
        OPEN_DLL_ERROR = -1,
        NO_INIT_OR_DISPOSING = -2,
        MISMATCH_PORTS = -3,
        GET_NEXT_PORT_ERROR = -4,
        // The DLL's code for a barcode larger than the reader's buffer (ERROR_INSUFFICIENT_BUFFER).
        COM_INSUF_BUFSIZE = 122,
    }

    internal static class MyHelper
    {
        /// <summary>
        /// The result code of the last call.
        /// </summary>
        internal static int BCResult { get; set; }

        /// <summary>
        /// The range check of an argument: reports a value outside min..max; the caller goes on.
        /// </summary>
        internal static bool TestValues(int value, int min, int max, string name)
        {
            if (value >= min && value <= max)
                return true;
            System.Diagnostics.Trace.WriteLine(name + ": " + value + " is not in " + min + ".." + max);
            return false;
        }
    }
}
