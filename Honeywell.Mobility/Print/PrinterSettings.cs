/*
 * Holds printer, port and status configuration as text, and turns escape-sequence text into
 * character arrays. StringItem wraps a char array that is read back as chars, as a string, as an
 * unsigned number or as a yes/no flag. EscSeqItem parses a comma-separated list in which each
 * entry is a decimal number, a 0x hex number or a literal character. PrinterSettings, PortSettings
 * and StatusSettings are plain groups of such items, each created with an empty value or a fixed
 * default string and changed later through Put. StatusSettings also keeps a list of MsgSettings
 * records that pair an error number and level with a printer message.
 */
using System;
using System.Text;

namespace Honeywell.Mobility.Print
{

    #region EscSeqItem

    /// <summary>
    /// Holds a control sequence as raw characters; it starts empty, so Get returns a zero-length
    /// array until Put receives a non-empty string.
    /// </summary>
    class EscSeqItem
    {
        char[] Data;
        internal EscSeqItem()
        {
            Data = "".ToCharArray();
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so changes a caller makes to it show up in
        /// this item.
        /// </summary>
        internal char[] Get()
        {
            return Data;
        }
        internal void Put(string Seq)
        {
            // An empty string leaves the current Data untouched, so a sequence that was already
            // set is kept; a null argument throws here when Length is read.
            if (Seq.Length > 0)
            {
                char[] delimiter = { ',' };
                String[] arr = null;
                arr = Seq.Split(delimiter);
                // One output character per comma-separated token; for example, "27,0x40,A" splits
                // into three tokens and yields the characters with codes 27 and 64, followed by
                // 'A'.
                Data = new char[arr.Length];
                for (int i = 0; i < arr.Length; i++)
                {
                    // Only the first character decides the form. Tokens are not trimmed, so " 27"
                    // becomes a single space, and an empty token such as the middle of "1,,2"
                    // throws IndexOutOfRangeException.
                    if (Char.IsDigit(arr[i][0]))//if seq contains number with ,
                    {
                        if (arr[i].StartsWith("0x") || arr[i].StartsWith("0X"))
                        {
                            // The 0x prefix is stripped before parsing as hexadecimal; a token
                            // like "0xZZ" throws FormatException, and a value outside the char
                            // range makes ToChar throw OverflowException.
                            int hex = System.Int32.Parse(arr[i].Substring(2),
                                System.Globalization.NumberStyles.HexNumber);
                            Data[i] = System.Convert.ToChar(hex);
                        }
                        else
                        {
                            // On the decimal path the whole token must parse as an Int32, so "12a"
                            // throws FormatException.
                            Data[i] = System.Convert.ToChar(Int32.Parse(arr[i]));
                        }
                    }
                    else
                    {
                        // Non-numeric tokens contribute only their first character and the rest is
                        // dropped, so "AB" stores just 'A'.
                        Data[i] = arr[i][0];
                    }
                }
            }
        }
    };

    #endregion EscSeqItem

    #region StringItem

    class StringItem
    {
        char[] Data;
        internal StringItem()
        {
            Data = "".ToCharArray();
        }

        /// <summary>
        /// A null default is treated as empty, so Get and GetStr still have an array to work with.
        /// </summary>
        internal StringItem(string defaultStr)
        {
            if (defaultStr == null) defaultStr = "";
            Data = defaultStr.ToCharArray();
        }
        internal char[] Get()
        {
            return Data;
        }

        
        /// <summary>
        /// Checks only the first character, so "yes", "Y" and "y1" are all true. The value must be
        /// non-empty, because Data[0] on an empty array throws IndexOutOfRangeException.
        /// </summary>
        internal bool Affirmative()
        {
            return ((this.Data[0] == 'y') || (this.Data[0] == 'Y'));
        }

        internal String GetStr()
        {
            StringBuilder b = new StringBuilder();
            b.Append(Data);
            return b.ToString();
        }
        internal void Put(string Seq)
        {
            Data = Seq.ToCharArray();
        }
        /// <summary>
        /// Empty text gives 0, as for a fresh StringItem(). Otherwise the text is parsed as a
        /// UInt32, so "20000" gives 20000 while "abc" throws FormatException.
        /// </summary>
        internal uint GetNumber()
        {
            uint numValue = 0;
            string strValue = this.GetStr();
            if (strValue.Length > 0)
            {
                numValue = UInt32.Parse(this.GetStr());
            }
            return numValue;
        }
    };

    #endregion StringItem
  
    #region PrinterSettings

    /// <summary>
    /// Every item starts empty, so GetNumber on an unset numeric item returns 0 and Get on an unset
    /// sequence returns a zero-length array.
    /// </summary>
    class PrinterSettings
    {
        internal StringItem EntryName = new StringItem();
        internal StringItem Notification = new StringItem();
        internal StringItem Statuses = new StringItem();
        internal StringItem FileName = new StringItem();
        internal StringItem PrintableLines = new StringItem();
        internal StringItem Unicode = new StringItem();

        internal StringItem GraphNumPins = new StringItem();
        internal StringItem GraphXDots = new StringItem();
        internal StringItem GraphCharHeight = new StringItem();
        internal StringItem GraphCharWidth = new StringItem();

        
        /// <summary>
        /// Startup and shutdown each pair a character sequence with a repeat count and a delay, and
        /// the count and delay are held as text.
        /// </summary>
        internal EscSeqItem StartupChars = new EscSeqItem();
        internal StringItem StartupCharsRepeat = new StringItem();
        internal StringItem StartupDelay = new StringItem();
        internal EscSeqItem ShutdownChars = new EscSeqItem();
        internal StringItem ShutdownCharsRepeat = new StringItem();
        internal StringItem ShutdownDelay = new StringItem();

       
        internal EscSeqItem InitSeq = new EscSeqItem();
        internal EscSeqItem BoldOnSeq = new EscSeqItem();
        internal EscSeqItem BoldOffSeq = new EscSeqItem();
        internal EscSeqItem ItalicOnSeq = new EscSeqItem();
        internal EscSeqItem ItalicOffSeq = new EscSeqItem();
        internal EscSeqItem UnderlineOnSeq = new EscSeqItem();
        internal EscSeqItem UnderlineOffSeq = new EscSeqItem();
        internal EscSeqItem StrikeOutOnSeq = new EscSeqItem();
        internal EscSeqItem StrikeOutOffSeq = new EscSeqItem();
        internal EscSeqItem NormalFontSeq = new EscSeqItem();
        internal EscSeqItem DoubleWideFontSeq = new EscSeqItem();
        internal EscSeqItem CompressFontSeq = new EscSeqItem();
        internal EscSeqItem FormFeedSeq = new EscSeqItem();
        internal EscSeqItem CrLfSeq = new EscSeqItem();
        internal EscSeqItem GraphCompressedLinePrefix = new EscSeqItem();
        internal EscSeqItem GraphNoncompressedLinePrefix = new EscSeqItem();
        internal EscSeqItem GraphEmptyLinesPrefix = new EscSeqItem();
        internal EscSeqItem GraphModeInitSeq = new EscSeqItem();
        internal EscSeqItem GraphPrefixSeq = new EscSeqItem();
        internal EscSeqItem GraphPostfixSeq = new EscSeqItem();
        internal EscSeqItem GraphModeExitSeq = new EscSeqItem();

        internal EscSeqItem ConfigInit = new EscSeqItem();
        internal StringItem ConfigInitDelay = new StringItem();
        internal EscSeqItem ConfigPrefix = new EscSeqItem();
        internal EscSeqItem ConfigCommand = new EscSeqItem();
        internal EscSeqItem ConfigPostfix = new EscSeqItem();
        internal StringItem ConfigCmdDelay = new StringItem();
    };

    #endregion PrinterSettings

    #region PortSettings

    /// <summary>
    /// Connection settings, all kept as text. The IP, BT and IR groups carry non-empty defaults, so
    /// GetNumber yields those values when nothing else is stored, while serial-line items such as
    /// Baud start empty and read as 0.
    /// </summary>
    class PortSettings
    {
        internal StringItem Port = new StringItem();
        internal StringItem ConnectionPort = new StringItem();
        internal StringItem Baud = new StringItem();
        internal StringItem Parity = new StringItem();
        internal StringItem DataBits = new StringItem();
        internal StringItem StopBits = new StringItem();
        internal StringItem XOnXOff = new StringItem();
        internal StringItem CTS = new StringItem();
        internal StringItem DSR = new StringItem();
        internal StringItem DTR = new StringItem();
        internal StringItem RTS = new StringItem();

        internal StringItem BtRetries = new StringItem();

        internal StringItem ReadIntervalTimeout = new StringItem();
        internal StringItem ReadTotalTimeoutConstant = new StringItem();
        internal StringItem ReadTotalTimeoutMultiplier = new StringItem();
        internal StringItem WriteTotalTimeoutConstant = new StringItem();
        internal StringItem WriteTotalTimeoutMultiplier = new StringItem();

        // These are ONLY used for the Ethernet and BlueTooth connections.
        internal StringItem IPAddress = new StringItem();
        /// <summary>
        /// Default port text, which GetNumber returns as 9100 unless it is replaced through Put.
        /// </summary>
        internal StringItem IPPort = new StringItem("9100");

        // Used only if we are going to discover the device via IrDA.
        internal StringItem IRServiceName = new StringItem("LSAP-SEL002");

        // Used only if we are going to connect to the printer using a IrLMP connection.
        internal StringItem IRModeIRLMP = new StringItem("21");

        // This is used for either a Comm port or URI of the form  "IpAddr:Port"
        internal StringItem Address = new StringItem();

        internal StringItem IPConnectRetryDelay = new StringItem("50");
        internal StringItem IPConnectRetries = new StringItem("1");
        internal StringItem IPMaxWriteSize = new StringItem("1024");
        internal StringItem IPMaxReadSize = new StringItem("1024");
        internal StringItem IPDataWriteTimeout= new StringItem("20000");
        internal StringItem IPWriteIntervalTimeout= new StringItem("20000");
        internal StringItem IPReadIntervalTimeout= new StringItem("50");

        internal StringItem BTConnectRetryDelay = new StringItem("250");
        internal StringItem BTConnectRetries = new StringItem("3");
        internal StringItem BTPin = new StringItem();   // Bluetooth Pin for SYNC/Bond capable Printers.
        internal StringItem BTMaxWriteSize = new StringItem("256");
        internal StringItem BTMaxReadSize = new StringItem("256");
        internal StringItem BTDataWriteTimeout = new StringItem("20000");
        internal StringItem BTWriteIntervalTimeout = new StringItem("20000");
        internal StringItem BTReadIntervalTimeout = new StringItem("50");

        internal StringItem IRConnectRetryDelay = new StringItem("250");
        internal StringItem IRConnectRetries = new StringItem("3");
        internal StringItem IRDiscoveryRetries = new StringItem("3");
        internal StringItem IRDiscoveryDelay = new StringItem("500");
        internal StringItem IRMaxWriteSize = new StringItem("256");
        internal StringItem IRMaxReadSize = new StringItem("256");
        internal StringItem IRDataWriteTimeout= new StringItem("30000");
        internal StringItem IRWriteIntervalTimeout= new StringItem("30000");
        internal StringItem IRReadIntervalTimeout= new StringItem("100");
    };

    #endregion PortSettings

    #region Status Settings

    class StatusSettings
    {
        internal EscSeqItem StatusInit = new EscSeqItem();
        internal StringItem StatusInitDelay = new StringItem();
        internal EscSeqItem StatusPrefix = new EscSeqItem();
        internal EscSeqItem GetStatusCommand = new EscSeqItem();
        internal EscSeqItem StatusPostfix = new EscSeqItem();
        internal StringItem StatusCommandDelay = new StringItem();
        /// <summary>
        /// The initial capacity of 10 only sizes the backing array; the list still grows past ten
        /// entries.
        /// </summary>
        internal System.Collections.Generic.List<MsgSettings> msgSettings = new System.Collections.Generic.List<MsgSettings>(10);
    }
    /// <summary>
    /// One entry of msgSettings: a 16-bit error number, a byte-sized level and search value, and
    /// the printer message text.
    /// </summary>
    class MsgSettings
    {
        internal UInt16 ErrNum { get; set; }
        internal byte ErrLevel { get; set; }
        internal byte ErrMsgSearch { get; set; }
        internal String ErrPrinterMsg {get; set;}
    }
    #endregion Status Settings

    /// <summary>
    /// Holds a single constant; the struct itself carries no instance data.
    /// </summary>
    struct BUFFERSIZE{
      internal const int size = 256;
    }
}
