/*
 * Binds each ITCSCAN_* entry point of the native scanner library to a static extern method, with
 * no managed logic of its own. Every method returns the library's int result code. All of them
 * take an int handle except the two that decode a message pointer, which take an IntPtr instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Honeywell.Mobility.DataCollection
{
    /// <summary>
    /// The entry points of the scanner DLL, as BarcodeReader calls them.
    /// </summary>
    internal static class DllImportWrapper
    {
        /// <summary>
        /// The library is located by the platform loader when the first of these methods is called,
        /// not when the class loads; if it cannot be found, that call throws DllNotFoundException.
        /// </summary>
        private const string SCANNER_DLL = "ITCScan.dll";

        /// <summary>
        /// Parameters declared ref, such as handle, are passed as pointers that the native side
        /// writes through. A StringBuilder is passed as a buffer that the native side fills, so its
        /// capacity must cover what is written into it.
        /// </summary>
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_Open(ref int handle, StringBuilder deviceName, uint bufferSize);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_Close(int handle);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetBarcodeMessage(int handle, ref int messageType, ref int messageData);
        /// <summary>
        /// The byte array is pinned for the call, so bytes the native side writes land directly in
        /// data; dataLength, as a ref int, lets the native side report how many it used.
        /// </summary>
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetScannedDataValues(IntPtr message, byte[] data, ref int dataLength, ref int dataType,
            ref int symbologyId, StringBuilder symbologyName, ref int portId, StringBuilder portName, StringBuilder deviceType);
        /// <summary>
        /// Declared unsafe because portId and portStateId are raw int pointers rather than ref
        /// parameters; callers need an unsafe context, and the assembly must be compiled with
        /// unsafe code allowed.
        /// </summary>
        [DllImport(SCANNER_DLL)]
        internal static extern unsafe int ITCSCAN_GetNotificationValues(IntPtr message, int* portId, StringBuilder portName,
            StringBuilder deviceType, int* portStateId, StringBuilder portStateName);
        /// <summary>
        /// The managed bool is marshaled by default as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_SetPostRead(int handle, bool postRead);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetNumPorts(int handle, ref int numPorts);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetFirstPortID(int handle, ref int portId);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetNextPortID(int handle, ref int portId);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetPortDetail(int handle, int portId, StringBuilder deviceType, StringBuilder portName,
            ref int portStateId, StringBuilder portStateName);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_SetPortState(int handle, int portId, int portState);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetPortStateString(int handle, int portId, ref int portStateId, StringBuilder portStateName);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetPortDeviceType(int handle, int portId, StringBuilder deviceType);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetPortName(int handle, int portId, StringBuilder portName);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_SetPortDeviceType(int handle, int portId, StringBuilder deviceType);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_SetConfigInfo(int handle, byte[] command, int commandSize);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_GetConfigInfo(int handle, byte[] command, int commandSize, byte[] reply, ref int replySize);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_ControlCommandSettings(int handle, byte[] command, int commandSize);
        [DllImport(SCANNER_DLL)]
        internal static extern int ITCSCAN_StatusReadCommand(int handle, byte[] command, int commandSize, byte[] reply, ref int replySize);
    }
}
