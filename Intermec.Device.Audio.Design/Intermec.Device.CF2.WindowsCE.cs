/*
 * Declares design-time components for tone playback, multi-tone playback and an optical relay
 * board, so that a forms designer can list their properties and show their descriptions. Every
 * setter discards its value. Every getter is a get-only auto-property that is never assigned, so
 * it returns false, zero or null. The extern alias Runtime lets the volume properties reuse the
 * VOLUME types from the separately referenced Runtime assembly instead of declaring new ones.
 */
extern alias Runtime;
using System.ComponentModel;
using ToneVolume = Runtime::Intermec.Device.Audio.Tone.VOLUME;
using PolyToneVolume = Runtime::Intermec.Device.Audio.PolyTone.VOLUME;

namespace Intermec.Device.Audio
{
    [Microsoft.CompactFramework.Design.ToolboxBitmap("Tone")]
    public class Tone : Component
    {
        [Description("If set to 'true', error conditions will generate exceptions (including Intermec.Device.Audio.AudioToneException's). Otherwise, a non-zero error code is returned for which a message string can be accessed using the LastResultMessage property.")]
        public bool EnableExceptions { set { } }
        /// <summary>
        /// This public parameterless Dispose hides Component.Dispose() rather than overriding it,
        /// so a call made through a Component reference runs the base method instead.
        /// </summary>
        public void Dispose() {}
        protected override void Dispose(bool disposing) { }
        public bool IsSupported { get; }
        public ToneVolume CurrentVolume { set { } }
        public int PhysicalVolume { set { } }
        [Description("Frequency of the tone in Hertz (cycles-per-second). Note that Intermec device models have differing frequency ranges that are enforced at runtime.")]
        public int CurrentPitch { set { } }
        [Description("Length of the tone in milliseconds.")]
        public int CurrentDuration { set { } }
        public static bool EnableStaticExceptions { set { } }
        public static bool IsAudioToneSupported { get; }
        /// <summary>
        /// MIN and MAX in DURATION and PITCH are static get-only auto-properties that are never
        /// set, so both read 0 here.
        /// </summary>
        public struct DURATION
        {
            public static int MIN { get; }
            public static int MAX { get; }
        }
        public struct PITCH
        {
            public static int MIN { get; }
            public static int MAX { get; }
        }
    }

    /// <summary>
    /// PolyTone follows the same pattern as Tone: LastResultMessage reads null, Count reads 0 and
    /// IsPlayable reads false.
    /// </summary>
    public class PolyTone : Component
    {
        public string LastResultMessage { get; }
        public int Count { get; }
        public bool IsPlayable { get; }
        public bool EnableExceptions { set { } }
        public PolyToneVolume CurrentVolume { set { } }
        public void Dispose() {}
        protected override void Dispose(bool disposing) { }
    }
}

namespace Intermec.Device.IO
{
    public class RelayOptical : Component
    {
        public bool DeviceConnected { get; }
        /// <summary>
        /// Relay0 to Relay15 are write-only and Opto0 to Opto15 are read-only; writing a relay has
        /// no effect, and each Opto input reads false.
        /// </summary>
        public bool Relay0 { set { } }
        public bool Relay1 { set { } }
        public bool Relay2 { set { } }
        public bool Relay3 { set { } }
        public bool Relay4 { set { } }
        public bool Relay5 { set { } }
        public bool Relay6 { set { } }
        public bool Relay7 { set { } }
        public bool Relay8 { set { } }
        public bool Relay9 { set { } }
        public bool Relay10 { set { } }
        public bool Relay11 { set { } }
        public bool Relay12 { set { } }
        public bool Relay13 { set { } }
        public bool Relay14 { set { } }
        public bool Relay15 { set { } }
        public bool Opto0 { get; }
        public bool Opto1 { get; }
        public bool Opto2 { get; }
        public bool Opto3 { get; }
        public bool Opto4 { get; }
        public bool Opto5 { get; }
        public bool Opto6 { get; }
        public bool Opto7 { get; }
        public bool Opto8 { get; }
        public bool Opto9 { get; }
        public bool Opto10 { get; }
        public bool Opto11 { get; }
        public bool Opto12 { get; }
        public bool Opto13 { get; }
        public bool Opto14 { get; }
        public bool Opto15 { get; }
        /// <summary>
        /// Both event accessors are empty, so subscribed handlers are never stored and never
        /// raised.
        /// </summary>
        public event OptoChangeEventHandler OptoChange { add { } remove { } }
        public event OptoConnectionEventHandler OptoConnection { add { } remove { } }
        protected override void Dispose(bool disposing) { }
        /// <summary>
        /// The ushort argument holds sixteen bits, the same count as the relay properties, but the
        /// method ignores it.
        /// </summary>
        public void SetAllRelays(ushort iAllRelays) { }
    }

    /// <summary>
    /// By the usual .NET event convention, the sender parameter is the object that raises the
    /// event.
    /// </summary>
    public delegate void OptoChangeEventHandler(object sender, OptoChangeEventArgs oece);
    public delegate void OptoConnectionEventHandler(object sender, OptoConnectionEventArgs ococe);
}
