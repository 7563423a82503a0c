using System;

namespace Honeywell.Mobility.Print
{
	/// <summary>
	/// The exception LinePrinter throws: what kind of failure, its code, the method that failed and
	/// the printer port it was talking to.
	/// </summary>
	public class LinePrinterException : Exception
	{
		public enum ErrorTypes
		{
			PRINTER_ERROR = 1,
			CONFIG_ERROR = 2,
			SYSTEM_ERROR = 3,
			RESPONSE_ERROR = 4
		}

		public LinePrinterException(ErrorTypes type, int errorCode, LinePrinter.MethodIdentification method, string msg)
			: this(type, errorCode, method, "UNKNOWN", msg, null)
		{
		}

		public LinePrinterException(ErrorTypes type, int errorCode, LinePrinter.MethodIdentification method, string portName, string msg)
			: this(type, errorCode, method, portName, msg, null)
		{
		}

		public LinePrinterException(ErrorTypes type, int errorCode, LinePrinter.MethodIdentification method, string portName, string msg, Exception inner)
			: base(msg, inner)
		{
			ErrorType = type;
			ErrorCode = errorCode;
			MethodId = method;
			PortName = portName;
		}

		public ErrorTypes ErrorType { get; }

		public int ErrorCode { get; }

		public LinePrinter.MethodIdentification MethodId { get; }

		public string PortName { get; }
	}
}
