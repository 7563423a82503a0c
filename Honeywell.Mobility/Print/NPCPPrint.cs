using System;
using Honeywell.Mobility.Communication.Serial;

namespace Honeywell.Mobility.Print
{
	/// <summary>
	/// Printing over the NPCP protocol. The protocol belongs to the device's driver, reached through
	/// the device manager: the driver is registered as NPC1:, written to, and asked for its status
	/// after every write. A non-fatal status is a warning, raised through the shared event sink; a
	/// fatal one ends the job as a printer error carrying the status code.
	/// </summary>
	public class NPCPPrint
	{
		public class NPCPEventSink
		{
			public class NPCPWarningArgs : EventArgs
			{
				public int WarningCode;

				public NPCPWarningArgs(int warningCode)
				{
					WarningCode = warningCode;
				}
			}

			public delegate void NPCPWarningHandler(Object sender, NPCPWarningArgs e);

			public static event NPCPWarningHandler NPCPWarningEvent;

			internal static void Warn(object sender, int warningCode)
			{
				if (NPCPWarningEvent != null) NPCPWarningEvent(sender, new NPCPWarningArgs(warningCode));
			}
		}

		// The driver's status request; it answers with 0 or an NPCP status code.
		private const int IOCTL_NPCP_STATUS = 0x222000;

		// The status codes the printer can go on after.
		private static readonly int[] NonFatal = { 102, 104, 106, 113, 123, 124, 223, 224, 225, 226, 227 };

		private static bool warningsAreErrors;
		private int device;
		private int port = SerialPort.INVALID_HANDLE_VALUE;

		/// <summary>
		/// Static: one process-wide flag, set from Open until Close or a fatal status.
		/// </summary>
		public static bool StillPrinting { get; private set; }

		public void Open()
		{
			try
			{
				device = SerialPort.RegisterDevice("NPC", 1, "NPCP.dll", 0);
			}
			catch (SerialPortException e)
			{
				throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR,
					CommunicationEngineException.ERROR_REGISTERDEVICE, CommunicationEngine.MethodIdentification.OpenPort, "NPCP", "Could not register the printer driver.", e);
			}
			port = SerialPort.CreateFile("NPC1:", SerialPort.DWDESIREDACCESS_VALUES.GENERIC_READ | SerialPort.DWDESIREDACCESS_VALUES.GENERIC_WRITE,
				0, 0, SerialPort.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, 0, 0);
			StillPrinting = true;
		}

		public void Write(byte[] mesg)
		{
			int written = 0, status = 0, returned = 0;
			SerialPort.WriteFile(port, mesg, mesg.Length, ref written, 0);
			SerialPort.DeviceIoControl(device, IOCTL_NPCP_STATUS, null, 0, ref status, 4, ref returned, null);
			if (status == 0) return;
			if (!warningsAreErrors && Array.IndexOf(NonFatal, status) >= 0)
			{
				NPCPEventSink.Warn(this, status);
				return;
			}
			StillPrinting = false;
			throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.PRINTER_ERROR,
				status, CommunicationEngine.MethodIdentification.Flush, "NPCP", "NPCP status " + status + ".");
		}

		/// <summary>
		/// Releases the driver; warnings are warnings again for the next job.
		/// </summary>
		public void Close()
		{
			StillPrinting = false;
			warningsAreErrors = false;
			if (port != SerialPort.INVALID_HANDLE_VALUE) SerialPort.CloseHandle(port);
			port = SerialPort.INVALID_HANDLE_VALUE;
			if (device != 0) SerialPort.DeregisterDevice(device);
			device = 0;
		}

		/// <summary>
		/// From now until the job is closed, a non-fatal status ends the job like a fatal one.
		/// </summary>
		public static void ChangeWarning2Error()
		{
			warningsAreErrors = true;
		}
	}
}
