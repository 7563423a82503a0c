/*
 * Exception meant to carry an error code and the failing method; both constructors discard their
 * arguments, so ErrorCode is 0, the string properties are null and no inner exception is kept.
 */
using System;

namespace Honeywell.Mobility.Communication.Serial
{
	public class SerialPortException : Exception
	{
		public SerialPortException(int errCode, MethodId methodId, string errMsg)
		{
		}

		public SerialPortException(int errCode, MethodId methodId, string errMsg, Exception ex)
		{
		}

		public int ErrorCode { get; }

		public string Namespace { get; }

		public string TypeName { get; }

		public MethodId MethodId { get; }

		public string MethodName { get; }
	}
}
