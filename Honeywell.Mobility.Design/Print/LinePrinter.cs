/*
 * Design-time LinePrinter component that a forms designer can place from the toolbox and set up
 * through its Data and Action properties. No member has any effect: event accessors store no
 * handler, setters discard their values, and Open, Cancel and ResetFont return at once. Code
 * written against it compiles and runs but prints nothing and raises no events.
 */
using System;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;
using Honeywell.Mobility.Communication.Serial;

namespace Honeywell.Mobility.Print
{
	[ToolboxBitmap("LinePrinter")]
	public class LinePrinter : Component
	{
		public class StatusMessageArgs : EventArgs
		{
			public StatusMessageArgs()
			{
			}

		}

		public class WarningMessageArgs : EventArgs
		{
			public WarningMessageArgs()
			{
			}
		}

		public delegate void FooterEventHandler(object sender, EventArgs e);

		public delegate void HeaderEventHandler(object sender, EventArgs e);

		public delegate void StatusMessageEventHandler(object sender, StatusMessageArgs e);

		public delegate void WarningMessageEventHandler(object sender, WarningMessageArgs e);
		/// <summary>
		/// The static events keep no delegate list, so a handler added here is never invoked, and
		/// remove accepts any handler without error.
		/// </summary>
		public static event HeaderEventHandler HeaderEvent
		{
			add
			{
			}

			remove
			{
			}
		}
		public static event FooterEventHandler FooterEvent
		{
			add
			{
			}

			remove
			{
			}
		}
		public static event StatusMessageEventHandler StatusMessageEvent
		{
			add
			{
			}

			remove
			{
			}
		}
		public static event WarningMessageEventHandler WarningMessageEvent
		{
			add
			{
			}

			remove
			{
			}
		}

		/// <summary>
		/// Hidden from the property grid; the getter always returns 0, whatever has been opened or
		/// printed.
		/// </summary>
		[Browsable(false)]
		public uint PageNumber { get {
				return 0;
			} }

		/// <summary>
		/// There is no setter or initializer, so this is always false, and a loop waiting for it to
		/// turn false ends immediately.
		/// </summary>
		public static bool StillPrinting { get; }

		/// <summary>
		/// The value is dropped by the empty setter, and with no getter it cannot be read back.
		/// </summary>
		[DefaultValue(typeof(string), "ITC_CONFIG.XML")]
		[Category("Data")]
		[Description("Name of LinePrinter configuration file.")]
		[Browsable(true)]
		public string ConfigurationFile
		{
			set
			{
			}
		}

		[Browsable(true)]
		[Category("Data")]
		[Description("The selected printer to use.  Must be an entry from the LinePrinter configuration file.")]
		public string PrinterID
		{
			set
			{
			}
		}

		/// <summary>
		/// Instance counterpart of HeaderEvent, listed under Action in the designer; like the
		/// static event it keeps no subscribers.
		/// </summary>
		[Description("Invoked at top of each page to print header lines.")]
		[Category("Action")]
		[Browsable(true)]
		public event HeaderEventHandler HeaderEventEx
		{
			[Description("Invoked at top of each page to print header lines.")]
			[Category("Action")]
			[Browsable(true)]
			add
			{
			}

			[Category("Action")]
			[Description("Invoked at top of each page to print header lines.")]
			[Browsable(true)]
			remove
			{
			}
		}

		[Description("Invoked at bottom of each page to print footer lines.")]
		[Browsable(true)]
		[Category("Action")]
		public event FooterEventHandler FooterEventEx
		{
			[Description("Invoked at bottom of each page to print footer lines.")]
			[Category("Action")]
			[Browsable(true)]
			add
			{
			}

			[Browsable(true)]
			[Description("Invoked at bottom of each page to print footer lines.")]
			[Category("Action")]
			remove
			{
			}
		}

		[Browsable(true)]
		[Category("Action")]
		[Description("Invoked with each update of the print job status.")]
		public event StatusMessageEventHandler StatusMessageEventEx
		{
			[Category("Action")]
			[Browsable(true)]
			[Description("Invoked with each update of the print job status.")]
			add
			{
			}

			[Browsable(true)]
			[Description("Invoked with each update of the print job status.")]
			[Category("Action")]
			remove
			{
			}
		}

		[Description("Invoked if a print warning is generated.")]
		[Browsable(true)]
		[Category("Action")]
		public event WarningMessageEventHandler WarningMessageEventEx
		{
			[Description("Invoked if a print warning is generated.")]
			[Browsable(true)]
			[Category("Action")]
			add
			{
			}

			[Browsable(true)]
			[Category("Action")]
			[Description("Invoked if a print warning is generated.")]
			remove
			{
			}
		}

		public void Open()
		{
		}

		/// <summary>
		/// The printer name, and in the next overload the timeout, are ignored, and no exception is
		/// raised for a name absent from the configuration file.
		/// </summary>
		public void Open(string printername)
		{
		}

		public void Open(string printername, int timeout)
		{
		}

		public void Cancel()
		{
		}

		public void ResetFont()
		{
		}
	}
}
