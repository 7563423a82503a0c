/*
 * Describes a PolyTone component for design-time tools. Its attributes supply the toolbox image
 * and the property-grid visibility, categories and descriptions, while its members carry no
 * behavior. Getters return their type's default, setters discard the value, and both Dispose
 * methods do nothing. The extern alias brings in the volume enum from the Runtime-aliased
 * assembly, whose namespace matches this one.
 */
extern alias Runtime;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;
using PolyToneVolume = Runtime::Honeywell.Mobility.Device.Audio.PolyTone.VOLUME;

namespace Honeywell.Mobility.Device.Audio
{
	[ToolboxBitmap("Audio.PolyTone.bmp")]
	public class PolyTone : System.ComponentModel.Component
	{
		#region PUBLIC
		
		#region PROPERTIES

		/// <summary>
		/// This property is get-only with no initializer, so it always reads null. Count and
		/// IsPlayable likewise read 0 and false.
		/// </summary>
		[Browsable(false)]
		public string LastResultMessage { get; }

		/// <summary>
		/// Gets the number of AudioTone elements contained in the collection.
		/// </summary>
		[Description("Honeywell.Mobility.Device.Audio.PolyTone: The number of Audio.Tone objects in the collection.")]
		[Category("Audio Tones")]
		[Browsable(false)]
		public int Count { get; }

		[Browsable(false)]
		public bool IsPlayable { get; }

		[Category("Fault Handling")]
		[Description("When 'true', error conditions will generate exceptions (including AudioToneExceptions). When 'false', a non-zero error code is returned for which a message string can be accessed using the LastResultMessage property.")]
		[Browsable(true)]
		public bool EnableExceptions { set { } }

		[Browsable(true)]
		[Category("Audio Settings")]
		[Description("A scaled enumeration value defining the volume for each member Tone object.")]
		public PolyToneVolume CurrentVolume { set { } }

		#endregion // PROPERTIES




		#region METHODS

		/// <summary>
		/// This method is declared without override, so a call through a PolyTone-typed reference
		/// runs this empty body.
		/// </summary>
		public void Dispose()
		{		
		}

		protected override void Dispose(bool disposing)
		{	
		}
		#endregion // METHODS

		#endregion // PUBLIC
	}
}
