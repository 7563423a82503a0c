/*
 * Holds one printer's configuration and its open connection, and moves bytes between an in-memory
 * buffer and that connection. The constructor reads the settings; InitializePort then opens the
 * single transport chosen by PortName and sends the startup and init sequences. Callers append
 * text, escape sequences or graphics to the shared byte buffer, and each Flush sends it and reads
 * any reply to raise Warning. ClosePort sends the shutdown sequence and releases the transport,
 * while GetStatus and GetConfiguration run that whole open, query and close cycle by themselves.
 * The static StillPrinting flag is shared by every instance and gates what Flush sends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Honeywell.Mobility.Communication.Serial;

namespace Honeywell.Mobility.Print
{
    /// <summary>
    /// Carries the bytes of a print job to the printer that the configuration file names: a file,
    /// a serial port (COM or WPPORT's connection port), a TCP socket (WIFI, SOCKET), the NPCP
    /// driver or an IrDA printer in range. LinePrinter fills the output buffer with text and the
    /// configured escape sequences and flushes it.
    /// </summary>
    internal class CommunicationEngine
    {
        #region Types

        /// <summary>
        /// Identifies the engine method that raised a CommunicationEngineException.
        /// </summary>
        internal enum MethodIdentification
        {
            /// <summary>
            /// Each value names the engine step reported in a CommunicationEngineException; Query
            /// reports its sends as Flush, and so does Bitmap, which sends through Flush.
            /// </summary>
            CommunicationEngine,
            ClosePort,
            Flush,
            EnumeratePrinters,
            OpenPort,
            WriteCharArray
        }

        /// <summary>
        /// A printer reply that matched one of the configured notifications.
        /// </summary>
        internal class WarningEventArgs : EventArgs
        {
            /// <summary>
            /// Copied from ErrLevel and ErrNum of the notification whose text matched the reply.
            /// </summary>
            internal int errLevel;
            internal int errNum;

            internal WarningEventArgs(int level, int number)
            {
                errLevel = level;
                errNum = number;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Both are passed by ref to ParseXML in the constructor, which fills or replaces them from
        /// the configuration file.
        /// </summary>
        internal PrinterSettings printerSettings = new PrinterSettings();
        internal PortSettings portSettings = new PortSettings();
        /// <summary>
        /// notifications are matched against the reply after each Flush; statusSettings drive
        /// GetStatus, and each status carries its own list of messages to match.
        /// </summary>
        private List<MsgSettings> notifications = new List<MsgSettings>();
        private List<StatusSettings> statusSettings = new List<StatusSettings>();

        /// <summary>
        /// Cleared by LinePrinter when a job is cancelled; nothing more goes out then.
        /// </summary>
        internal static bool StillPrinting;

        /// <summary>
        /// Raised synchronously on the thread that calls Flush, once per matching notification.
        /// </summary>
        internal event EventHandler<WarningEventArgs> Warning;

        /// <summary>
        /// buffer collects outgoing bytes until SendBuffer or Flush; backup holds the bytes set
        /// aside by BackupBuffer.
        /// </summary>
        private List<byte> buffer = new List<byte>();
        private List<byte> backup = new List<byte>();

        // The open port: one of these is set between InitializePort and ClosePort.
        private FileStream file;
        /// <summary>
        /// INVALID_HANDLE_VALUE marks that no serial port is open; Send, GetResponse and ClosePort
        /// all test against it.
        /// </summary>
        private int serialHandle = SerialPort.INVALID_HANDLE_VALUE;
        private TcpClient socket;
        private NPCPPrint npcp;
        private IrDAClient irda;
        private Stream irdaStream;

        #endregion

        #region Construction and configuration

        /// <summary>
        /// Loads the settings of printer printerId from the configuration file configPath.
        /// </summary>
        internal CommunicationEngine(string configPath, string printerId)
        {
            // Fills the four settings objects from the configPath entry for printerId.
            ImportPrinterConfig.ParseXML(configPath, printerId, ref printerSettings, ref portSettings, ref notifications, ref statusSettings);
            // ADDRESS is either a serial port or "IpAddr:Port"; it stands for the settings it names.
            string address = portSettings.Address.GetStr();
            // With no ADDRESS, the port settings stay as the file gave them.
            if (address.Length == 0) return;
            // PortName is read here, so a configured FileName turns it into FILE and ADDRESS is
            // then ignored. PortName is upper-cased, so a Port of com1 still matches COM.
            if (PortName.StartsWith("COM")) portSettings.Port.Put(address);
            else if (PortName == "WPPORT") portSettings.ConnectionPort.Put(address);
            else if (PortName == "WIFI" || PortName == "SOCKET")
            {
                // LastIndexOf splits at the final colon: printer1:9100 gives IPAddress printer1
                // and IPPort 9100. An address with no colon becomes the IPAddress whole and leaves
                // IPPort as configured.
                int colon = address.LastIndexOf(':');
                portSettings.IPAddress.Put(colon < 0 ? address : address.Substring(0, colon));
                if (colon >= 0) portSettings.IPPort.Put(address.Substring(colon + 1));
            }
        }

        /// <summary>
        /// The printer ids and display names of a configuration file.
        /// </summary>
        internal static string[,] EnumeratePrinters(string fileName)
        {
            return ImportPrinterConfig.EnumeratePrinters(fileName);
        }

        /// <summary>
        /// Lines on a page; 0 for continuous paper.
        /// </summary>
        internal uint PrintableLines
        {
            get { return printerSettings.PrintableLines.GetNumber(); }
        }

        #endregion

        #region Capabilities and sequences

        // A printer is capable of an attribute when its configuration gives a sequence for it.
        internal bool IsCapableOfBoldOn { get { return printerSettings.BoldOnSeq.Get().Length > 0; } }
        internal bool IsCapableOfBoldOff { get { return printerSettings.BoldOffSeq.Get().Length > 0; } }
        internal bool IsCapableOfItalicOn { get { return printerSettings.ItalicOnSeq.Get().Length > 0; } }
        internal bool IsCapableOfItalicOff { get { return printerSettings.ItalicOffSeq.Get().Length > 0; } }
        internal bool IsCapableOfUnderlineOn { get { return printerSettings.UnderlineOnSeq.Get().Length > 0; } }
        internal bool IsCapableOfUnderlineOff { get { return printerSettings.UnderlineOffSeq.Get().Length > 0; } }
        internal bool IsCapableOfStrikeOutOn { get { return printerSettings.StrikeOutOnSeq.Get().Length > 0; } }
        internal bool IsCapableOfStrikeOutOff { get { return printerSettings.StrikeOutOffSeq.Get().Length > 0; } }
        internal bool IsCapableOfNormal { get { return printerSettings.NormalFontSeq.Get().Length > 0; } }
        internal bool IsCapableOfDoubleWide { get { return printerSettings.DoubleWideFontSeq.Get().Length > 0; } }
        internal bool IsCapableOfCompress { get { return printerSettings.CompressFontSeq.Get().Length > 0; } }
        internal bool IsCapableOfFormFeed { get { return printerSettings.FormFeedSeq.Get().Length > 0; } }

        /// <summary>
        /// Each Send* method only appends its sequence to the buffer and returns its length in
        /// characters; nothing reaches the printer until a flush. An empty sequence appends nothing
        /// and returns 0.
        /// </summary>
        internal int SendBoldOnSeq() { return Append(printerSettings.BoldOnSeq.Get()); }
        internal int SendBoldOffSeq() { return Append(printerSettings.BoldOffSeq.Get()); }
        internal int SendItalicOnSeq() { return Append(printerSettings.ItalicOnSeq.Get()); }
        internal int SendItalicOffSeq() { return Append(printerSettings.ItalicOffSeq.Get()); }
        internal int SendUnderlineOnSeq() { return Append(printerSettings.UnderlineOnSeq.Get()); }
        internal int SendUnderlineOffSeq() { return Append(printerSettings.UnderlineOffSeq.Get()); }
        internal int SendStrikeOutOnSeq() { return Append(printerSettings.StrikeOutOnSeq.Get()); }
        internal int SendStrikeOutOffSeq() { return Append(printerSettings.StrikeOutOffSeq.Get()); }
        internal int SendNormalFontSeq() { return Append(printerSettings.NormalFontSeq.Get()); }
        internal int SendDoubleWideSeq() { return Append(printerSettings.DoubleWideFontSeq.Get()); }
        internal int SendCompressFontSeq() { return Append(printerSettings.CompressFontSeq.Get()); }
        internal int SendFormFeedSeq() { return Append(printerSettings.FormFeedSeq.Get()); }
        internal int SendCrLfSeq() { return Append(printerSettings.CrLfSeq.Get()); }

        #endregion

        #region Output buffer

        /// <summary>
        /// Escape sequences hold one byte per character.
        /// </summary>
        private int Append(char[] seq)
        {
            foreach (char c in seq)
            {
                // The cast keeps the low eight bits of each UTF-16 unit, so a character above
                // 0xFF, such as U+20AC, comes out as 0xAC.
                buffer.Add((byte)c);
            }
            return seq.Length;
        }

        internal void ResetBuffer()
        {
            // Drops pending bytes without sending them; backup is left as it was.
            buffer.Clear();
        }

        /// <summary>
        /// Sets the buffer aside, leaving it empty, until RestoreBuffer.
        /// </summary>
        internal void BackupBuffer()
        {
            // The copy replaces any earlier backup.
            backup = new List<byte>(buffer);
            buffer.Clear();
        }

        internal void RestoreBuffer()
        {
            // The saved bytes go after whatever was written since BackupBuffer: with AB saved and
            // CD written meanwhile, the buffer becomes CDAB.
            buffer.AddRange(backup);
            backup.Clear();
        }

        /// <summary>
        /// Text goes out one byte per character, or as UTF-8 for a printer configured Unicode="Y".
        /// </summary>
        internal int WriteCharArray(char[] chars)
        {
            // Both branches return a count of characters, so for UTF-8 the result can be less than
            // the bytes added: é is one character but two bytes.
            if (printerSettings.Unicode.Get().Length > 0 && printerSettings.Unicode.Affirmative())
            {
                buffer.AddRange(Encoding.UTF8.GetBytes(chars));
                return chars.Length;
            }
            return Append(chars);
        }

        internal int WriteByteArray(byte[] bytes)
        {
            buffer.AddRange(bytes);
            return bytes.Length;
        }

        /// <summary>
        /// Sends the buffer to the printer, then looks at what the printer answered.
        /// </summary>
        internal void Flush()
        {
            // When StillPrinting is false, the Clear below drops the bytes unsent, yet the reply
            // is still read, so warnings can still be raised after a cancel.
            if (StillPrinting)
            {
                SendBuffer(MethodIdentification.Flush);
            }
            buffer.Clear();
            CheckForWarnings();
        }

        #endregion

        #region Port

        internal void InitializePort(string portStr, int newPort)
        {
            // Bytes already in the buffer are not cleared, so they go out first, ahead of the
            // startup characters.
            OpenPort();
            // StartupChars is appended Math.Max(1, StartupCharsRepeat) times and sent in one
            // write: a repeat of 3 sends it three times, and a repeat of 0 still sends it once.
            for (uint i = 0; i < Math.Max(1, printerSettings.StartupCharsRepeat.GetNumber()); i++)
            {
                Append(printerSettings.StartupChars.Get());
            }
            SendBuffer(MethodIdentification.OpenPort);
            // InitSeq is sent only after StartupDelay milliseconds, as a second, separate write.
            Thread.Sleep((int)printerSettings.StartupDelay.GetNumber());
            Append(printerSettings.InitSeq.Get());
            SendBuffer(MethodIdentification.OpenPort);
        }

        internal void ClosePort()
        {
            // Shutdown characters repeat by the same Math.Max(1, n) rule as startup, then
            // ShutdownDelay milliseconds pass before the transport is closed.
            try
            {
                for (uint i = 0; i < Math.Max(1, printerSettings.ShutdownCharsRepeat.GetNumber()); i++)
                {
                    Append(printerSettings.ShutdownChars.Get());
                }
                SendBuffer(MethodIdentification.ClosePort);
                Thread.Sleep((int)printerSettings.ShutdownDelay.GetNumber());
            }
            finally
            {
                // The finally block runs even when the shutdown send throws, so the transport is
                // released and every field is reset. Afterwards Send finds no open transport and
                // writes nothing, and InitializePort can open a port again.
                if (file != null) file.Close();
                if (socket != null) socket.Close();
                if (npcp != null) npcp.Close();
                if (irda != null) irda.Close();
                if (serialHandle != SerialPort.INVALID_HANDLE_VALUE) SerialPort.CloseHandle(serialHandle);
                file = null;
                socket = null;
                npcp = null;
                irda = null;
                irdaStream = null;
                serialHandle = SerialPort.INVALID_HANDLE_VALUE;
            }
        }

        private string PortName
        {
            // A non-empty FileName wins over Port, so a configuration that gives both prints to
            // the file.
            get { return printerSettings.FileName.Get().Length > 0 ? "FILE" : portSettings.Port.GetStr().ToUpper(); }
        }

        private void OpenPort()
        {
            string port = PortName;
            try
            {
                // FileMode.Create truncates an existing file, so each InitializePort starts the
                // output file empty.
                if (port == "FILE")
                {
                    file = new FileStream(printerSettings.FileName.GetStr(), FileMode.Create, FileAccess.Write);
                }
                else if (port.StartsWith("COM"))
                {
                    OpenSerial(portSettings.Port.GetStr());
                }
                else if (port == "WPPORT")
                {
                    OpenSerial(portSettings.ConnectionPort.GetStr());
                }
                else if (port == "WIFI" || port == "SOCKET")
                {
                    OpenSocket();
                }
                else if (port == "IRDA")
                {
                    OpenIrDA();
                }
                else if (port == "NPCP")
                {
                    npcp = new NPCPPrint();
                    npcp.Open();
                }
                else
                {
                    // An unknown name such as LPT1 is reported as a configuration error, not a
                    // printer error.
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR,
                        CommunicationEngineException.ERROR_UNKNOWN_PORT, MethodIdentification.OpenPort, port, "Unknown printer port " + port + ".");
                }
            }
            catch (CommunicationEngineException)
            {
                // Rethrown unchanged so the unknown-port and no-IrDA-device errors keep their own
                // type and code instead of being wrapped below.
                throw;
            }
            catch (SerialPortException e)
            {
                // Serial failures keep the SerialPortException's ErrorCode; any other failure,
                // such as a socket or file error, is reported as COR_E_IO with the original as the
                // inner exception.
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.PRINTER_ERROR, e.ErrorCode, MethodIdentification.OpenPort, port, e.Message, e);
            }
            catch (Exception e)
            {
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.PRINTER_ERROR, CommunicationEngineException.COR_E_IO, MethodIdentification.OpenPort, port, e.Message, e);
            }
        }

        /// <summary>
        /// Opens the serial port with the DCB and timeouts of the port settings.
        /// </summary>
        private void OpenSerial(string name)
        {
            // A share mode of 0 asks Win32 for exclusive access to the port.
            serialHandle = SerialPort.CreateFile(name,
                SerialPort.DWDESIREDACCESS_VALUES.GENERIC_READ | SerialPort.DWDESIREDACCESS_VALUES.GENERIC_WRITE,
                0, 0, SerialPort.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, 0, 0);
            SerialPort.DCB dcb = new SerialPort.DCB();
            // Starting from the port's current state means any setting left empty in the
            // configuration keeps the value the port already had.
            SerialPort.GetCommState(serialHandle, ref dcb);
            if (portSettings.Baud.Get().Length > 0) dcb.BaudRate = (int)portSettings.Baud.GetNumber();
            if (portSettings.DataBits.Get().Length > 0) dcb.ByteSize = (byte)portSettings.DataBits.GetNumber();
            // The first letter's position in NOEMS is the Win32 DCB parity code: None 0, Odd 1,
            // Even 2, Mark 3, Space 4. Even thus sets 2.
            if (portSettings.Parity.Get().Length > 0) dcb.Parity = (byte)"NOEMS".IndexOf(char.ToUpper(portSettings.Parity.Get()[0]));
            // Only the exact text 2 selects two stop bits (DCB value 2); anything else, 1.5
            // included, selects one stop bit (0).
            if (portSettings.StopBits.Get().Length > 0) dcb.StopBits = (byte)(portSettings.StopBits.GetStr() == "2" ? 2 : 0);
            SerialPort.SetDCBFlagsfBinary(ref dcb, SerialPort.DCBFlagsOnOffValues.On);
            SerialPort.SetDCBFlagsfOutxCtsFlow(ref dcb, OnOff(portSettings.CTS));
            SerialPort.SetDCBFlagsfOutxDsrFlow(ref dcb, OnOff(portSettings.DSR));
            // XOnXOff turns on software flow control in both directions at once.
            SerialPort.SetDCBFlagsfOutX(ref dcb, OnOff(portSettings.XOnXOff));
            SerialPort.SetDCBFlagsfInX(ref dcb, OnOff(portSettings.XOnXOff));
            SerialPort.SetDCBFlagsfDtrControl(ref dcb, Affirmative(portSettings.DTR) ? SerialPort.DCBFlagsDTRValues.DTR_CONTROL_ENABLE : SerialPort.DCBFlagsDTRValues.DTR_CONTROL_DISABLE);
            SerialPort.SetDCBFlagsfRTSControl(ref dcb, Affirmative(portSettings.RTS) ? SerialPort.DCBFlagsRTSValues.RTS_CONTROL_ENABLE : SerialPort.DCBFlagsRTSValues.RTS_CONTROL_DISABLE);
            SerialPort.SetCommState(serialHandle, ref dcb);

            // Timeouts are always written; the read timeouts bound each ReadFile in GetResponse,
            // whose serial loop ends when a read returns no bytes.
            SerialPort.COMMTIMEOUTS timeouts = new SerialPort.COMMTIMEOUTS();
            timeouts.ReadIntervalTimeout = (int)portSettings.ReadIntervalTimeout.GetNumber();
            timeouts.ReadTotalTimeoutConstant = (int)portSettings.ReadTotalTimeoutConstant.GetNumber();
            timeouts.ReadTotalTimeoutMultiplier = (int)portSettings.ReadTotalTimeoutMultiplier.GetNumber();
            timeouts.WriteTotalTimeoutConstant = (int)portSettings.WriteTotalTimeoutConstant.GetNumber();
            timeouts.WriteTotalTimeoutMultiplier = (int)portSettings.WriteTotalTimeoutMultiplier.GetNumber();
            SerialPort.SetCommTimeouts(serialHandle, ref timeouts);
        }

        private static bool Affirmative(StringItem item)
        {
            // An empty setting counts as no, without asking Affirmative.
            return item.Get().Length > 0 && item.Affirmative();
        }

        private static SerialPort.DCBFlagsOnOffValues OnOff(StringItem item)
        {
            return Affirmative(item) ? SerialPort.DCBFlagsOnOffValues.On : SerialPort.DCBFlagsOnOffValues.Off;
        }

        /// <summary>
        /// Connects to the configured address and port, retrying as configured.
        /// </summary>
        private void OpenSocket()
        {
            // Each attempt builds a fresh TcpClient; a failed one is closed and the field nulled,
            // so Send and GetResponse never see a half-made client.
            Retry(portSettings.IPConnectRetries, portSettings.IPConnectRetryDelay, delegate
            {
                socket = new TcpClient();
                try
                {
                    socket.Connect(portSettings.IPAddress.GetStr(), (int)portSettings.IPPort.GetNumber());
                }
                catch (SocketException)
                {
                    socket.Close();
                    socket = null;
                    throw;
                }
            });
        }

        /// <summary>
        /// Connects to the configured service of the first IrDA printer in range, looking and
        /// connecting as often as configured.
        /// </summary>
        private void OpenIrDA()
        {
            irda = new IrDAClient();
            IrDADeviceInfo[] found = new IrDADeviceInfo[0];
            // Discovery runs at most Math.Max(1, IRDiscoveryRetries) times and stops at the first
            // pass that finds a device, sleeping IRDiscoveryDelay milliseconds before every pass
            // but the first.
            for (uint i = 0; i < Math.Max(1, portSettings.IRDiscoveryRetries.GetNumber()) && found.Length == 0; i++)
            {
                if (i > 0) Thread.Sleep((int)portSettings.IRDiscoveryDelay.GetNumber());
                // Asks for at most one device, so found[0] below is the first printer in range.
                found = irda.DiscoverDevices(1);
            }
            if (found.Length == 0)
            {
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.PRINTER_ERROR,
                    CommunicationEngineException.ERROR_NOIRDADEVICE, MethodIdentification.OpenPort, "IRDA", "No IrDA device found.");
            }
            IrDAEndPoint printer = new IrDAEndPoint(found[0].DeviceID, portSettings.IRServiceName.GetStr());
            // Only the connect is retried; discovery is not repeated when connecting fails.
            Retry(portSettings.IRConnectRetries, portSettings.IRConnectRetryDelay, delegate { irda.Connect(printer); });
            irdaStream = irda.GetStream();
            // The read timeout makes a read with nothing to receive end in IOException, which
            // GetResponse treats as the end of the reply.
            irdaStream.ReadTimeout = (int)portSettings.IRReadIntervalTimeout.GetNumber();
        }

        /// <summary>
        /// Tries connect as often as retries says, waiting delay between a failed try and the next.
        /// </summary>
        private static void Retry(StringItem retries, StringItem delay, Action connect)
        {
            // i counts attempts from 1. With retries 3 and delay 500, up to three connects run
            // with two 500 ms waits, and the third failure is rethrown. Only SocketException is
            // retried; any other exception leaves at once.
            for (uint i = 1; ; i++)
            {
                try
                {
                    connect();
                    return;
                }
                catch (SocketException)
                {
                    if (i >= Math.Max(1, retries.GetNumber())) throw;
                    Thread.Sleep((int)delay.GetNumber());
                }
            }
        }

        /// <summary>
        /// Sends what the buffer holds and empties it.
        /// </summary>
        private void SendBuffer(MethodIdentification method)
        {
            // The buffer is cleared only after the send, so if Send throws, the bytes stay in the
            // buffer.
            Send(buffer.ToArray(), method);
            buffer.Clear();
        }

        private void Send(byte[] bytes, MethodIdentification method)
        {
            // An empty buffer sends nothing, so empty sequences in the configuration cost no
            // write.
            if (bytes.Length == 0) return;
            try
            {
                // The first open transport in this order receives the bytes; OpenPort sets only
                // one of them.
                if (file != null)
                {
                    file.Write(bytes, 0, bytes.Length);
                    // Flushed after each write so the file holds everything sent so far, even if
                    // the engine is never closed.
                    file.Flush();
                }
                else if (socket != null)
                {
                    socket.GetStream().Write(bytes, 0, bytes.Length);
                }
                else if (npcp != null && NPCPPrint.StillPrinting)
                {
                    // While NPCPPrint.StillPrinting is false, the bytes are skipped, not queued.
                    npcp.Write(bytes);
                }
                else if (irdaStream != null)
                {
                    // Writes go out in pieces of IRMaxWriteSize, at least 1: 1000 bytes with a
                    // size of 256 go as 256, 256, 256 and 232.
                    int chunk = (int)Math.Max(1, portSettings.IRMaxWriteSize.GetNumber());
                    for (int i = 0; i < bytes.Length; i += chunk)
                    {
                        irdaStream.Write(bytes, i, Math.Min(chunk, bytes.Length - i));
                    }
                }
                else if (serialHandle != SerialPort.INVALID_HANDLE_VALUE)
                {
                    int written = 0;
                    SerialPort.WriteFile(serialHandle, bytes, bytes.Length, ref written, 0);
                }
            }
            catch (SerialPortException e)
            {
                // NetworkStream and FileStream report failures as IOException, which becomes
                // COR_E_IO; other exception types pass through unwrapped.
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.PRINTER_ERROR, e.ErrorCode, method, PortName, e.Message, e);
            }
            catch (IOException e)
            {
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.PRINTER_ERROR, CommunicationEngineException.COR_E_IO, method, PortName, e.Message, e);
            }
        }

        /// <summary>
        /// What the printer has sent back so far; it is consumed.
        /// </summary>
        internal string GetResponse()
        {
            StringBuilder reply = new StringBuilder();
            // BUFFERSIZE.size bounds each read; the loops below gather as many chunks as are
            // ready.
            byte[] chunk = new byte[BUFFERSIZE.size];
            int read;
            if (socket != null)
            {
                NetworkStream stream = socket.GetStream();
                // Only data already received is read: DataAvailable is checked before each read,
                // so a silent socket returns an empty string at once instead of waiting.
                while (stream.DataAvailable && (read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    // Encoding.ASCII turns any byte above 0x7F into ?, so matching against
                    // notifications sees only 7-bit text.
                    reply.Append(Encoding.ASCII.GetString(chunk, 0, read));
                }
            }
            else if (irdaStream != null)
            {
                try
                {
                    while ((read = irdaStream.Read(chunk, 0, Math.Min(chunk.Length, (int)portSettings.IRMaxReadSize.GetNumber()))) > 0)
                    {
                        reply.Append(Encoding.ASCII.GetString(chunk, 0, read));
                    }
                }
                catch (IOException)
                {
                    // Nothing more came within the read interval.
                }
            }
            else if (serialHandle != SerialPort.INVALID_HANDLE_VALUE)
            {
                // Reads until a ReadFile returns no bytes; the read timeouts set in OpenSerial
                // decide how long each read waits.
                do
                {
                    read = 0;
                    SerialPort.ReadFile(serialHandle, chunk, chunk.Length, ref read, 0);
                    reply.Append(Encoding.ASCII.GetString(chunk, 0, read));
                } while (read > 0);
            }
            return reply.ToString();
        }

        /// <summary>
        /// Raises Warning for each configured notification that the printer's reply holds.
        /// </summary>
        private void CheckForWarnings()
        {
            // With no notifications configured, the reply is left unread, so it is still there for
            // a later GetResponse.
            if (notifications.Count == 0) return;
            string reply = GetResponse();
            if (reply.Length == 0) return;
            // One reply can raise several warnings, in the order the notifications were
            // configured.
            foreach (MsgSettings msg in Matches(reply, notifications))
            {
                if (Warning != null) Warning(this, new WarningEventArgs(msg.ErrLevel, msg.ErrNum));
            }
        }

        /// <summary>
        /// A message matches when the reply contains its text (MsgSearch 1) or is exactly it.
        /// </summary>
        private static List<MsgSettings> Matches(string reply, List<MsgSettings> msgs)
        {
            List<MsgSettings> found = new List<MsgSettings>();
            foreach (MsgSettings msg in msgs)
            {
                // A nonzero ErrMsgSearch looks for the text anywhere in the reply; zero compares
                // the trimmed reply to it exactly. For a reply of PAPER OUT followed by CR LF,
                // message PAPER OUT matches both ways, but a reply of PAPER OUT; HEAD OPEN matches
                // only by search. A null message never matches.
                if (msg.ErrPrinterMsg != null &&
                    (msg.ErrMsgSearch != 0 ? reply.Contains(msg.ErrPrinterMsg) : reply.Trim() == msg.ErrPrinterMsg))
                {
                    found.Add(msg);
                }
            }
            return found;
        }

        #endregion

        #region Status and configuration queries

        /// <summary>
        /// Sends each configured status command and returns the numbers of the messages the
        /// printer answered with.
        /// </summary>
        internal int[] GetStatus(string portStr, int newPort)
        {
            // Numbers are added once per match, so the same ErrNum can appear more than once when
            // several statuses or messages report it.
            List<int> found = new List<int>();
            // Opens the port itself, sending startup and init, and closes it in finally with the
            // shutdown sequence even when a query throws.
            InitializePort(portStr, newPort);
            try
            {
                foreach (StatusSettings status in statusSettings)
                {
                    string reply = Query(status.StatusInit, status.StatusInitDelay,
                        new EscSeqItem[] { status.StatusPrefix, status.GetStatusCommand, status.StatusPostfix }, status.StatusCommandDelay);
                    foreach (MsgSettings msg in Matches(reply, status.msgSettings))
                    {
                        found.Add(msg.ErrNum);
                    }
                }
            }
            finally
            {
                ClosePort();
            }
            return found.ToArray();
        }

        /// <summary>
        /// Sends the configured configuration command and returns the printer's answer.
        /// </summary>
        internal string GetConfiguration(string portStr, int newPort)
        {
            // Same open, query and close cycle as GetStatus, for the single configuration command.
            InitializePort(portStr, newPort);
            try
            {
                return Query(printerSettings.ConfigInit, printerSettings.ConfigInitDelay,
                    new EscSeqItem[] { printerSettings.ConfigPrefix, printerSettings.ConfigCommand, printerSettings.ConfigPostfix },
                    printerSettings.ConfigCmdDelay);
            }
            finally
            {
                ClosePort();
            }
        }

        private string Query(EscSeqItem init, StringItem initDelay, EscSeqItem[] command, StringItem commandDelay)
        {
            // Pending output is discarded first so only the query goes out.
            buffer.Clear();
            Append(init.Get());
            SendBuffer(MethodIdentification.Flush);
            Thread.Sleep((int)initDelay.GetNumber());
            // The answer to the init sequence is read and thrown away so it is not taken for the
            // reply to the command.
            GetResponse();
            // Prefix, command and postfix are joined into one write.
            foreach (EscSeqItem part in command)
            {
                Append(part.Get());
            }
            SendBuffer(MethodIdentification.Flush);
            Thread.Sleep((int)commandDelay.GetNumber());
            return GetResponse();
        }

        #endregion

        #region Graphics

        /// <summary>
        /// Prints an image file in graphics mode, scaled to width characters by height lines and
        /// starting at column startCol; returns the height.
        /// </summary>
        internal int Bitmap(uint startCol, uint height, uint width, string fileName)
        {
            // Pins round down to a multiple of 8, with a floor of 8: 24 stays 24, 12 becomes 8,
            // and 0 becomes 8. Each column then takes pins/8 bytes.
            uint pins = Math.Max(8, printerSettings.GraphNumPins.GetNumber()) / 8 * 8;
            uint charWidth = Math.Max(1, printerSettings.GraphCharWidth.GetNumber());
            uint charHeight = Math.Max(1, printerSettings.GraphCharHeight.GetNumber());
            // Sizes in dots come from character cells: width 10 with GraphCharWidth 12 is 120
            // dots, and startCol 5 is an offset of 60 dots.
            uint dotsWide = width * charWidth, dotsHigh = height * charHeight, offset = startCol * charWidth;
            uint maxDots = printerSettings.GraphXDots.GetNumber();
            // When GraphXDots is set, the image is cut to fit: with 150 dots, offset 60 and 120
            // wide, dotsWide becomes 90, and an offset at or past the edge leaves 0. A GraphXDots
            // of 0 means no limit.
            if (maxDots > 0 && offset + dotsWide > maxDots) dotsWide = offset < maxDots ? maxDots - offset : 0;

            // The source is scaled to the dot size, at least 1 by 1, so the Bitmap constructor
            // never gets a zero size; with dotsHigh 0 the band loop emits no rows.
            using (System.Drawing.Bitmap source = new System.Drawing.Bitmap(fileName))
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(source, (int)Math.Max(1, dotsWide), (int)Math.Max(1, dotsHigh)))
            {
                Append(printerSettings.GraphModeInitSeq.Get());
                // Each band covers pins rows and is wrapped in GraphPrefixSeq and GraphPostfixSeq;
                // in the last band, rows past dotsHigh are sent as white.
                for (uint top = 0; top < dotsHigh; top += pins)
                {
                    Append(printerSettings.GraphPrefixSeq.Get());
                    Append(printerSettings.GraphNoncompressedLinePrefix.Get());
                    // Columns before offset are sent as blank bytes, which shifts the image right
                    // to startCol.
                    for (uint x = 0; x < offset + dotsWide; x++)
                    {
                        // One column of pins, top pin in the high bit of the first byte.
                        for (uint b = 0; b < pins / 8; b++)
                        {
                            byte column = 0;
                            for (int bit = 0; bit < 8; bit++)
                            {
                                uint y = top + b * 8 + (uint)bit;
                                if (x >= offset && y < dotsHigh)
                                {
                                    System.Drawing.Color c = image.GetPixel((int)(x - offset), (int)y);
                                    // A pixel prints when it is darker than half brightness and
                                    // more than half opaque; light or transparent pixels leave the
                                    // pin off.
                                    if (c.GetBrightness() < 0.5f && c.A > 127) column |= (byte)(0x80 >> bit);
                                }
                            }
                            buffer.Add(column);
                        }
                    }
                    Append(printerSettings.GraphPostfixSeq.Get());
                }
                Append(printerSettings.GraphModeExitSeq.Get());
            }
            // Flush sends the graphics and checks for warnings; nothing is sent if StillPrinting
            // is false.
            Flush();
            return (int)height;
        }

        #endregion
    }
}
