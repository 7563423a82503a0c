/*
 * Printing class offering an Open, Write and Close sequence plus a static warning event, where
 * every method body is empty and no order of calls is enforced.
 */
using System;
using Honeywell.Mobility.Communication.Serial;

namespace Honeywell.Mobility.Print
{
	public class NPCPPrint
	{
		public class NPCPEventSink
		{
			public class NPCPWarningArgs : EventArgs
			{
				public NPCPWarningArgs()
				{
				}
			}

			public delegate void NPCPWarningHandler(Object sender, NPCPWarningArgs e);

			public static event NPCPWarningHandler NPCPWarningEvent
			{
				add
				{
				}

				remove
				{
				}
			}
		}

		public static bool StillPrinting { get; }

		public void Open()
		{
		}

		/// <summary>
		/// mesg is never read, so even a null array passes without an exception.
		/// </summary>
		public void Write(byte[] mesg)
		{
		}

		public void Close()
		{
		}

		public static void ChangeWarning2Error()
		{
		}
	}
}
