using System;

namespace Honeywell.Mobility.Print
{
	/// <summary>
	/// Printing over the NPCP protocol: its warnings reach LinePrinter through the shared event sink.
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
		}
	}
}
