using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace Honeywell.Mobility.Communication.Serial
{
    /// <summary>
    /// Static wrappers over the line-printer driver's native serial calls. Every wrapper turns a
    /// failed call into a SerialPortException that carries the last Win32 error and the failing
    /// call's MethodIdentification, so callers only need to catch one type.
    /// </summary>
    public class SerialPort
    {
        #region PInvoke Portion
        #region Constants
        /// <summary>
        /// Handle value CreateFile returns on failure; CreateFile compares its result against it
        /// and throws if they match.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1; // used to check for any errors
#endregion

        #region Structures
        /// <summary>
        /// Field order and the all-int types have to stay as they are, because the struct is passed
        /// by reference straight to the native timeout calls.
        /// </summary>
        public struct COMMTIMEOUTS
        {
            public int ReadIntervalTimeout;
            public int ReadTotalTimeoutMultiplier;
            public int ReadTotalTimeoutConstant;
            public int WriteTotalTimeoutMultiplier;
            public int WriteTotalTimeoutConstant;
        }

        /// <summary>
        /// Layout of the native device-control block. The two flag bytes and the reserved ushort
        /// hold the packed bit fields that the SetDCBFlags methods edit. The private reserved
        /// fields keep every later field at its native offset, so none of them may be removed or
        /// reordered.
        /// </summary>
        public struct DCB
        {
            /// <summary>
            /// SetCommState and GetCommState fill this in from Marshal.SizeOf before each call, so
            /// callers need not set it.
            /// </summary>
            public int DCBlength;
            public int BaudRate;
            public byte Flags1;
            public byte Flags2;
            /// <summary>
            /// Unused padding after the two flag bytes. It keeps XonLim and the fields after it at
            /// their native offsets.
            /// </summary>
            ushort fdummy2;
            ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            ushort wReserved1;
        }

        #endregion

        #region Enumerators
                /// <summary>
                /// Records which native call failed. SerialPortException.MethodName maps each value
                /// to a name, so a new value here also needs a case there, or MethodName returns an
                /// empty string.
                /// </summary>
                public enum MethodIdentification
                {
                    SetCommTimeouts = 0,
                    GetCommTimeouts = 1,
                    SetCommState = 2,
                    GetCommState = 3,
                    EscapeCommFunction = 4,
                    WriteFile = 5,
                    ReadFile = 6,
                    CreateFile = 7,
                    CloseHandle = 8,
                    RegisterDevice = 9,
                    DeviceIoControl = 10,
                    DeregisterDevice = 11
                };

                /// <summary>
                /// NoChange is not tested by the on/off setters. Any value other than On, including
                /// NoChange, clears the bit.
                /// </summary>
                public enum DCBFlagsOnOffValues : byte
                {
                    Off = 0,
                    On = 1,
                    NoChange = 0xff
                };

                /// <summary>
                /// Two-bit value stored in bits 4-5 of Flags1. DTR_NoChange leaves those bits as
                /// they are.
                /// </summary>
                public enum DCBFlagsDTRValues
                {
                    DTR_CONTROL_DISABLE = 0,
                    DTR_CONTROL_ENABLE = 1,
                    DTR_CONTROL_HANDSHAKE = 2,
                    DTR_NoChange = 0xff
                };

                /// <summary>
                /// Two-bit value stored in bits 4-5 of Flags2. RTS_NoChange leaves those bits as
                /// they are.
                /// </summary>
                public enum DCBFlagsRTSValues
                {
                    RTS_CONTROL_DISABLE = 0,
                    RTS_CONTROL_ENABLE = 1,
                    RTS_CONTROL_HANDSHAKE = 2,
                    RTS_CONTROL_TOGGLE = 3,
                    RTS_NoChange = 0xff
                }

                public enum EscapeCommFunctionFlags
                {
                    SETXOFF = 1,
                    SETXON = 2,
                    SETRTS = 3,
                    CLRRTS = 4,
                    SETDTR = 5,
                    CLRDTR = 6,
                    RESTDEV = 7,
                    SETBREAK = 8,
                    CLRBREAK = 9
                }

                /// <summary>
                /// GENERIC_READ needs unchecked because 0x80000000 does not fit in a signed int.
                /// </summary>
                [Flags]
                public enum DWDESIREDACCESS_VALUES
                {
                    GENERIC_READ = unchecked((int)0x80000000),
                    GENERIC_WRITE = 0x40000000
                }

                [Flags]
                public enum DWSHAREMODE_VALUES
                {
                    FILE_SHARE_READ = 0x00000001,
                    FILE_SHARE_WRITE = 0x00000002,
                    FILE_SHARE_DELETE = 0x00000004
                }

                public enum DWCREATIONDISPOSTION_VALUES
                {
                    CREATE_NEW = 1,
                    CREATE_ALWAYS = 2,
                    OPEN_EXISTING = 3,
                    OPEN_ALWAYS = 4,
                    TRUNCATE_EXISTING = 5
                }

                [Flags]
                public enum DWFLAGSANDATTRIBUTES_VALUES
                {
                    FILE_ATTRIBUTE_READONLY = 0x00000001,
                    FILE_ATTRIBUTE_HIDDEN = 0x00000002,
                    FILE_ATTRIBUTE_SYSTEM = 0x00000004,
                    FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
                    FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
                    FILE_ATTRIBUTE_NORMAL = 0x00000080,
                    /// <summary>
                    /// Same unchecked cast as GENERIC_READ, because the top bit is set.
                    /// </summary>
                    FILE_FLAG_WRITE_THROUGH = unchecked((int)0x80000000),
                    FILE_FLAG_OVERLAPPED = 0x40000000,
                    FILE_FLAG_RANDOM_ACCESS = 0x10000000
                }

                #endregion

        #region PInvoked Functions


        /// <summary>
        /// PInvoke SetCommTimeouts. See msdn for full documentation.
        /// </summary>
        /// <param name="Handle">Handle to comm port serial device</param>
        /// <param name="TimeOuts">A struct containing the time out values</param>
        /// <returns>Returns true if no error, else returns false.</returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "SetCommTimeouts_Interop")]
        static extern int SetCommTimeouts_Interop(int Handle, ref COMMTIMEOUTS TimeOuts);

        /// <summary>
        /// PInvoke GetCommTimeouts. See msdn for full documentation.
        /// </summary>
        /// <param name="Handle">Handle to comm port serial device</param>
        /// <param name="TimeOuts">A struct containing the time out values</param>
        /// <returns>Returns true if no error, else returns false.</returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "GetCommTimeouts_Interop")]
        static extern int GetCommTimeouts_Interop(int Handle, ref COMMTIMEOUTS TimeOuts);

        /// <summary>
        /// PInvoke SetCommState. See msdn for full documentation.
        /// </summary>
        /// <param name="Handle">Handle to comm port serial device</param>
        /// <param name="dcb">A struct containing the DCB</param>
        /// <returns>Returns true if no error, else returns false.</returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "SetCommState_Interop")]
        static extern int SetCommState_Interop(int Handle, ref DCB dcb);


        /// <summary>
        /// PInvoke GetCommState. See msdn for full documentation.
        /// </summary>
        /// <param name="Handle">Handle to comm port serial device</param>
        /// <param name="dcb">A struct containing the DCB</param>
        /// <returns>Returns true if no error, else returns false.</returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "GetCommState_Interop")]
        static extern int GetCommState_Interop(int Handle, ref DCB dcb);

        /// <summary>
        /// PInvoke EscapeCommFunction. See msdn for full documentation.
        /// </summary>
        /// <param name="Handle">Handle to comm port serial device</param>
        /// <param name="Flag">TheControl to be set on the device</param>
        /// <returns>Returns true if no error, else returns false.</returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "EscapeCommFunction_Interop")]
        static extern int EscapeCommFunction_Interop(int Handle, int Flag);
                
        /// <summary>
        /// PInvoke WriteFile. See msdn for full documentation.
        /// </summary>
        /// <param name="hFile">An open file handle</param>
        /// <param name="lpBuffer">A pointer to the buffer containing the data to be</param>
        /// <param name="nNumberOfBytesToWrite">The number of bytes to be written to the file or I/O device.</param>
        /// <param name="lpNumberOfBytesWritten">A pointer to the variable that receives the number of bytes written when using a synchronous hFile parameter.</param>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "WriteFile_Interop")]
        static extern int WriteFile_Interop(
            int hFile,
            byte[] lpBuffer,
            int nNumberOfBytesToWrite,
            ref int lpNumberOfBytesWritten,
            int lpOverlapped);

        /// <summary>
        /// PInvoke ReadFile. See msdn for full documentation.
        /// </summary>
        /// <param name="hFile">A handle to the device (for example, a file, file stream, physical disk, volume, console buffer, tape drive, socket, communications resource, mailslot, or pipe).</param>
        /// <param name="lpBuffer">
        /// A pointer to the buffer that receives the data read from a file or device.
        /// This buffer must remain valid for the duration of the read operation.</param>
        /// <param name="nNumberOfBytesToRead">The maximum number of bytes to be read.</param>
        /// <param name="lpNumberOfBytesRead">A pointer to the variable that receives the number of bytes read when using a synchronous hFile parameter.</param>
        /// <param name="lpOverlapped">
        /// A pointer to an OVERLAPPED structure is required if the hFile parameter was opened with FILE_FLAG_OVERLAPPED,
        /// otherwise it can be NULL.
        /// </param>
        /// <returns>
        /// Returns TRUE if the function succeeds, or if the operation is queued and an OVERLAPPED structure specifies an event.
        /// To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "ReadFile_Interop")]
        static extern int ReadFile_Interop(
            int hFile,
            byte[] lpBuffer,
            int nNumberOfBytesToRead,
            ref int lpNumberOfBytesRead,
            int lpOverlapped);


        /// <summary>
        /// No wrapper checks bufSize against buf.Length before this call; bufSize is passed by
        /// reference and both go to the native side as given.
        /// </summary>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "GetRawCommResponse_Interop")]
        static extern int GetRawCommResponse_Interop(
            int hFile,
            byte[] buf,
            ref int bufSize);



        /// <summary>
        /// PInvoke CreateFile. See msdn for full documentation.
        /// </summary>
        /// <returns>
        /// If the function succeeds, the return value is an open handle to the specified file.
        /// If a file does not exist, the return value is INVALID_HANDLE_VALUE.
        /// To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "CreateFile_Interop")]
        static extern int CreateFile_Interop(
            string lpFileName,
            int dwDesiredAccess,
            int dwShareMode,
            int lpSecurityAttributes,
            int dwCreationDisposition,
            int dwFlagsAndAttributes,
            int hTemplateFile);

        /// <summary>
        /// PInvoke CloseHandle. See msdn for full documentation.
        /// </summary>
        /// <param name="hObject">An open object handle.</param>
        /// <returns>If the function succeeds, the return value is TRUE.
        /// If the function fails, the return value is FALSE. To get extended error information, call GetLastError.</returns>
        [DllImport("LinePrtDll.dll", SetLastError = true, EntryPoint = "CloseHandle_Interop")]
        static extern int CloseHandle_Interop(
            int hObject);


        [DllImport("LinePrtDll.dll",CharSet=CharSet.Unicode, SetLastError = true, EntryPoint = "RegisterDevice_Interop")]
        static extern int RegisterDevice_Interop(
            string DeviceType,
            int Index,
            string ModulePathAndName,
            int Info);

        /// <summary>
        /// Declared as returning bool, unlike most imports here, which return int with 0 meaning
        /// failure.
        /// </summary>
        [DllImport("LinePrtDll.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "DeviceIoControl_Interop")]
        static extern bool DeviceIoControl_Interop
         (int DeviceHandle,
          int IoControlCode,
          string InBuffer,
          int InBufferSize,
          ref int OutBuffer, // this should be a void pointer
          int OutBufferSize,
          ref int BytesReturned,
          byte[] Overlapped
        );


        [DllImport("LinePrtDll.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "DeregisterDevice_Interop")]
        static extern bool DeregisterDevice_Interop(int DeviceHandle);


        #endregion

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfBinary(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            // Reads the old state before changing it so it can be returned. Bit 0 of Flags1 holds
            // this flag.
            DCBFlagsOnOffValues retval = ((dcb.Flags1 & 0x01) > 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;
            
            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags1 |= 0x01;

            }
            else
            {
                // Any value other than On clears the bit, so NoChange behaves like Off here.
                dcb.Flags1 &= 0xFE;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfParity(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags1 & 0x02) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags1 |= 0x02;
            }
            else
            {
                // As in the other on/off setters, NoChange falls into this branch and clears bit
                // 1.
                dcb.Flags1 &= 0xFD;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfOutxCtsFlow(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags1 & 0x04) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags1 |= 0x04;
            }
            else
            {
                // NoChange clears bit 2 as well, because only On is checked above.
                dcb.Flags1 &= 0xFB;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfOutxDsrFlow(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags1 & 0x08) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags1 |= 0x08;
            }
            else
            {
                // NoChange clears bit 3 as well.
                dcb.Flags1 &= 0xF7;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsDTRValues SetDCBFlagsfDtrControl(ref DCB dcb, DCBFlagsDTRValues val)
        {
            DCBFlagsDTRValues retval = DCBFlagsDTRValues.DTR_CONTROL_DISABLE;
            // The two DTR bits are read as one field. A bit pattern of 0x30 matches neither test
            // and is reported as DISABLE.
            if ((dcb.Flags1 & 0x30) == 0x10)
            {
                retval = DCBFlagsDTRValues.DTR_CONTROL_ENABLE;
            }
            if ((dcb.Flags1 & 0x30) == 0x20)
            {
                retval = DCBFlagsDTRValues.DTR_CONTROL_HANDSHAKE;
            }
            
            switch (val)
            {
                case DCBFlagsDTRValues.DTR_CONTROL_DISABLE:
                    // 0xCF clears both bits 4 and 5 before the new pattern is ORed in. Without
                    // that, for example, going from ENABLE (0x10) to HANDSHAKE would leave 0x30
                    // behind.
                    dcb.Flags1 &= 0xCF;
                    break;
                case DCBFlagsDTRValues.DTR_CONTROL_ENABLE:
                    dcb.Flags1 &= 0xCF;
                    dcb.Flags1 |= 0x10;
                    break;
                case DCBFlagsDTRValues.DTR_CONTROL_HANDSHAKE:
                    dcb.Flags1 &= 0xCF;
                    dcb.Flags1 |= 0x20;
                    break;
                // Any value outside the enum falls through the switch and also leaves Flags1
                // unchanged.
                case DCBFlagsDTRValues.DTR_NoChange:
                    break;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfDsrSensitivity(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags1 & 0x40) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags1 |= 0x40;
            }
            else
            {
                // NoChange clears bit 6 as well.
                dcb.Flags1 &= 0xBF;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfTXContinueOnXoff(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags1 & 0x80) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags1 |= 0x80;
            }
            else
            {
                // NoChange clears bit 7, the top bit of Flags1, as well.
                dcb.Flags1 &= 0x7F;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfOutX(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            // From here on, the flags live in Flags2, starting again at bit 0.
            DCBFlagsOnOffValues retval = ((dcb.Flags2 & 0x01) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags2 |= 0x01;
            }
            else
            {
                dcb.Flags2 &= 0xFE;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfInX(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags2 & 0x02) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags2 |= 0x02;
            }
            else
            {
                dcb.Flags2 &= 0xFD;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfErrorChar(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags2 & 0x04) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags2 |= 0x04;
            }
            else
            {
                dcb.Flags2 &= 0xFB;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfNull(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags2 & 0x08) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags2 |= 0x08;
            }
            else
            {
                dcb.Flags2 &= 0xF7;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsRTSValues SetDCBFlagsfRTSControl(ref DCB dcb, DCBFlagsRTSValues val)
        {
            DCBFlagsRTSValues retval = DCBFlagsRTSValues.RTS_CONTROL_DISABLE;
            // The four RTS states use all four patterns of bits 4-5 in Flags2, so every old value
            // is recognised.
            if ((dcb.Flags2 & 0x30) == 0x10)
            {
                retval = DCBFlagsRTSValues.RTS_CONTROL_ENABLE;
            }
            if ((dcb.Flags2 & 0x30) == 0x20)
            {
                retval = DCBFlagsRTSValues.RTS_CONTROL_HANDSHAKE;
            }
            if ((dcb.Flags2 & 0x30) == 0x30)
            {
                retval = DCBFlagsRTSValues.RTS_CONTROL_TOGGLE;
            }

            switch (val)
            {
                case DCBFlagsRTSValues.RTS_CONTROL_DISABLE:
                    // As with DTR, 0xCF clears bits 4-5 first, so for example TOGGLE (0x30)
                    // becomes ENABLE (0x10) and not 0x30 again.
                    dcb.Flags2 &= 0xCF;
                    break;
                case DCBFlagsRTSValues.RTS_CONTROL_ENABLE:
                    dcb.Flags2 &= 0xCF;
                    dcb.Flags2 |= 0x10;
                    break;
                case DCBFlagsRTSValues.RTS_CONTROL_HANDSHAKE:
                    dcb.Flags2 &= 0xCF;
                    dcb.Flags2 |= 0x20;
                    break;
                case DCBFlagsRTSValues.RTS_CONTROL_TOGGLE:
                    dcb.Flags2 &= 0xCF;
                    dcb.Flags2 |= 0x30;
                    break;
                case DCBFlagsRTSValues.RTS_NoChange:
                    break;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the individual values within the specified dcb's flag structure.
        /// </summary>
        /// <param name="dcb">the device control block to use</param>
        /// <param name="val">The value to set.</param>
        /// <returns>The old value of that flag</returns>
        public static DCBFlagsOnOffValues SetDCBFlagsfAbortOnError(ref DCB dcb, DCBFlagsOnOffValues val)
        {
            DCBFlagsOnOffValues retval = ((dcb.Flags2 & 0x40) != 0) ? DCBFlagsOnOffValues.On : DCBFlagsOnOffValues.Off;

            if (val == DCBFlagsOnOffValues.On)
            {
                dcb.Flags2 |= 0x40;
            }
            else
            {
                // NoChange clears bit 6 of Flags2 as well.
                dcb.Flags2 &= 0xBF;
            }
            return retval;
        }

        /// <summary>
        /// This function is used to set the communications time-out values for the indicated comm device .
        /// </summary>
        /// <param name="Handle">The interger value representing the open using serial port file handle.</param>
        /// <param name="TimeOuts">The COMMTIMEOUTS structure that is caried by reference.</param>
        public static void SetCommTimeouts(int Handle, ref COMMTIMEOUTS TimeOuts)
        {
            try
            {
                // The native call returns 0 on failure, and the error code is read right away
                // through SetLastError = true.
                if (SetCommTimeouts_Interop(Handle, ref TimeOuts) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.SetCommTimeouts,
                        "Error in SetCommTimeouts");
                }
            }
            catch (Exception e)
            {
                // A SerialPortException thrown above passes through unchanged. Anything else, such
                // as a marshalling failure, is wrapped with E_UNEXPECTED and kept as the inner
                // exception.
                if (e is SerialPortException)
                {
                    // throw e restarts the stack trace at this line.
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.SetCommTimeouts,
                            "Unknown exception in SetCommTimeouts",
                            e);
                }
            }
        }


        /// <summary>
        /// This function retrieves the calling computer's current time-out settings for a communications device.
        /// </summary>
        /// <param name="Handle">The interger value representing the open using serial port file handle.</param>
        /// <param name="TimeOuts">A COMMTIMEOUTS structure that will be assign data by reference.</param>
        public static void GetCommTimeouts(int Handle, ref COMMTIMEOUTS TimeOuts)
        {
            try
            {
                if (GetCommTimeouts_Interop(Handle, ref TimeOuts) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.GetCommTimeouts,
                        "Error in GetCommTimeouts");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.GetCommTimeouts,
                        "Unknown exception in GetCommTimeouts",
                            e);
                }
            }
        }

        /// <summary>
        /// This function configures a communications device according to the specifications in a device-control block
        /// (a DCB structure). The function re-initializes all hardware and control settings, but it does not empty output or
        /// input queues. 
        /// </summary>
        /// <param name="Handle">The interger value representing the open using serial port file handle.</param>
        /// <param name="dcb">the device control bloc structure that is carried by reference</param>
        public static void SetCommState(int Handle, ref DCB dcb)
        {
            try
            {
                // Set before every call, so a DCB built with default values is still sent with the
                // right length.
                dcb.DCBlength = Marshal.SizeOf(dcb);
                if (SetCommState_Interop(Handle, ref dcb) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.SetCommState,
                        "Error in SetCommState");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.SetCommState,
                        "Unknown exception in SetCommState",
                            e);
                }
            }
        }

        /// <summary>
        /// This function retrieves the current control settings for a specified communications device.
        /// </summary>
        /// <param name="Handle">The interger value representing the open using serial port file handle.</param>
        /// <param name="dcb">the device control bloc structure that is carried by reference</param>
        public static void GetCommState(int Handle, ref DCB dcb)
        {
            try
            {
                // Also set for the read, because the native side is given the struct length along
                // with it.
                dcb.DCBlength = Marshal.SizeOf(dcb);
                if (GetCommState_Interop(Handle, ref dcb) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.GetCommState,
                        "Error in GetCommState");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.GetCommState,
                        "Unknown exception in GetCommState",
                            e);
                }
            }
        }


        /// <summary>
        /// This function directs a specified communications device to perform an extended function.
        /// </summary>
        /// <param name="Handle">The interger value representing the open using serial port file handle.</param>
        /// <param name="Flag">the value depicting which extended functionality to execute.</param>
        public static void EscapeCommFunction(int Handle, EscapeCommFunctionFlags Flag)
        {
            try
            {
                if (EscapeCommFunction_Interop(Handle, (int)Flag) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.EscapeCommFunction,
                        "Error in EscapeCommFunction");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.EscapeCommFunction,
                        "Unknown exception in EscapeCommFunction",
                            e);
                }
            }
        }

        /// <summary>
        /// This function writes data to a file or input/output (I/O) device.
        /// </summary>
        /// <param name="hFile">An open file handle</param>
        /// <param name="Buffer">A pointer to the buffer containing the data to be written to the file or I/O device.</param>
        /// <param name="NumberOfBytesToWrite">The number of bytes to be written to the file or I/O device.</param>
        /// <param name="NumberOfBytesWritten">A pointer to the variable that receives the number of bytes written when using a synchronous hFile parameter.</param>
        public static void WriteFile(int hFile, byte[] Buffer, int NumberOfBytesToWrite, ref int NumberOfBytesWritten, int Overlapped)
        {
            try
            {
                // A short write is not an error here. Callers need to compare NumberOfBytesWritten
                // with NumberOfBytesToWrite themselves.
                if (WriteFile_Interop(hFile, Buffer, NumberOfBytesToWrite, ref NumberOfBytesWritten, Overlapped) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.WriteFile,
                        "Error in WriteFile");
                }

            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.WriteFile,
                        "Unknown exception in WriteFile",
                            e);
                }
            }
        }


        /// <summary>
        /// This function reads data from a file or input/output (I/O) device.
        /// </summary>
        /// <param name="hFile">An open file handle</param>
        /// <param name="Buffer">The buffer that receives the data read from the file or I/O device.</param>
        /// <param name="NumberOfBytesToRead">The maximum number of bytes to be read.</param>
        /// <param name="NumberOfBytesRead">The variable that receives the number of bytes read.</param>
        public static void ReadFile(int hFile, byte[] Buffer, int NumberOfBytesToRead, ref int NumberOfBytesRead, int Overlapped)
        {
            try
            {
                // A read that succeeds can return fewer bytes than asked, including zero. Callers
                // need to check NumberOfBytesRead.
                if (ReadFile_Interop(hFile, Buffer, NumberOfBytesToRead, ref NumberOfBytesRead, Overlapped) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.ReadFile,
                        "Error in ReadFile");
                }

            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.ReadFile,
                        "Unknown exception in ReadFile",
                            e);
                }
            }
        }


        /// <summary>
        /// Reads a raw response into buf, and the native call updates bufSize. Failures are
        /// reported under MethodIdentification.ReadFile, so MethodName says "ReadFile" for them.
        /// </summary>
        public static void GetRawCommResponse(
            int hFile,
            byte[] buf,
            ref int bufSize)
        {
            try
            {
                if (GetRawCommResponse_Interop(hFile, buf, ref bufSize) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.ReadFile,
                        "Error in GetCommResponse");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.ReadFile,
                        "Unknown exception in ReadFile",
                            e);
                }
            }
        }


        /// <summary>
        /// This function creates, opens, or truncates a file, pipe, communications resource, disk device,
        /// or a directory. It returns a handle that can be used to access the object.
        /// </summary>
        /// <param name="FileName">The name of the file, pipe, communications resource, disk device,
        /// or directory to create or open.</param>
        /// <param name="DesiredAccess">The requested access to the file or device</param>
        /// <param name="ShareMode">The requested sharing mode of the file or device.</param>
        /// <param name="SecurityAttributes">SecurityAttributes must be 0 on Windows CE</param>
        /// <param name="CreationDisposition">CreationDisposition must be OPEN_EXISTING on Windows CE.</param>
        /// <param name="TemplateFile">TemplateFile should be 0 except for file systems that support COM extensions.</param>
        /// <returns>If the function succeeds, the return value is an open handle to the specified file.
        /// If a file does not exist, the return value is INVALID_HANDLE_VALUE.
        /// To get extended error information, call GetLastError.</returns>
        public static int CreateFile(string FileName, DWDESIREDACCESS_VALUES DesiredAccess, DWSHAREMODE_VALUES ShareMode, int SecurityAttributes, DWCREATIONDISPOSTION_VALUES CreationDisposition, DWFLAGSANDATTRIBUTES_VALUES FlagsAndAttributes, int TemplateFile)
        {
            try
            {
                Int32 retval = INVALID_HANDLE_VALUE;
                retval = CreateFile_Interop(FileName,
                     (int)DesiredAccess,
                     (int)ShareMode,
                     SecurityAttributes,
                     (int)CreationDisposition,
                     (int)FlagsAndAttributes,
                     TemplateFile);
                // Only INVALID_HANDLE_VALUE (-1) counts as failure; 0 is returned to the caller as
                // a handle.
                if (retval == INVALID_HANDLE_VALUE)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.CreateFile,
                        "Error in CreateFile");
                }
                return retval;
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.CreateFile,
                        "Unknown exception in CreateFile",
                            e);
                }




            }
        }

        /// <summary>
        ///  This function closes an open object handle.
        /// </summary>
        /// <param name="hObject">An open object handle.</param>
        public static void CloseHandle(int hObject)
        {
            try
            {
                if (CloseHandle_Interop(hObject) == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.CloseHandle,
                        "Error in CloseHandle");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.CloseHandle,
                        "Unknown exception in CloseHandle",
                            e);
                }
            }
        }

        public static int RegisterDevice(
            string DeviceType,
            int Index,
            string ModulePathAndName,
            int Info)
        {
            try
            {
                int retval = 0;
                retval = RegisterDevice_Interop(
                    DeviceType,
                    Index,
                    ModulePathAndName,
                    Info);
                // RegisterDevice returns 0 on failure, not INVALID_HANDLE_VALUE. Any non-zero
                // result is the handle that DeregisterDevice and DeviceIoControl take.
                if (retval == 0)
                {
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.RegisterDevice,
                        "Error in RegisterDevice");
                }
                return retval;
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.RegisterDevice,
                        "Unknown exception in RegisterDevice",
                            e);
                }


            }
        }


        public static void DeviceIoControl(
            int DeviceHandle,
            int IoControlCode,
            string InBuffer,        
            Int32 InBufferSize,  
            ref int OutBuffer,
            Int32 OutBufferSize,
            ref int BytesReturned,
            byte[] Overlapped)
        {
            try
            {
                bool retval = false;
                // Allows at most 3 calls. Each call that fails with error 21 waits 100 ms, so the
                // longest wait is about 300 ms of sleep.
                int retry_counter = 3;
                do
                {
                    retval = DeviceIoControl_Interop(
                        DeviceHandle,
                        IoControlCode,
                        InBuffer,
                        InBufferSize,
                        ref OutBuffer,
                        OutBufferSize,
                        ref BytesReturned,
                        Overlapped);

                    // Only error 21 is retried. Any other failure, or a success, ends the loop
                    // after this call.
                    if (!retval && Marshal.GetLastWin32Error() == 21) // ERROR_NOT_READY
                    {
                        retry_counter--;
                        Thread.Sleep(100);
                    }
                    else
                    {
                        retry_counter = 0;
                    }

                }
                while (!retval && retry_counter > 0);

                // The error code read here is the one left by the last attempt.
                if (!retval)
                {
                                  
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.DeviceIoControl,
                        "Error in DeviceIoControl");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.DeviceIoControl,
                        "Unknown exception in DeviceIoControl",
                            e);
                }
            }
        }

        public static void DeregisterDevice(int DeviceHandle)
        {
            try
            {
                bool retval = false;
                retval = DeregisterDevice_Interop(DeviceHandle);
                if (!retval)
                {                    
                    throw new SerialPortException(
                        Marshal.GetLastWin32Error(),
                        MethodIdentification.DeregisterDevice,
                        "Error in DeregisterDevice");
                }
            }
            catch (Exception e)
            {
                if (e is SerialPortException)
                {
                    throw e;
                }
                else
                {
                    throw new SerialPortException(
                        SerialPortException.E_UNEXPECTED,
                        MethodIdentification.DeregisterDevice,
                        "Unknown exception in DeregisterDevice",
                            e);
                }
            }
        }


        #endregion
    }
}
