/*
 * Exception with only a parameterless constructor, so ErrorCode and NPCPError stay 0 and the
 * string properties stay null.
 */
using System;
using Honeywell.Mobility.Communication.Serial;

namespace Honeywell.Mobility.Print
{
	public class NPCPPrintException : Exception
	{
		public int ErrorCode { get; }

		public string Namespace { get; }

		public short NPCPError { get; }

		public string TypeName { get; }

		public string MethodName { get; }

		public NPCPPrintException()
		{
		}
	}
}
