using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

/*--=========================================================================
| 
| LinePrinter class definition
|
+============================================================================*/

namespace Honeywell.Mobility.Print
{
	/// <summary>
	/// Summary description for LinePrinter.
	/// </summary>
	public class LinePrinter : System.ComponentModel.Component
	{
		#region Types and Constants

		/// <summary>Font description</summary>
		private enum FontEffectFlags : int
		{ 
			/// <summary>Nonspecific</summary>
			FE_NORMAL=0, 
			/// <summary>Strikeout Effect</summary>
			FE_STRIKEOUT=1, 
			/// <summary>Underline Effect</summary>
			FE_UNDERLINE=2, 
			/// <summary>All of the above</summary>
			FE_STRIKEOUTUNDERLINE=3, 
			/// <summary>NA</summary>
			FE_CURRENT=4 
		};	// Font effect format 
	
		/// <summary>Font description</summary>
		private enum FontStyleFlags : int
		{ 
			/// <summary>Nonspecific</summary>
			FS_NORMAL=0, 
			/// <summary>Bold Effect</summary>
			FS_BOLD=1, 
			/// <summary>Italic Effect</summary>
			FS_ITALIC=2, 
			/// <summary>All of the above</summary>
			FS_BOLDITALIC=3, 
			/// <summary>NA</summary>
			FS_CURRENT=4 
		};	// Font styles.
	
		/// <summary>Font description</summary>
		private enum FontTypeFlags : int
		{ 
			/// <summary>Nonspecific</summary>
			FT_NORMAL=0, 
			/// <summary>Double Wide Effect</summary>
			FT_DOUBLEWIDE=1, 
			/// <summary>Compress Effect</summary>
			FT_COMPRESS=2, 
			/// <summary>NA</summary>
			FT_CURRENT=4 
		};	 // Font types

		/// <summary>Describes the status of a print job.</summary>
		public enum StatusMessageTypes : int
		{
			/// <summary>No status.</summary>
			SM_NONE = 0,
			/// <summary>Executed when a write is incomplete.</summary>
			SM_WRITEINCOMPLETE = 1,
			/// <summary>Executed when a job is started.</summary>
			SM_STARTDOC = 2,
			/// <summary>Executed when a page is started.</summary>
			SM_STARTPAGE = 3,
			/// <summary>Executed when a page is ended.</summary>
			SM_ENDPAGE = 4,
			/// <summary>Executed when a job is ended.</summary>
			SM_ENDDOC = 5,
			/// <summary>Executed when user cancels job.</summary>
			SM_USERCANCEL = 6,
			/// <summary>Executed when the user cancels job.</summary>
			SM_CANCEL = 7,
			/// <summary>Executed when a job is completed.</summary>
			SM_FINISHED = 8,
			/// <summary>Executed when a job is successfully completed.</summary>
			SM_COMPLETE = 9
		}	// End of enum StatusMessageTypes

		/// <summary>Typical delegate required by .NET development 
		/// practices for event instantiation.</summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="e">The arguments of the event.</param>
		public delegate void HeaderEventHandler(object source, System.EventArgs e);
		/// <summary>Typical delegate required by .NET development 
		/// practices for event instantiation.</summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="e">The arguments of the event.</param>
		public delegate void FooterEventHandler(object source, System.EventArgs e);	// End of delegate FooterEventHandler

		/// <summary>Part of the status message event mechanism.</summary>
		public class StatusMessageArgs : System.EventArgs
		{
			/// <summary>
			/// What type of status message that represents the event.
			/// </summary>
			public StatusMessageTypes MessageType;

			/// <summary>
			/// Internal to package only.
			/// </summary>
			/// <param name="msgType">The type of message.</param>
			internal StatusMessageArgs(StatusMessageTypes msgType)
			{
				MessageType = msgType;
			}
		}

		/// <summary>Typical delegate required by .NET development practices 
		/// for event instantiation.</summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="e">The arguments of the event.</param>
		public delegate void StatusMessageEventHandler(object source, 
			StatusMessageArgs e);	// End of delegate StatusMessageEventHandler

		/// <summary>Part of the warning message event mechanism.</summary>
		public class WarningMessageArgs : System.EventArgs
		{
			/// <summary>
			/// Type of device.
			/// </summary>
			public string DeviceType;
			/// <summary>
			/// Error code for the error.
			/// </summary>
			public int ErrorCode;

			private string GetLogicalPrinterPort()
			{
				// This reads the shared static engine, so the device type reflects the engine at
				// the time the warning is built.
				if (Honeywell.Mobility.Print.LinePrinter.CommEng.printerSettings.FileName.Get().Length > 0)
					return ("FILE");
				else
					return(LinePrinter.CommEng.portSettings.Port.GetStr().ToUpper());
			}	// End of method GetLogicalPrinterPort

			/// <summary>
			/// Internal to the package only.
			/// </summary>
			/// <param name="eCode">The error code.</param>
			internal WarningMessageArgs(int eCode)
			{
				// The device type is captured when the arguments are built, not when a handler
				// reads them.
				DeviceType = GetLogicalPrinterPort();
				ErrorCode = eCode;
			}
		}	// End of class WarningMessageArgs

		/// <summary>Typical delegate required by .NET development 
		/// practices for event instantiation.</summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="e">The arguments of the event.</param>
		public delegate void WarningMessageEventHandler(object source, 
			WarningMessageArgs e);	// End of delegate WarningMessageEventHandler

		/// <summary>Describes if an IOCTL is for a print job.</summary>
		public enum MethodCategoryCode : int
		{
			/// <summary>IOCTL_HSP_FOR_LP_CONSTRUCTOR.</summary>
			Constructor,
			/// <summary>IOCTL_HSP_FOR_LP_OPEN.</summary>
			Open,
			/// <summary>IOCTL_HSP_FOR_LP_CLOSE.</summary>
			Close,
			/// <summary>IOCTL_HSP_FOR_LP_WRITE.</summary>
			Write,
			/// <summary>IOCTL_HSP_FOR_LP_ADMIN.</summary>
			Administration
		}	// End of enum MethodCategoryCode

		/// <summary>Describes which method was called.</summary>
		public enum MethodIdentification : int
		{
			/// <summary>Method ActualFormFeed.</summary>
			ActualFormFeed,
			/// <summary>Method Bitmap.</summary>
			Bitmap,
			/// <summary>Method BoldOff.</summary>
			BoldOff,
			/// <summary>Method BoldOn.</summary>
			BoldOn,
			/// <summary>Method Cancel.</summary>
			Cancel,
			/// <summary>Method Close.</summary>
			Close,
			/// <summary>Method Compress.</summary>
			Compress,
			/// <summary>Method DoubleWide.</summary>
			DoubleWide,
			/// <summary>Method EnumeratePrinters.</summary>
			EnumeratePrinters,
			/// <summary>Method FlushBuffer.</summary>
			FlushBuffer,
			/// <summary>Method FontSelect.</summary>
			FontSelect,
			/// <summary>Method FormFeed.</summary>
			FormFeed,
			/// <summary>Method ItalicOff.</summary>
			ItalicOff,
			/// <summary>Method ItalicOn.</summary>
			ItalicOn,
			/// <summary>Method LinePrinter.</summary>
			LinePrinter,
			/// <summary>Method LineWillFit.</summary>
			LineWillFit,
			/// <summary>Method NewLine.</summary>
			NewLine,
			/// <summary>Method NoOrphan.</summary>
			NoOrphan,
			/// <summary>Method Normal.</summary>
			Normal,
			/// <summary>Method Open.</summary>
			Open,
			/// <summary>Method ResetFont.</summary>
			ResetFont,
			/// <summary>Method StrikeOutOff.</summary>
			StrikeOutOff,
			/// <summary>Method StrikeOutOn.</summary>
			StrikeOutOn,
			/// <summary>Method UnderlineOff.</summary>
			UnderlineOff,
			/// <summary>Method UnderlineOn.</summary>
			UnderlineOn,
			/// <summary>Method Write.</summary>
			Write,
			/// <summary>Method WriteFile.</summary>
			WriteFile,
			/// <summary>Method GetStatus.</summary>
			GetStatus,
			/// <summary>Method GetConfiguration.</summary>
			GetConfiguration,
			/// <summary>Method WriteLn.</summary>
			WriteLn		
		}	// End of enum MethodIdentification

		/// <summary>Describes how the orphan mode should behave.</summary>
		public enum OrphanMode: int
		{
			/// <summary>Specified current line mode.</summary>
			OM_CURRENT,
			/// <summary>Specifies to move to the bottom of the page.</summary>
			OM_BOTTOM
		}

		#endregion

		#region Members
		private bool bBitBucket;				// Boolean value to denote if it is
							// okay to write to the printer.
		private bool bStarted;					// Specifies if the job is in
							// progress.
		private uint footerLines;					// Stores the number of lines that
							// the footer uses on the page.
		private uint lineNumber;					// Current line number that job is
							// on.
		private bool noRecurse;					// Boolean value to denote if a
							// method has recursed itself many
							// needless times.
		private uint pageNumber;					// Current page number that job is
							// on.

		private static uint npcpEventCounter=0;
		private static bool stillPrinting;				// Boolean value to denote if the
							// writes are still allowable.

		private FontStyleFlags currentFontStyle;		// Current font style enumeration
							// being used by the Honeywell
							// printer.
		private FontTypeFlags currentFontType;		// Current font type enumeration
							// being used by the Honeywell
							// printer.
		private FontEffectFlags currentFontEffect;	// Current font effect enumeration
							// being used by the Honeywell
							// printer.

		private static event HeaderEventHandler HeaderEventStatic;
							// Delegate for Header event.
		private static event FooterEventHandler FooterEventStatic;
							// Delegate for Footer event.
		private static event StatusMessageEventHandler 
			StatusMessageEventStatic;
		private static event WarningMessageEventHandler 
			WarningMessageEventStatic;

		private event HeaderEventHandler headerEventEx;
		private event FooterEventHandler footerEventEx;
		private event StatusMessageEventHandler statusMessageEventEx;
		private event WarningMessageEventHandler warningMessageEventEx;

		#endregion

		private string printerID;
		private string configurationFile = "ITC_CONFIG.XML";

		#region Constructors
		/// <summary>
		/// The constructor for this library.
		/// </summary>
		public LinePrinter(string FileName, string Printer)
		{
			ConfigurationFile=FileName;
			PrinterID=Printer;
		}

		/// <summary>
		/// The constructor for this library.
		/// </summary>
		public LinePrinter(string Printer)
		{
			ConfigurationFile="ITC_CONFIG.XML";
			PrinterID=Printer;
		}

		/// <summary>
		/// The constructor for this library.
		/// </summary>
		public LinePrinter()
		{
			// Nothing to do here.
		}	// End of method LinePrinter
		#endregion

		#region PublicProperties
		/// <summary>
		/// Gets the number of the page being printed.
		/// </summary>
		public uint PageNumber
		{
			get {return (pageNumber);}
		}	// End of property PageNumber

		/// <summary>
		/// Sets whether we are still printing.
		/// </summary>
		private static void SetStillPrinting(bool val)
		{
			// The engine's flag and this class's copy are set together, so both layers stop
			// writing at the same moment.
			CommunicationEngine.StillPrinting = val;
			stillPrinting = val;
		}

		/// <summary>
		/// Checks to see if we are still printing.
		/// </summary>
		public static bool StillPrinting
		{
			get {return (stillPrinting);}
		}	// End of property StillPrinting
		#endregion

		#region PublicStatics
		/// <summary>
		/// Returns the fully qualified file name for given file, assuming the file resides in the same directory as the drivers
		/// or in the root of the filesystem, in that order.
		/// </summary>
		/// <param name="FileName">Name of the file to find.</param>
		/// <returns>Fully qualified filename.</returns>
		internal static string FileLocation(string FileName)
		{
			string fullname;
			fullname = FileName;

			// We can potentially get file name or path. If we get path, take it at its word. If we get just a file, look in the assembly directory.
			// In either case, check first, assume it's a file name, and that it is in the same place as our assembly.

			if (((FileName.IndexOf('\\') < 0)) && ((FileName.IndexOf(":") < 0)))
			{
				fullname = (System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\") + FileName;
				// Location is a plain path; a "file:\" prefix, six characters, is still stripped here.
				if (fullname.StartsWith("file:\\"))
				{
					fullname = fullname.Substring(6);
				}
				
				if (!File.Exists(fullname))
				{
					fullname = "\\" + FileName;
					if (!File.Exists(fullname))
					{
						// This is just here for legacy compatibility, if we throw out the compatibility,
						// go ahead and toss this way of saying where the file is. 
						fullname = FileName;
					}
				}
			}
			
			return (fullname);
		}

		/// <summary>
		/// Enumerates the printers in the configuration file passed to LinePrinter.
		/// </summary>
		/// <param name="FileName">The XML file to use.</param>
		/// <returns>Returns as a 2-dimensional array of strings.</returns>
		public static string[,] EnumeratePrinters(string FileName)
		{
			try
			{
				return (CommunicationEngine.EnumeratePrinters(FileLocation(FileName)));
			}
			catch (Exception E)
			{
				// Any CommunicationEngineException from the engine is reported as an invalid
				// configuration file. Everything else becomes a system error that wraps the original.
				if (E is CommunicationEngineException)
					throw new LinePrinterException(LinePrinterException.ErrorTypes.CONFIG_ERROR,
						-2147220222 /*E_PRN_INVALID_CONFIG*/,
						MethodIdentification.EnumeratePrinters, "Unknown", "Invalid XML config file."
						);
				else
                    throw new LinePrinterException(LinePrinterException.ErrorTypes.SYSTEM_ERROR,
                        -2147418113 /*E_UNEXPECTED*/,
                        MethodIdentification.EnumeratePrinters, "Unknown", "Unexpected error in EnumeratePrinters.", E);
			}
		}

		/// <summary>
		/// Enumerates the printers in the configuration file passed to LinePrinter.
		/// </summary>
		public static string[,] EnumeratePrinters()
		{
			// Should really get the name of the XML file used from the printer
			// settings.
			return (EnumeratePrinters("ITC_CONFIG.XML"));
		}	// End of method EnumeratePrinters

		#endregion


		#region Methods

		#region OpenMethods

		/// <summary>
		/// Opens a connection to the printer device
		/// </summary>
		public void Open ()
		{
			// Empty string and 65536 mean the port from the configuration file is used unchanged.
			OpenHelper("", 65536);
		}

		/// <summary>
		/// Opens up a connection to the printer with a new port.
		/// </summary>
		/// <remarks>In the case of a COMM port, ignores port altogether. In all other cases
		/// portStr is ignored.</remarks>
		/// <param name="portStr">New port identification (opt.).</param>
		public void Open (string portStr)
		{
			OpenHelper(portStr, 65536);
		}

		/// <summary>
		/// Exception-wrapping open routine.
		/// </summary>
		/// <param name="portStr">The new port.</param>
		public void Open (string portStr, int newPort)
		{
			// 65536 is the "no port number given" value used by all overloads. An explicit port
			// must be below it.
			if (newPort >= 65536)
			{
				throw new LinePrinterException(
					LinePrinterException.ErrorTypes.CONFIG_ERROR, 
					-2147221454 /*E_PRN_INVALID_PORT*/, 
					MethodIdentification.Open, "Invalid printer port specification."
					);
			}
			OpenHelper(portStr, newPort);
		}	// End of method Open

		/// <summary>
		/// Sets up the communication to the printer.
		/// </summary>
		/// <param name="portStr"></param>
		/// <param name="newPort"></param>
		private void CommunicationSetup(string portStr, int newPort)
		{
			// The engine is created lazily on first open or query. It defaults to ITC_CONFIG.XML
			// and to the first printer listed there ([0,0]).
			if (CommEng==null)
			{
				if (ConfigurationFile==null)
				{
					ConfigurationFile="ITC_CONFIG.XML";
				}
				if (PrinterID==null)
				{
					// With no printer named, the first printer in the configuration file is used.
					// An empty list fails here.
					PrinterID=EnumeratePrinters()[0,0];
				}
				LPConstruct();
			}

			if (CommEng==null)
			{
				throw new Exception("ComEng Creation Error");
			}
			
			// Socket ports take no override from the caller. For every other port type, overrides
			// apply only if a string or a port number was actually passed.
			if (CommEng.portSettings.Port.GetStr().CompareTo("SOCKET")!=0)
			{
				// If the unit is not a socket, don't do anything here.
				if (portStr!=null && portStr.Length>0 || newPort!=65536)
				{
					// Sometimes the printer setting is hard-coded in the XML file.
					// If so, ignore this extra information altogether!
					if (this.GetLogicalPrinterPort().CompareTo("FILE")!=0)
					{
						// For COM ports, only a port name beginning with "COM" is accepted, and a
						// port number is rejected. The new name replaces the configured port.
						if (this.GetLogicalPrinterPort().StartsWith("COM"))
						{
							// Only parameter allowed is a port "COM9", etc.
							if (newPort!=65536 || !portStr.StartsWith("COM"))
							{
								throw (new LinePrinterException(
									LinePrinterException.ErrorTypes.CONFIG_ERROR, 
									-2147221417 /*E_PRN_BAD_ARG_FOR_PORT_TYPE*/, MethodIdentification.Open,
									"Invalid parameter for port type."
									));
							}
							CommEng.portSettings.Port.Put(portStr);
							return;
						}
						else if (this.GetLogicalPrinterPort().ToUpper().Equals("WPPORT"))
						{
							// Only parameter allowed: port for O/S Port Connection. Cannot be
							// used with a new port.
							if (newPort!=65536)
							{
								throw (new LinePrinterException(
									LinePrinterException.ErrorTypes.CONFIG_ERROR, 
									-2147221417 /*E_PRN_BAD_ARG_FOR_PORT_TYPE*/, MethodIdentification.Open,
									"Invalid parameter for port type."
									));
							}
							// Sets to connect to the port.
							CommEng.portSettings.ConnectionPort.Put(portStr);
							return;
						}
						else if (this.GetLogicalPrinterPort().ToUpper().Equals("WIFI"))
						{
							// For Wi-Fi, the string is an IP address and the number is the IP
							// port. Either one can be given alone.
							if (portStr!=null && portStr.Length>0)
							{
								CommEng.portSettings.IPAddress.Put(portStr);
							}
							// Now, we need to also check for if a new port number has been specified.
							if (newPort!=65536)
							{
								CommEng.portSettings.IPPort.Put(newPort.ToString());
							}
						}
						else
						{
							// Any other logical port type cannot take overrides.
							throw (new LinePrinterException(
								LinePrinterException.ErrorTypes.CONFIG_ERROR, 
								-2147221417 /*E_PRN_BAD_ARG_FOR_PORT_TYPE*/, MethodIdentification.Open,
								"Invalid parameter for port type."
								));
						}
					}
				}
			}
		}	// End of method CommunicationSetup

		/// <summary>
		/// Exception catching routine for Open methods.
		/// </summary>
		/// <param name="portStr">The string representing the port.</param>
		/// <param name="newPort">The new port number.</param>
		private void OpenHelper(string portStr, int newPort)
		{
            CommunicationSetup(portStr, newPort);

            LinePrinterException errret = null;

            try
            {
                // Handlers are attached as static or shared subscriptions. Earlier attachments are
                // removed first, so reopening does not deliver each warning more than once. The
                // counter records how many are attached.
                while (LinePrinter.npcpEventCounter > 0)
                {
                    NPCPPrint.NPCPEventSink.NPCPWarningEvent -= HandleNPCPErr;
                    CommEng.Warning -= this.CommEng_Warning;
                    LinePrinter.npcpEventCounter--;
                }
                LinePrinter.npcpEventCounter++;
                NPCPPrint.NPCPEventSink.NPCPWarningEvent += HandleNPCPErr;
                CommEng.Warning += this.CommEng_Warning;
                pageNumber = 1;
                lineNumber = 0;
                bBitBucket = false;
                noRecurse = false;
                bStarted = true;
                LinePrinter.SetStillPrinting(true);
                currentFontType = FontTypeFlags.FT_NORMAL;
                currentFontStyle = FontStyleFlags.FS_NORMAL;
                currentFontEffect = FontEffectFlags.FE_NORMAL;

                // The port is opened only after counters, flags and font state are reset, so
                // warnings raised during open see a fresh job.
                CommEng.InitializePort(portStr, newPort);

                // STARTDOC is raised before any footer measurement, so footer handlers run inside
                // a started job.
                FireStatusMessageEvent
                    (StatusMessageTypes.SM_STARTDOC);

                // See if we need to calculate the footer lines.
                if (CommEng.PrintableLines != 0)
                {
                    // Footer measurement only makes sense when the printer has a page length. With
                    // PrintableLines of 0, footerLines keeps its old value and no page breaks are
                    // computed.
                    bBitBucket = true;
                    CommEng.ResetBuffer();
                    FontSelect(FontTypeFlags.FT_NORMAL,
                        FontStyleFlags.FS_NORMAL,
                        FontEffectFlags.FE_NORMAL);
                    // Measure the footer without printing it. With bBitBucket set, NewLine only
                    // counts lines and clears the buffer, so the footer handlers run "dry". For
                    // example, a footer that writes two lines with WriteLn moves lineNumber from 0
                    // to 2, so footerLines becomes 2. lineNumber is then put back, so the real
                    // page still starts at line 0.
                    uint savedLineNumber = lineNumber;
                    FireFooterEvent();
                    footerLines = lineNumber - savedLineNumber;
                    lineNumber = savedLineNumber;
                    // This must be cleared before any real output. While it is set, every NewLine
                    // throws its buffer away.
                    bBitBucket = false;
                }

                // Leave the printer in a known normal font before the first user write.
                FontSelect(FontTypeFlags.FT_NORMAL,
                    FontStyleFlags.FS_NORMAL,
                    FontEffectFlags.FE_NORMAL);

                CommEng.Flush();
            }	// End of main try
            catch (Exception E)
            {
                // The original exception is mapped to a LinePrinterException and always rethrown.
                // Open has no failure return value.
                errret = ExceptionHandler(E, MethodIdentification.Open, "Open");
                // A failed open leaves no job: the port is released, and Close, with no job
                // started, drops the shared engine and the NPCP subscription.
                bStarted = false;
                LinePrinter.SetStillPrinting(false);
                try { CommEng.ClosePort(); } catch (Exception) { }
                Close();
                throw (errret);
            }	// End of main catch
        }	// End of method OpenHelper

		private void CommEng_Warning(object sender, CommunicationEngine.WarningEventArgs e)
		{
			// Warnings with errLevel 1 are dropped when no instance warning handler is attached.
			// Any other warning with no instance handler cancels the job.
			if (e.errLevel==1 && this.warningMessageEventEx==null)
			{
				return;
			}
			if (this.warningMessageEventEx==null)
			{
				Abort();
			}
			else
			{
				FireWarningMessageEvent(e.errNum);
			}
		}

		#endregion

		/// <summary>
		/// 
		/// Closes the printer object
		/// 
		/// @return: Value indicates success or failure of function
		/// 
		/// </summary>
		public int Close()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			// Closing a job that was never opened clears the engine and returns -1. No status
			// events are raised.
			try
			{
				//Check to see if the device has been opened first
				if(bStarted == false)
				{
					CommEng = null;
					return -1;
				}

				//If function was successful, print the beginning document
				//string
				FireStatusMessageEvent
					(StatusMessageTypes.SM_ENDDOC);

				// Do the real close of it.
				if (CommEng!=null)
				{
					CommEng.ClosePort();
				}

				//If function was successful, print the finished document
				//string
				FireStatusMessageEvent
					(StatusMessageTypes.SM_FINISHED);
		
				// COMPLETE is reported only if the job was not cancelled. SM_FINISHED is raised
				// either way.
				if (LinePrinter.StillPrinting)
				{
					//If function was successful, print the successful
					//completion document string
					FireStatusMessageEvent(StatusMessageTypes.SM_COMPLETE);
				}
				bStarted = false;

				LinePrinter.SetStillPrinting(false);
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Close, "Close");
			}
			finally
			{
				// Close the current print job out.
				CommEng = null;
				// Event subscriptions are always released here, even if closing the port failed.
				// Any mapped exception is rethrown only after that cleanup.
				while (LinePrinter.npcpEventCounter>0)
				{
					NPCPPrint.NPCPEventSink.NPCPWarningEvent -= HandleNPCPErr;
					--LinePrinter.npcpEventCounter;
				}

				if (errret!=null)
				{
					throw errret;
				}
			}

			return (1);
		}	// End of method Close

		/// <summary>
		/// 
		/// Writes a string to the print device
		/// 
		/// @param: chars	-	The character array to write out
		/// 
		/// @return: Number of characters written to the device
		/// 
		/// </summary>
		public int Write(char[] chars)
		{
			// Declare variables.
			LinePrinterException	errret = null;
	
			try 
			{
				// Call the communication engine
				if (LinePrinter.StillPrinting)
					CommEng.WriteCharArray(chars);
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Write, "Write");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			// After a cancel, nothing is written and -1 is returned instead of the length.
			if (LinePrinter.StillPrinting == false)
				return -1;

			//Return the number of characters written
			return chars.Length;
		}	// End of method Write

		/// <summary>
		/// Writes a string to the print device (overloaded version).
		/// </summary>
		/// <param name="str">The string to write</param>
		/// <returns>Returns the length of the stream (number of characters) 
		/// written.</returns>
		public int Write(String str)
		{
			return (Write(str.ToCharArray()));
		}	// End of method Write

		/// <summary>
		/// 
		/// Writes a string array to the print device
		/// 
		/// @param: bytes	-	The byte array to write out
		/// 
		/// @return: Number of bytes written to the device
		/// 
		/// </summary>
		public int Write(byte[] bytes)
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				//If still printing, go ahead and write
				if(LinePrinter.StillPrinting == false) return -1;
						
				//Call the communication engine
				return CommEng.WriteByteArray(bytes);
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Write, "Write");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return (-1);
		}

		/// <summary>
		/// Writes a character string to the device with a 
		/// carriage return.
		/// </summary>
		/// <param name="chars">The sequence of characters to write.</param>
		/// <returns>The number of characters written.</returns>
		public int WriteLn(char[] chars)
		{
			int retval = Write(chars);
			// The result is the characters written plus NewLine's return value. That is 1
			// normally, and -1 when the job is cancelled.
			retval += NewLine();

			return retval;
		}	// End of method WriteLn

		/// <summary>
		/// Writes a string to the device with a carriage return.
		/// </summary>
		/// <param name="str">The string to write.</param>
		/// <returns>The number of characters written.</returns>
		public int WriteLn(String str)
		{
			int retval = Write(str.ToCharArray());
			retval += NewLine();

			return retval;
		}	// End of method WriteLn

		/// <summary>
		/// Writes a byte string to the device with a carriage return.
		/// </summary>
		/// <param name="bytes">The string to write.</param>
		/// <returns>The number of characters written.</returns>
		public int WriteLn(byte[] bytes)
		{
			int retval = Write(bytes);
			retval += NewLine();

			return retval;
		}	// End of method WriteLn

		/// <summary>
		/// 
		/// Flushes the buffer contents
		/// 
		/// @return: Return the success or failure of buffer flush
		/// 
		/// </summary>
		public int FlushBuffer()
		{
			// Declare variables.
			LinePrinterException 	errret 	= null;

			if (LinePrinter.StillPrinting == false) return -1;
			try
			{
				//Call the flush routine in the communication engine
				CommEng.Flush();

				//Call was successful
				return 1;
			}	// End of main try
			catch (Exception E) 
			{
				errret = ExceptionHandler(E, MethodIdentification.FlushBuffer, "FlushBuffer");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			//If we got here, something bad happened
			return 0;
		}	// End of method FlushBuffer

		/// <summary>
		/// Writes a binary file
		/// </summary>
		/// <param name="FileName">Name of the file.</param>
		public int WriteFile(string FileName)
		{
			if (LinePrinter.StillPrinting == false) return -1;
			FileStream fs = null;
			BinaryReader br = null;

			try 
			{
				// Open the file for reading
				fs = new FileStream(LinePrinter.FileLocation(FileName), FileMode.Open, FileAccess.Read);

				//Associate the file with a binary reader
				br = new BinaryReader(fs);

				//Declare my byte array reader
				byte [] buffer = null;

				//Write 128 bytes at a time until we reach the end of the 
				//spool file
				while((LinePrinter.StillPrinting == true) && (fs.Length != fs.Position))
				{
					//Read 128 bytes from the file
					buffer = br.ReadBytes((int) Math.Min(128, fs.Length - fs.Position ));

					//Write these 128 bytes to the com engine
					if (LinePrinter.StillPrinting == true)
					{
						CommEng.WriteByteArray(buffer);
					}
				}//end while((bStillPrinting==true) && ...

				//Declare the size variable to the length of the file
				int size = (int) fs.Length;

				//Close the file and 
				br.Close();
				fs.Close();

				//Flush the print buffer
				CommEng.Flush();
				//Return the file size
				return size;
			}	// End of main try
			//Catch any exception errors
			catch (Exception E) 
			{
				//Close theFileStream if it's open.
				if (br != null)
					br.Close();
				if (fs != null)
					fs.Close();

				throw ExceptionHandler(E, MethodIdentification.WriteFile, "WriteFile");
			}
		}	// End of method WriteFile

		/// <summary>
		/// 
		/// Performs a successful bit map print.
		/// 
		/// @param: _dwStartCol	-	Start of the x position on the print media
		/// @param: _dwHeight	-	Height of the bitmap in pixels
		/// @param: _dwWidth	-	Width of the bitmap in bits
		/// @param: _bsFilename	-	The name of the bitmap file
		/// 
		/// @return: Height of the bitmap print
		/// </summary>
		public int Bitmap  	(	
								uint	_dwStartCol,					
								uint	_dwHeight,					
								uint	_dwWidth,					
								String	_bsFilename
							)
		{
			// Declare variables
			LinePrinterException errret = null;

			if (LinePrinter.StillPrinting == false) return -1;
			
			try 
			{
				//Should we orphan the image on teh current page, or move to the next page?
				this.NoOrphan(_dwHeight, OrphanMode.OM_CURRENT);

				//Append header information to the output buffer.
				this.CheckForHeader();

				int height = CommEng.Bitmap  (	
					_dwStartCol,					
					_dwHeight,					
					_dwWidth,
					LinePrinter.FileLocation(_bsFilename)
					);

				// The line counter advances by the requested height, in the same units NoOrphan
				// checked against, and only when the engine reports a positive height.
				if (height >0)
				{
					lineNumber += _dwHeight;
				}

				return (height);
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Bitmap, "Bitmap");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method Bitmap

		/// <summary>
		/// 
		/// Turns bolding off
		/// 
		/// @return: status indicating success or failure of operation
		/// 
		/// </summary>
		public int BoldOff()
		{	
			LinePrinterException	errret = null;
			try 
			{
				//Set the current font style
				currentFontStyle = (LinePrinter.FontStyleFlags) (((byte) currentFontStyle) & ~((byte) LinePrinter.FontStyleFlags.FS_BOLD));

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfBoldOff)
					return CommEng.SendBoldOffSeq();
				else
					return 0;
			}	// End of main try
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.BoldOff, "BoldOff");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method BoldOff

		/// <summary>
		/// 
		/// Turns bolding on 
		/// 
		/// @return: status indicating success or failure of operation
		/// 
		/// </summary>
		public int BoldOn()
		{
			// Declare variables.
			LinePrinterException	errret = null;
			try 
			{
				//Set the current font style
				currentFontStyle |= FontStyleFlags.FS_BOLD;

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfBoldOn)
					return CommEng.SendBoldOnSeq();
				else
					return 0;
			}	// End of main try
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.BoldOn, "BoldOn");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
			
			return -1;
		}	// End of method BoldOn

		/// <summary>
		/// Turns italics on
		/// </summary>
		public int ItalicOn()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				//Set the current font style
				currentFontStyle |= FontStyleFlags.FS_ITALIC;

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfItalicOn)
					return CommEng.SendItalicOnSeq();
				else
					return 0;
			}	// End of main try
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.ItalicOn, "ItalicOn");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method ItalicOn

		/// <summary>
		/// Turns italics off
		/// </summary>
		public int ItalicOff()
		{
			// Declare variables
			LinePrinterException	errret = null;

			try 
			{
				currentFontStyle = (LinePrinter.FontStyleFlags) (((uint) currentFontStyle) & ~((uint) LinePrinter.FontStyleFlags.FS_ITALIC));

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfItalicOff)
					return CommEng.SendItalicOffSeq();
				else
					return 0;
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.ItalicOff, "ItalicOff");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method ItalicOff


		/// <summary>
		/// Turns normal font type on
		/// </summary>
		public int Normal()
		{
			// Declare variables
			LinePrinterException	errret = null;

			try 
			{
				// Normal clears style and effect through ResetFont, as well as setting the type.
				ResetFont();

				currentFontType = LinePrinter.FontTypeFlags.FT_NORMAL;
        
				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfNormal)
					return CommEng.SendNormalFontSeq();
				else
					return 0;

			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Normal, "Normal");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
			
			return -1;
		}	// End of method Normal


		/// <summary>
		/// Turns double wide mode on.
		/// </summary>
		public int DoubleWideOn()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				currentFontType = LinePrinter.FontTypeFlags.FT_DOUBLEWIDE;

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfDoubleWide)
					return CommEng.SendDoubleWideSeq();
				else
					return 0;
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.DoubleWide, "DoubleWide");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method DoubleWideOn


		/// <summary>
		/// Turns double wide mode off.
		/// </summary>
		public int DoubleWideOff()
		{
			// Declare variables 
			LinePrinterException	errret = null;

			try 
			{
				if (LinePrinter.StillPrinting == false) return -1;

				currentFontType = LinePrinter.FontTypeFlags.FT_NORMAL;

				// There is no separate double-wide-off sequence here. The whole font is reissued
				// with the type set to normal.
				return FontSelect(currentFontType, currentFontStyle, 
					currentFontEffect);
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.DoubleWide, "DoubleWide");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method DoubleWideOff


		/// <summary>
		/// Turns underline mode on
		/// </summary>
		public int UnderlineOn()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				currentFontEffect |= LinePrinter.FontEffectFlags.FE_UNDERLINE;

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfUnderlineOn)
					return CommEng.SendUnderlineOnSeq();
				else
					return 0;
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.UnderlineOn, "UnderlineOn");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
			
			return -1;
		}	// End of method UnderlineOn


		/// <summary>
		/// Turns underline off.
		/// </summary>
		public int UnderlineOff()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				currentFontEffect = (LinePrinter.FontEffectFlags) (((uint) currentFontEffect) & ~((uint) LinePrinter.FontEffectFlags.FE_UNDERLINE));

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfUnderlineOff)
					return CommEng.SendUnderlineOffSeq();
				else
					return 0;
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.UnderlineOff, "UnderlineOff");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
			
			return -1;
		}	// End of method UnderlineOff


		/// <summary>
		/// Turns compress mode on
		/// </summary>
		public int CompressOn()
		{
			// Declare variables
			LinePrinterException	errret = null;

			try 
			{
				currentFontType = LinePrinter.FontTypeFlags.FT_COMPRESS;

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfCompress)
					return CommEng.SendCompressFontSeq();
				else
					return 0;				
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Compress, "Compress");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method CompressOn


		/// <summary>
		/// Turns compress mode off
		/// </summary>
		public int CompressOff()
		{	
			LinePrinterException	errret = null;
			
			try 
			{
				currentFontType = LinePrinter.FontTypeFlags.FT_NORMAL;

				if (LinePrinter.StillPrinting == false) return -1;

				// Compress is turned off by reissuing the font with a normal type, and only when
				// the printer supports compress at all.
				if (CommEng.IsCapableOfCompress)
					return FontSelect(currentFontType, currentFontStyle, 
						currentFontEffect);
				else
					return 0;
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Compress, "Compress");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of CompressOff


		/// <summary>
		/// Turns strikeout on
		/// </summary>
		public int StrikeOutOn()
		{
			// Declare variables
			LinePrinterException	errret = null;
			
			try 
			{
				currentFontEffect |= LinePrinter.FontEffectFlags.FE_STRIKEOUT;

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfStrikeOutOn)
					return CommEng.SendStrikeOutOnSeq();
				else
					return 0;
			}	// End of main try
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.StrikeOutOn, "StrikeOutOn");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method StrikeOutOn


		/// <summary>
		/// Turns strikeout off
		/// </summary>
		public int StrikeOutOff()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				currentFontEffect = (LinePrinter.FontEffectFlags) (((uint) currentFontEffect) & ~((uint) LinePrinter.FontEffectFlags.FE_STRIKEOUT));

				if (LinePrinter.StillPrinting == false) return -1;

				if (CommEng.IsCapableOfStrikeOutOff)
					return CommEng.SendStrikeOutOffSeq();
				else
					return 0;
			}	// End of main try
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.StrikeOutOff, "StrikeOutOff");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method StrikeOutOff

		/// <summary>
		/// Selects the font to be used.
		/// </summary>
		/// <param name="type">The type of font.</param>
		/// <param name="style">The style of the font.</param>
		/// <param name="effect">The printing effect of the font.</param>
		/// <returns></returns>
		private int FontSelect(FontTypeFlags type, FontStyleFlags style, 
			FontEffectFlags effect)
		{
			// Declare variables
			LinePrinterException	errret = null;

			try 
			{
				// These cascading switches apply type, then style, then effect. Each goto falls to
				// the next level. A *_CURRENT value leaves that level as it is. Only the full
				// chain reaching FE_CURRENT returns 1, and any value outside the listed cases
				// returns 0.
				switch (type)
				{
					case FontTypeFlags.FT_NORMAL:
						Normal();
						goto case FontTypeFlags.FT_CURRENT;
					case FontTypeFlags.FT_DOUBLEWIDE:
						DoubleWideOn();
						goto case FontTypeFlags.FT_CURRENT;
					case FontTypeFlags.FT_COMPRESS:
						CompressOn();
						goto case FontTypeFlags.FT_CURRENT;
					case FontTypeFlags.FT_CURRENT:
						switch (style)
						{
							// FS_NORMAL clears both bold and italic. The single-flag cases only
							// turn their flag on and leave the other unchanged.
							case FontStyleFlags.FS_NORMAL:
								BoldOff();
								ItalicOff();
								goto case FontStyleFlags.FS_CURRENT;
							case FontStyleFlags.FS_BOLD:
								BoldOn();
								goto case FontStyleFlags.FS_CURRENT;
							case FontStyleFlags.FS_ITALIC:
								ItalicOn();
								goto case FontStyleFlags.FS_CURRENT;
							case FontStyleFlags.FS_BOLDITALIC:
								BoldOn();
								ItalicOn();
								goto case FontStyleFlags.FS_CURRENT;
							case FontStyleFlags.FS_CURRENT:
								switch (effect)
								{
									case FontEffectFlags.FE_NORMAL:
										UnderlineOff();
										StrikeOutOff();
										goto case FontEffectFlags.FE_CURRENT;
									case FontEffectFlags.FE_STRIKEOUT:
										StrikeOutOn();
										goto case FontEffectFlags.FE_CURRENT;
									case FontEffectFlags.FE_UNDERLINE:
										UnderlineOn();
										goto case FontEffectFlags.FE_CURRENT;
									case FontEffectFlags.FE_STRIKEOUTUNDERLINE:
										StrikeOutOn();
										UnderlineOn();
										goto case FontEffectFlags.FE_CURRENT;
									case FontEffectFlags.FE_CURRENT:
										return (1);
									default:
										return (0);
								}	// End of switch on font effect flags
							default:
								return (0);
						}	// End of switch on font style flags
					default:
						return (0);
				}	// End of switch on font type flags
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.FontSelect, "FontSelect");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method FontSelect

		/// <summary>
		/// The actual implementation of form feed.
		/// </summary>
		/// <returns></returns>
		public int ActualFormFeed()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try
			{
				if (LinePrinter.StillPrinting == false) return -1;

				int CharactersWritten = 0;

				//Advance the page number counter
				pageNumber ++;

				//Reset the line number for this new page
				lineNumber = 0; 

				// The page and line counters advance even when the printer has no form-feed
				// sequence, so paging stays consistent. In that case, 0 characters are reported.
				if (CommEng.IsCapableOfFormFeed)
				{
					//If the communications engine is capable of a form feed, process
					CharactersWritten = CommEng.SendFormFeedSeq();

					CommEng.Flush();

				}	// End of if(CommEng.IsCapableOfFormFeed)

				//Return success
				return CharactersWritten;

			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.ActualFormFeed, "ActualFormFeed");
			}	// End of main catch

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			//Return failure
			return -1;
		}	// End of method ActualFormFeed


		/// <summary>
		/// 
		/// Checks for possible orphan condition if adding the specified number of
		/// lines to the current line number.
		/// 
		/// @param: NumLines	-	Specifies the number of lines to check.
		/// @param: mode		-	Specifies which line check mode to use.
		///								OM_CURRENT	- 	If there is an orphan condition
		///											on the current line number, a form
		///											feed is generated up front.
		///								OM_BOTTOM	-	If there is an orphan condition
		///											on the current line number, a
		///											series of carriage return-line feeds
		///											are generated to move the printer
		///											to the bottom of the page before
		///											the form feed.
		/// 
		/// @return status indicating success or failure of operation
		/// 
		/// </summary>
		public int NoOrphan(uint NumLines, OrphanMode om)
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try 
			{
				// A block of NumLines starting at lineNumber ends on line NumLines + lineNumber -
				// 1. If that passes the last body line (PrintableLines - footerLines), the page is
				// ejected first. For example, at line 55 a 5-line block would end on 59, which is
				// past 57 with 60 and 3, so FormFeed runs.
				if (LinePrinter.StillPrinting == false) return -1;

				// Check if # of lines specified is defined internally
				// as a printable line
				if(CommEng.PrintableLines == 0) return 0;

				//Check to see if orphan condition will occur with 
				//the number of lines specified
				if((NumLines + lineNumber -1 ) > 
					(CommEng.PrintableLines - footerLines ))
					FormFeed();
				
				switch (om)
				{
					case OrphanMode.OM_BOTTOM:
						// Pad down so the block ends on the last line above the footer. For
						// example, PrintableLines 60, footerLines 3 and NumLines 5 give blockStartLine = 53,
						// so the block fills lines 53 to 57, and 57 is 60 - 3.
						uint blockStartLine = CommEng.PrintableLines - footerLines - NumLines + 1;
						while (lineNumber < blockStartLine)
							NewLine();
						break;
					case OrphanMode.OM_CURRENT:
					default:
						break;
				}	// End of switch on om

				return (1);

			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.NoOrphan, "NoOrphan");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method NoOrphan

		/// <summary>
		/// 
		/// Performs a form feed
		/// 
		/// @return: status indicating success or failure of operation
		/// 
		/// </summary>
		public int FormFeed()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try
			{
				if (LinePrinter.StillPrinting == false) return -1;

				// Nothing has been printed on this page yet, so no eject, footer or page count
				// happens. Repeated FormFeed calls therefore do not produce blank pages.
				if (lineNumber == 0) return 0;

				//Now we are at the bottom of the page, so we need
				//to call the form feed method to
				//update the current page number and perform a form
				//feed on the job.
				
				// See if the user has not
				// told us how many lines that are printable yet.
				if (CommEng.PrintableLines!=0)
				{
					// The number of lines to advance is the number of printable
					// lines minus the current number of lines. Because the line
					// on which we are currently located that we intend to print
					// on is already a new line not counted in our lineNumber, we
					// have to add one in here to account for that.
					uint NumLinesToAdvance = (CommEng.PrintableLines)
						- (lineNumber) - footerLines + 1;

					// Advance to just past the last body line so the footer prints at the bottom.
					// For example, 60 printable lines, lineNumber 40 and footerLines 3 give 60 -
					// 40 - 3 + 1 = 18 new lines. The +1 covers the current line, which lineNumber
					// does not count yet.
					for(uint i=0; i < NumLinesToAdvance; i++) NewLine();
				}	// End of if (CommEng.PrintableLines != 0)
				
				//Now call the footer event
				LinePrinter.FontTypeFlags fft = this.currentFontType;
				// Save the caller's font so the footer always starts in the normal font, and the
				// body font comes back afterwards.
				LinePrinter.FontStyleFlags ffs = this.currentFontStyle;
				LinePrinter.FontEffectFlags ffe = this.currentFontEffect;

				//Just before we fire the footer event, clear the buffer
				CommEng.ResetBuffer();

				//Call normal and clear the font before firing the footer event
				FontSelect(LinePrinter.FontTypeFlags.FT_NORMAL, 
					LinePrinter.FontStyleFlags.FS_NORMAL, 
					LinePrinter.FontEffectFlags.FE_NORMAL);

				// While the footer runs, NewLine must not start another page break. The footer's
				// own lines fall below the body limit, and without this flag they would trigger
				// FormFeed again from inside the footer.
				noRecurse = true;

				FireFooterEvent();

				//Send the endpage status message
				FireStatusMessageEvent(StatusMessageTypes.SM_ENDPAGE);

				noRecurse = false;

				CommEng.ResetBuffer();
				FontSelect(fft, ffs, ffe);

				//This prevents form feeding again after the form feed is confirmed.
				ActualFormFeed();

				//Return success
				return 1;

			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.FormFeed, "FormFeed");
			}
	
			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return -1;
		}	// End of method FormFeed

		/// <summary>
		/// 
		/// Performs a carriage return-line feed
		/// 
		/// @return: status indicating success or failure of operation
		/// 
		/// </summary>
		public int NewLine()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			try
			{
				if (LinePrinter.StillPrinting == false) return -1;

				//Check to see if we are in the middle of the
				//bitmap/bitbucket process.  Signifies if we are
				//in a sequence of writeline to get the exact line number
				//where the actual funcwrite will commence
				if(bBitBucket)
				{
					//Still advance the line counter
					lineNumber++;

					CommEng.ResetBuffer();

					//Restore the font since we just cleared it
					FontSelect(currentFontType, currentFontStyle, 
						currentFontEffect);

					//Return success because we don't want to actually 
					//do anything
					return 1;
				}

				//Send the buffer out 
				CommEng.SendCrLfSeq();

				// These defaults are only used when a page break happens below. They hold the font
				// saved across the footer.
				LinePrinter.FontTypeFlags fft = LinePrinter.FontTypeFlags.FT_NORMAL;
				LinePrinter.FontStyleFlags ffs = LinePrinter.FontStyleFlags.FS_NORMAL;
				LinePrinter.FontEffectFlags ffe =
					Honeywell.Mobility.Print.LinePrinter.FontEffectFlags.FE_NORMAL;

				//Check if we have hit a line that is not printable
				if ((noRecurse == false) && (LineWillFit() == false))
				{
					//Set recursion prevention flag
					noRecurse = true;

					//Backup the buffer incase it was accidentally blown away
					CommEng.BackupBuffer();

					//Call the footer event immediately thereafter
					fft = currentFontType;
					ffs = currentFontStyle;
					ffe = currentFontEffect;

					FontSelect(LinePrinter.FontTypeFlags.FT_NORMAL, 
						LinePrinter.FontStyleFlags.FS_NORMAL, 
						LinePrinter.FontEffectFlags.FE_NORMAL);

					FireFooterEvent();

					//Send the endpage status message
					FireStatusMessageEvent(StatusMessageTypes.SM_ENDPAGE);
					CommEng.ResetBuffer();

					FontSelect(fft, ffs, ffe);

					//Call the form feed method to update the the page number
					ActualFormFeed();

					//Since form feed always clears the buffer, the buffer must
					//be cleared out again and the backup buffer has to be
					//copied back over to the active buffer
					CommEng.ResetBuffer();
					CommEng.RestoreBuffer();

					//Reset the global font variables.  Need to do this because
					//the backup and restore really didn't take the font into
					//account.
					currentFontType = fft;
					// RestoreBuffer brings back text but not the tracked font flags. Reassign
					// them, or later FontSelect calls would use the footer's font.
					currentFontStyle = ffs;
					currentFontEffect = ffe;

					//Disable recursion prevention flag
					noRecurse = false;
				}
						
				//Check to see if the line counter hasn't previously been
				//incremented
				CheckForHeader();
			
				//Advance the line counter
				lineNumber++;

				//Write out the characters to the print buffer
				CommEng.Flush();

				//Return success
				return 1;

			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.NewLine, "NewLine");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
			
			return -1;
		}	// End of method NewLine

		/// <summary>
		/// Sequentially calls NewLine for the specified number of times.
		/// </summary>
		/// <param name="count">Number of NewLine calls to make.</param>
		/// <returns>Summation of the return values of the NewLine calls.</returns>
		public int NewLine(int count)
		{
			int retval=0;
			for (int i=0; i<count; i++)
			{
				retval += this.NewLine();
			}

			return (retval);
		}	// End of method NewLine

		/// <summary>
		/// 
		/// Checks to see if the line counter hasn't been incremented and
		/// if it hasn't, prints the appropriate header information.
		/// 
		/// @return: Indicates success or failure of operation 
		///				(0 for no header info, 1 for header info)
		/// 
		/// </summary>
		private int CheckForHeader()
		{
			int returnValue = 0;

			// The first output on a page triggers the header. lineNumber is set to 1 before the
			// header handlers run, so their own NewLine calls see a non-zero line and do not
			// re-enter this method.
			if(lineNumber == 0)
			{
				lineNumber = 1;
				// Keep the text the caller has already buffered for line 1. Header output is sent
				// first, then that text is restored and follows it.
				CommEng.BackupBuffer();

				LinePrinter.FontTypeFlags fft = currentFontType;
				LinePrinter.FontStyleFlags ffs = currentFontStyle;
				LinePrinter.FontEffectFlags ffe = currentFontEffect;

				//Later this was modified to check to make sure that the printer didn't
				//have a valid count of printable lines.
				if(((CommEng.PrintableLines == 0) && (PageNumber == 1))
					|| CommEng.PrintableLines != 0)
				{

					FontSelect(LinePrinter.FontTypeFlags.FT_NORMAL, 
						LinePrinter.FontStyleFlags.FS_NORMAL, 
						LinePrinter.FontEffectFlags.FE_NORMAL);
				
					//Send the startpage status message
					FireStatusMessageEvent(StatusMessageTypes.SM_STARTPAGE);

					//Call the header event
					FireHeaderEvent();

					returnValue = 1;

					CommEng.ResetBuffer();
					// The header ran in normal font; any other font of the caller's goes back to
					// the printer ahead of the caller's text.
					if ((fft != LinePrinter.FontTypeFlags.FT_NORMAL) || (ffs != LinePrinter.FontStyleFlags.FS_NORMAL)
						|| (ffe != LinePrinter.FontEffectFlags.FE_NORMAL))
					{
						FontSelect(fft, ffs, ffe);
					}
				}	// End of IF(((CommEng.PrintableLines == 0)  ...
				
				CommEng.RestoreBuffer();
				
				// Put back the caller's font flags as well, so text written after the header
				// keeps its attributes.
				currentFontType = fft;
				currentFontStyle = ffs;
				currentFontEffect = ffe;
			}	// End of IF(lineNumber == 0)
						
			//No new page
			return returnValue;
		}	// End of method CheckForHeader

		/// <summary>
		/// 
		/// Checks to see if the next line will fit
		/// 
		/// </summary>
		public bool LineWillFit()
		{
			// Declare variables.
			LinePrinterException	errret = null;

			// A PrintableLines of 0 means no page length, and every line fits. Otherwise a line
			// fits while lineNumber is at most PrintableLines - footerLines. With 60 and 3, lines
			// up to 57 fit and 58 does not.
			try
			{
				// Check to see if the number of printable lines is zero.
				if(CommEng.PrintableLines == 0)	return true;

				//Check to see if the attempted number of printable lines is
				//greater than the maximum number of printable lines
				if(lineNumber > (CommEng.PrintableLines - footerLines))
					return false;

				//Return that the line will fit
				return true;
				
			}	// End of main try
			catch (Exception E) 
			{
				errret = ExceptionHandler(E, MethodIdentification.LineWillFit, "LineWillFit");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;

			return false;
		}	// End of method LineWillFit

		/// <summary>
		/// Alerts all registered Status delegates that the job was cancelled.
		/// </summary>
		public void Cancel()
		{
			// Stop printing...
			LinePrinter.SetStillPrinting(false);
			// Send cancel message...
			FireStatusMessageEvent(StatusMessageTypes.SM_USERCANCEL);
		}	// End of method Cancel

		/// <summary>
		/// 
		/// Reset the font.
		/// 
		/// </summary>
		public void ResetFont()
		{
			// Declare variables.
			LinePrinterException errret = null;

			try 
			{
				// Turn off all font attributes	
				BoldOff();
				ItalicOff();
				UnderlineOff();
				StrikeOutOff();
			}	// End of main try

			//Catch any exception errors and store them for later
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.ResetFont, "ResetFont");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
			
		}	// End of method ResetFont

		/// <summary>
		/// Internal cancel routine.
		/// </summary>
		private void Abort()
		{
			// Declare variables.
			LinePrinterException errret = null;

			try
			{
				// Stop printing...
				LinePrinter.SetStillPrinting(false);
				// Send cancel message...
				FireStatusMessageEvent(StatusMessageTypes.SM_CANCEL);
			}	// End of main try

			//Catch any exception errors and store them for later  	
			catch (Exception E)
			{
				errret = ExceptionHandler(E, MethodIdentification.Cancel, "Abort");
			}

			// Handle exceptions after the call.
			if (errret!=null)
				throw errret;
		}	// End of method Abort

		#region Events

		private void HandleNPCPErr(object source, NPCPPrint.NPCPEventSink.NPCPWarningArgs e)
		{
			FireWarningMessageEvent(e.WarningCode);
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		[System.Obsolete]
		public static event HeaderEventHandler HeaderEvent
		{
			// Synchronized accessors serialise add and remove. Raising the events is not covered
			// by this lock.
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {HeaderEventStatic += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {HeaderEventStatic -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		[System.Obsolete]
		public static event FooterEventHandler FooterEvent
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {FooterEventStatic += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {FooterEventStatic -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		[System.Obsolete]
		public static event StatusMessageEventHandler StatusMessageEvent
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {LinePrinter.StatusMessageEventStatic += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {LinePrinter.StatusMessageEventStatic -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		[System.Obsolete]
		public static event WarningMessageEventHandler WarningMessageEvent
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {LinePrinter.WarningMessageEventStatic += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {LinePrinter.WarningMessageEventStatic -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		public event HeaderEventHandler HeaderEventEx
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {headerEventEx += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {headerEventEx -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		public event FooterEventHandler FooterEventEx
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {footerEventEx += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {footerEventEx -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		public event StatusMessageEventHandler StatusMessageEventEx
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {statusMessageEventEx += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {statusMessageEventEx -= value;}
		}

		/// <summary>
		/// Add/remove your event handling methods here.
		/// </summary>
		public event WarningMessageEventHandler WarningMessageEventEx
		{
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add {warningMessageEventEx += value;}
			[System.Runtime.CompilerServices.MethodImplAttribute
				 (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					remove {warningMessageEventEx -= value;}
		}

		/// <summary>
		/// 
		/// To be called for firing the OnHeaderEvent event as each print page begins.
		/// 
		/// </summary>
		internal void FireHeaderEvent()
		{
			//Check to make sure someone is listening
			if (LinePrinter.HeaderEventStatic != null)
				LinePrinter.HeaderEventStatic(this, new EventArgs());
			// Both the static (obsolete) and instance subscribers are raised, static first. Each
			// gets its own EventArgs.
			if (headerEventEx != null)
				headerEventEx(this, new EventArgs());
		}	// End of method FireHeaderEvent

		/// <summary>
		/// 
		/// To be called for firing the OnFooterEvent event as each print page ends.
		/// 
		/// </summary>
		internal void FireFooterEvent()
		{
			//Check to make sure someone is listening
			if (LinePrinter.FooterEventStatic != null)
				LinePrinter.FooterEventStatic(this, new EventArgs());
			if (footerEventEx != null)
				footerEventEx(this, new EventArgs());
		}	// End of method FireFooterEvent

		/// <summary>
		/// 
		/// To be called for firing the OnStatusMessageEvent event as print job statuses change.
		/// 
		/// </summary>
		/// <param name="StatusType"></param>
		internal void FireStatusMessageEvent(StatusMessageTypes StatusType)
		{
			//Check to make sure someone is listening
			if (LinePrinter.StatusMessageEventStatic != null)
			{
				//Status type to be sent with event
				StatusMessageArgs e = 
					new StatusMessageArgs(StatusType);

				LinePrinter.StatusMessageEventStatic(this, e);
			}
			//Check to make sure someone is listening
			if (statusMessageEventEx != null)
			{
				//Status type to be sent with event
				StatusMessageArgs e = 
					new StatusMessageArgs(StatusType);

				statusMessageEventEx(this, e);
			}
		}// End of FireStatusMessageEvent

		/// <summary>
		/// 
		/// To be called for firing the OnWarningMessageEvent event as messages 
		/// (warning or Error) occur.
		/// 
		/// </summary>
		/// <param name="eCode"></param>
		internal void FireWarningMessageEvent(int eCode)
		{
			//Check to make sure someone is listening
			if (LinePrinter.WarningMessageEventStatic != null)
			{
				//Status type to be sent with event
				WarningMessageArgs e = new WarningMessageArgs(eCode);

				LinePrinter.WarningMessageEventStatic(this, e);
			}

			if (warningMessageEventEx != null)
			{
				//Status type to be sent with event
				WarningMessageArgs e = new WarningMessageArgs(eCode);

				warningMessageEventEx(this, e);
			}

			// With no listener of either kind, a warning stops the job through Abort.
			if ((LinePrinter.WarningMessageEventStatic == null) && (warningMessageEventEx == null))
			{
				// Want to abort.
				this.Abort();
			}

			// After every warning, the engine is asked for the printer's response. This runs even
			// when the warning caused an abort.
			LinePrinter.CommEng.GetResponse();
		}	// End of method FireWarningMessageEvent

		#endregion

		/// <summary>
		/// Takes an exception from a lower-level class and turns it into the appropriate
		/// structured exception for the high-level LinePrinter class..
		/// </summary>
		/// <param name="e">The exception passed from a low-level routine.</param>
		/// <param name="MethodId">Which method caused the exception.</param>
		/// <param name="FuncName">Which function it was rethrown from</param>
		/// <returns>The LinePrinterException structure class.</returns>
		private LinePrinterException ExceptionHandler(Exception e, MethodIdentification MethodId, string FuncName)
		{
			// Is it already a Line Printer Exception? If so, leave it be.
			if (e is LinePrinterException)
			{
				return ((LinePrinterException) e);
			}
	
			// Else, it is more than likely a Communications Engine exception. Let us check and see.
			if (e is CommunicationEngineException)
			{
				// Okay, if it's a config error from the comm. engine, it's now a printer config error.
				if (((CommunicationEngineException) e).ErrorType == CommunicationEngineException.ErrorTypes.CONFIG_ERROR)
				{
					if (((CommunicationEngineException) e).ErrorCode == -2147220222 /*E_PRN_INVALID_CONFIG*/)
					{
						// An XML parse failure inside an invalid-configuration error keeps the
						// XmlException as the inner exception.
						if (((CommunicationEngineException) e).InnerException is System.Xml.XmlException)
						{
							return new LinePrinterException(LinePrinterException.ErrorTypes.CONFIG_ERROR,
								-2147220222 /*E_PRN_INVALID_CONFIG*/,
								MethodId, "Unknown", "Invalid printer port specification.", 
								((CommunicationEngineException) e).InnerException);
						}
						else
						{
							return new LinePrinterException(LinePrinterException.ErrorTypes.CONFIG_ERROR,
								-2147220222 /*E_PRN_INVALID_CONFIG*/,
								MethodId, "Unknown", "Invalid XML config file.", e);
						}
					}
					else if (((CommunicationEngineException) e).ErrorCode == -2147220221 /*E_PRN_NO_DRIVER_REGISTERED*/)
					{
						return new LinePrinterException(LinePrinterException.ErrorTypes.CONFIG_ERROR,
							-2147220221 /*E_PRN_NO_DRIVER_REGISTERED*/,
							MethodId, this.GetLogicalPrinterPort(), "Could not register printer driver.", e);
					}
					else
					{
						// Any other configuration error from the engine is reported as an invalid
						// port.
						return new LinePrinterException(LinePrinterException.ErrorTypes.CONFIG_ERROR,
							-2147221454 /*E_PRN_INVALID_PORT*/,
							MethodId, this.GetLogicalPrinterPort(), "Invalid printer port specification.", e);
					}
				} else if (((CommunicationEngineException) e).ErrorType == CommunicationEngineException.ErrorTypes.PRINTER_ERROR)
				{
					// Communication Port error.
					if (this.GetLogicalPrinterPort() == "NPCP")
					{
						string Str = String.Format("NPCP ERROR: {0} ({1}) in {2}",
							((CommunicationEngineException) e).ErrorCode.ToString(), this.NPCPErrorStr(((CommunicationEngineException) e).ErrorCode), FuncName);
						
						return new LinePrinterException(LinePrinterException.ErrorTypes.PRINTER_ERROR,
							((CommunicationEngineException) e).ErrorCode,
							MethodId, this.GetLogicalPrinterPort(), Str, e);
					}
					else if (this.GetLogicalPrinterPort() == "IRDA")
					{
						string Str = String.Format("IRDA ERROR: {0} in {1}",
							((CommunicationEngineException) e).ErrorCode.ToString(), FuncName);
						
						return new LinePrinterException(LinePrinterException.ErrorTypes.PRINTER_ERROR,
							((CommunicationEngineException) e).ErrorCode,
							MethodId, this.GetLogicalPrinterPort(), Str, e);
					}
					else if (this.GetLogicalPrinterPort() == "WIFI")
					{
						string Str = String.Format("WIFI ERROR: Error in {0}: {1}",
							FuncName,
							e.Message);

						return new LinePrinterException(LinePrinterException.ErrorTypes.PRINTER_ERROR,
							((CommunicationEngineException) e).ErrorCode,
							MethodId, this.GetLogicalPrinterPort(), Str, e);
					}
					else
					{
						string Str = String.Format("Communications Port ERROR: {0} in {1}",
							((CommunicationEngineException) e).ErrorCode.ToString(), FuncName);
						
						return new LinePrinterException(LinePrinterException.ErrorTypes.PRINTER_ERROR,
							((CommunicationEngineException) e).ErrorCode,
							MethodId, this.GetLogicalPrinterPort(), Str, e);
					}
				} else if(((CommunicationEngineException) e).ErrorType == CommunicationEngineException.ErrorTypes.RESPONSE_ERROR)
				{
					string Str = String.Format("Error Reported by Printer: {0}",
						((CommunicationEngineException) e).ErrorCode.ToString());
						
					return new LinePrinterException(LinePrinterException.ErrorTypes.RESPONSE_ERROR,
						((CommunicationEngineException) e).ErrorCode,
						MethodId, this.GetLogicalPrinterPort(), Str, e);
				} else if (((CommunicationEngineException) e).ErrorType == CommunicationEngineException.ErrorTypes.SYSTEM_ERROR)
				{
                    // For engine system errors, the engine's code is kept but only its inner
                    // exception is attached.
                    return new LinePrinterException(LinePrinterException.ErrorTypes.SYSTEM_ERROR,
                        ((CommunicationEngineException)e).ErrorCode,
                        MethodId, GetLogicalPrinterPort(), "Unexpected error in " + FuncName + ".", e.InnerException);
                }

				// If the type is anything else, we are stumped for what it is...
                return new LinePrinterException(LinePrinterException.ErrorTypes.SYSTEM_ERROR,
                    -2147418113 /*E_UNEXPECTED*/,
                    MethodId, GetLogicalPrinterPort(), "Unexpected error in " + FuncName + ".", e);
			}

			// We are stumped!
            return new LinePrinterException(LinePrinterException.ErrorTypes.SYSTEM_ERROR,
                -2147418113 /*E_UNEXPECTED*/,
                MethodId, GetLogicalPrinterPort(), "Unexpected error in " + FuncName + ".", e);

		}	// End of method ExceptionHandler

		/// <summary>
		/// For NPCP printer only. Gets a text error message for numeric code returned by NPCP.
		/// </summary>
		/// <param name="NPCPErr">The numeric code returned by the NPCP calls.</param>
		/// <returns>The text equivalent of the error.</returns>
		private string NPCPErrorStr(int NPCPErr)
		{
			// Text for NPCP error codes. Codes not listed give "Unkown".
			switch (NPCPErr)
			{
                case 102:
                    return ("Printer Not Ready, non-fatal");
                case 104:
                    return ("Not Receiving, non-fatal");
                case 106:
                    return ("Not Transmitting, non-fatal");
                case 113:
                    return ("MAC Length Parity Error, non-fatal");
                case 120:
                    return ("Invalid Frame Received, fatal");
                case 121:
                    return ("NS != VR, fatal");
                case 122:
                    return ("NR != VS, fatal");
                case 123:
                    return ("Receive Length Error, non-fatal");
                case 124:
                    return ("CRC Error, non-fatal");
                case 200:
                    return ("Frame Reject, fatal");
                case 201:
                    return ("Invalid Frame Rejected, fatal");
                case 202:
                    return ("NR Mismatch, fatal");
                case 203:
                    return ("NS Mismatch, fatal");
                case 204:
                    return ("Disconnect, fatal");
                case 210:
                    return ("Bind Error, fatal");
                case 221:
                    return ("Invalid PLDU, fatal");
                case 222:
                    return ("Head Jam, fatal");
                case 223:
                    return ("Paper Out, non-fatal");
                case 224:
                    return ("Low Voltage, non-fatal");
                case 225:
                    return ("Over Voltage, non-fatal");
                case 226:
                    return ("Low Battery, non-fatal");
                case 227:
                    return ("Cover Off, non-fatal");
                case 228:
                    return ("Print Head Error, fatal");
                case 229:
                    return ("Paper Feed Error, fatal");
                default:
                    return ("Unkown");
			}
		}	// End of method NPCPErrorStr

		// Maintain compatibility, plus still present for when the com port value is unknown.
		private string GetLogicalPrinterPort()
		{
			// Without an engine, the port is reported as "UNKNOWN", so error mapping still works
			// before an open or after a query.
			if (Honeywell.Mobility.Print.LinePrinter.CommEng != null)
			{
				if (Honeywell.Mobility.Print.LinePrinter.CommEng.printerSettings.FileName.Get().Length > 0)
					return ("FILE");
				else
					return(Honeywell.Mobility.Print.LinePrinter.CommEng.portSettings.Port.GetStr().ToUpper());
			}
			else
				return ("UNKNOWN");
		}

		/// <summary>
		/// Gets or sets the configuration file name.
		/// </summary>
		public string ConfigurationFile
		{
			get
			{
				return configurationFile;
			}
			set
			{
				configurationFile=value;
			}
		}

		/// <summary>
		/// Gets or sets the printer ID.
		/// </summary>
		public string PrinterID
		{
			get
			{
				return printerID;
			}
			set
			{
				printerID=value;
			}
		}
		#endregion

		#region VisualStudioUIEditing

		// If we construct in a test mode (inside visual studio) do not create the communications engine,
		// as it will then try to hit the actual device.
        private bool IsInDesignMode = false;
        private bool TestedInDesignMode = false;
        private bool InDesignMode
        {
            get
            {
                if (TestedInDesignMode == false)
                {
                    OperatingSystem osInfo = Environment.OSVersion;
                    PlatformID os = osInfo.Platform;

                    // Anything other than Windows CE, or Mono on Unix standing in for the device,
                    // counts as design mode, and no engine is created, so designer hosts never
                    // reach the device. CommunicationSetup then fails with "ComEng Creation Error".
                    if (os != PlatformID.WinCE && os != PlatformID.Unix)
                    {
                        // Do not try to construct in regular .NET framework.
                        IsInDesignMode = true;
                    }
                    TestedInDesignMode = true;
                }
                return (IsInDesignMode);
            }
        }

		/// <summary>
		/// Construction steps.
		/// </summary>
		private void LPConstruct()
		{
            if (InDesignMode == false)
            {
                LinePrinterException errret = null;
                try
                {
                    // The configuration file is resolved through FileLocation, so a bare name is
                    // found next to the assembly or in the root.
                    CommEng = new Honeywell.Mobility.Print.CommunicationEngine(LinePrinter.FileLocation(ConfigurationFile),
                        PrinterID);
                }	// End of try
                catch (Exception E)
                {
                    errret = ExceptionHandler(E, MethodIdentification.LinePrinter,
                        "LinePrinter");
                }

                if (errret != null)
                    throw errret;
            }	// End of if (InDesignMode == false)
		}	// End of method LPConstruct

		#endregion

		/// <summary>
		/// One engine is shared by all LinePrinter instances, and together with the static
		/// StillPrinting flag only one job can be active at a time.
		/// </summary>
		internal static CommunicationEngine CommEng=null;

		#region GetStatusConfiguration
		/// <summary>
		/// Returns the configuration of the printer.
		/// </summary>
		/// <returns></returns>
		public string GetConfiguration()
		{
			return GetConfiguration("", 65536);
		}

		/// <summary>
		/// Gets a printer's configuration.
		/// </summary>
		/// <param name="portString">Port of the printer.</param>
		/// <returns>Configuration string.</returns>
		public string GetConfiguration(string portString)
		{
			return GetConfiguration(portString, 65536);
		}	// End of method GetConfiguration

		/// <summary>
		/// Gets a printer's configuration.
		/// </summary>
		/// <param name="portString">Port of the printer.</param>
		/// <returns>Configuration string.</returns>
		public string GetConfiguration(string portString, int newPort)
		{
			// The engine is shared through a static field, so a query would interfere with a
			// running job. Null is returned instead.
			if (StillPrinting)
				return (null);

			LinePrinterException errret = null;
			string strConfig="";

			try
			{
				CommunicationSetup(portString, newPort);
				strConfig = CommEng.GetConfiguration(portString, newPort);
			}
			catch (Exception e)
			{
				errret=ExceptionHandler(e,MethodIdentification.GetConfiguration, "GetConfiguration");
			}

			// Queries always drop the shared engine afterwards, whether they succeed or fail. The
			// next Open or query builds a new one.
			CommEng=null;
			if (errret != null)
				throw (errret);
			return strConfig;
		}	// End of method GetConfiguration

		/// <summary>
		/// Gets a printer's status. Make sure that a print job is not executing!
		/// </summary>
		/// <returns>An array of integers representing the status.</returns>
		public int [] GetStatus()
		{
			return GetStatus("", 65536);
		}

		/// <summary>
		/// Gets the status of print job to the specified printer.
		/// </summary>
		/// <param name="portString">Port of the printer.</param>
		/// <returns>Returns the status of the print.</returns>
		public int [] GetStatus(string portString)
		{
			return GetStatus(portString, 65536);
		}	// End of method GetStatus

		/// <summary>
		/// Gets the status of print job to the specified printer.
		/// </summary>
		/// <param name="portString">Port of the printer.</param>
		/// <returns>Returns the status of the print.</returns>
		public int [] GetStatus(string portString, int newPort)
		{
			// A query during a print job returns null without touching the printer.
			if (StillPrinting)
				return (null);
			
			LinePrinterException errret = null;
			int [] retval = null;

			try
			{
				CommunicationSetup(portString, newPort);
				retval = CommEng.GetStatus(portString, newPort);
			}
			catch (Exception e)
			{
				errret=ExceptionHandler(e,MethodIdentification.GetStatus, "GetStatus");
			}

			// Whatever happens, set the engine back off again.
			CommEng=null;
			if (errret != null)
				throw (errret);
			return (retval);
		}	// End of method GetStatus

		#endregion
	}	// End of class LinePrinter
}	// End of namespace Honeywell.Mobility.Print
