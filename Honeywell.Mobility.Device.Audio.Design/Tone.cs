/*
 * Describes a single Tone component for design-time tools. It is an attribute-only counterpart to
 * the runtime Tone, whose VOLUME enum is reached through the extern alias. Browsable, Category and
 * Description decide what the property grid shows and under which heading. No member stores or
 * computes anything. Setters drop their argument, getters return default values, and the Dispose
 * methods are empty, so none of the ranges, defaults or exception behavior described in the
 * attribute text applies in this class.
 */
extern alias Runtime;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;
using ToneVolume = Runtime::Honeywell.Mobility.Device.Audio.Tone.VOLUME;

namespace Honeywell.Mobility.Device.Audio
{
	[ToolboxBitmap( "Audio.Tone.bmp" )]
	public class Tone : System.ComponentModel.Component
	{
		#region PUBLIC

		#region PROPERTIES

		[Category("Fault Handling")]
		[Description("When 'true', error conditions will generate exceptions (including AudioToneExceptions). When 'false' (the default), a non-zero error code is returned for which a message string can be accessed using the ResultMessage() method. To enable exceptions in the constructor, set the EnableStaticExceptions property prior to the generated code that creates the first Tone object.")]
		[Browsable(true)]
		public bool EnableExceptions { set { } }

		[Browsable(false)]
		[Category("Fault Handling")]
		public bool IsSupported { get; }

		[Category("Audio Settings")]
		public ToneVolume CurrentVolume { set { } }

		/// <summary>
		/// The setter ignores its argument, so the 0-for-default rule and the 1 to 5 range in the
		/// description are enforced, if at all, only at runtime.
		/// </summary>
		[Description("Device-specific volume level. Most Honeywell device types (models) have a range of 1 through 5 with 1 as the lowest setting. The value zero (0) selects the default volume. Your source code, rather than setting the PhysicalVolume, should get/set the CurrentVolume property since it is runtime-normalized relative to the device type (model) on which your application is running. PhysicalVolume should only be used to set the initial volume level.")]
		[Category("Audio Settings")]
		public int PhysicalVolume { set { } }

		/// <summary>
		/// Device-specific pitch defined in Hertz (cycles-per-second).
		/// </summary>
		[Description("Frequency of the tone in Hertz (cycles-per-second). Note that Honeywell device models have differing frequency ranges that are enforced at runtime.")]
		[Category("Audio Settings")]
		public int CurrentPitch { set { } }

		/// <summary>
		/// Duration of the tone in milliseconds.
		/// </summary>
		[Description("Length of the tone in milliseconds.")]
		[Category("Audio Settings")]
		public int CurrentDuration { set { } }

		#endregion // PROPERTIES




		#region METHODS

		/// <summary>
		/// This is a static, set-only property with an empty body, so assigning it here affects no
		/// Tone instance. The ordering advice in EnableExceptions' description therefore concerns
		/// the runtime class.
		/// </summary>
		[Category("Fault Handling")]
		[Browsable(true)]
		public static bool EnableStaticExceptions { set { } }

		/// <summary>
		/// Use to determine whether or not the underlying platform supports the AudioTone object.
		/// </summary>
		[Browsable(false)]
		[Category("Fault Handling")]
		public static bool IsAudioToneSupported { get; }

		/// <summary>
		/// PITCH and DURATION only group static MIN and MAX bounds. Each bound is get-only and
		/// uninitialized, so here every bound reads 0.
		/// </summary>
		public struct PITCH
		{
			public static int MIN {get;}
			public static int MAX {get;}
		}

		public struct DURATION
		{
			public static int MIN {get;}
			public static int MAX {get;}
		}



		public void Dispose()
		{		
		}

		/// <summary>
		/// This method releases nothing and does not forward to the base Component's Dispose(bool).
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		}
		#endregion // METHODS

		#endregion // PUBLIC
	}
}
