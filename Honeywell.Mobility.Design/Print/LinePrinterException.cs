/*
 * Exception describing a printer failure by type, code and throwing method. Every constructor
 * ignores its arguments and calls the parameterless base constructor, so Message is the default
 * exception text, InnerException is null even when ex is passed, and each property keeps its
 * type's default value.
 */
using System;
using Honeywell.Mobility.Communication.Serial;

namespace Honeywell.Mobility.Print
{
	public class LinePrinterException : Exception
	{
		public LinePrinterException(LinePrinterExceptionType type, int errorCode, LinePrinterThrowMethodIdentification method, string msg)
		{
		}

		public LinePrinterException(LinePrinterExceptionType type, int errorCode, LinePrinterThrowMethodIdentification method, string msg, string messageId)
		{
		}

		public LinePrinterException(LinePrinterExceptionType type, int errorCode, LinePrinterThrowMethodIdentification method, string msg, string messageId, Exception ex)
		{
		}

		public string PortName { get; }

		public LinePrinterExceptionType ErrorType { get; }

		public int ErrorCode { get; }

		public LinePrinterThrowMethodIdentification MethodId { get; }

		public string Namespace { get; }

		public string TypeName { get; }

		public string MethodName { get; }

		public LinePrinterThrowMethodCategory MethodCategory { get; }
	}
}
