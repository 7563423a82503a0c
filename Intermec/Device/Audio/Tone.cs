using System;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Intermec.Device.Audio
{
	/// <summary>
	/// Tone class
	/// </summary>
	public class Tone : System.ComponentModel.Component
	{
        #region Private types

        /// <summary>
		/// The range of pitch values of the tone to sound
		/// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PITCH
		{
            public static int MIN { get { return _MIN; } }
            public static int MAX { get { return _MAX; } }

			/// <summary>
			/// Read once, on first use of PITCH, from the native library when it is the ITC50 one.
			/// Otherwise fixed defaults apply. This needs s_Lib to be created first.
			/// </summary>
			static int _MIN = GetMinPitch();
			static int _MAX = GetMaxPitch();
		}

        [StructLayout(LayoutKind.Sequential)]
        public struct DURATION
		{
            public static int MIN { get { return _MIN; } }
            public static int MAX { get { return _MAX; } }

			/// <summary>
			/// Same rule as PITCH: queried once from ITC50, otherwise fixed defaults.
			/// </summary>
			static int _MIN = GetMinDuration();
			static int _MAX = GetMaxDuration();
		}

		/// <summary>
		/// Intermec supplied toggle values.  Sound the tone or ignore.
		/// </summary>
		public enum VOLUME
		{
			OFF = 0,
			LOW = 1,
			NORMAL = 2,
			LOUD = 3,
			VERY_LOUD = 4,
			/// <summary>
			/// MUTE and UNMUTE lie far above VERY_LOUD. FilterVolume(VOLUME) clamps them to
			/// VERY_LOUD, so compare them before filtering.
			/// </summary>
			MUTE = 286331154,
			UNMUTE = 286331155,
			CURRENT_CFG_VOL = 572662306
		}
        private struct DEVICE_VOLUME
        {
            public static int OFF { get { return _MIN; } }
            public static int LOW { get { return _LOW; } }
            public static int NORMAL { get { return _NORM; } }
            public static int LOUD { get { return _LOUD; } }
            public static int VERY_LOUD { get { return _MAX; } }
            public static int ON { get { return _ON; } }
            public static int MUTE { get { return _MUTE; } }
            public static int UNMUTE { get { return _UNMUTE; } }
            public static int CURRENT_CFG_VOL { get { return _CURRENT_CFG_VOL; } }

            /// <summary>
            /// Device levels the enum steps map to. Without ITC50 they are OFF 0, LOW 1, NORMAL 2,
            /// LOUD 3 and VERY_LOUD 10, so the device range is wider than the enum.
            /// </summary>
            private static int _MIN = GetMinVolume();
            private static int _LOW = GetLowVolume();
            private static int _NORM = GetNormalVolume();
            private static int _LOUD = GetLoudVolume();
            private static int _MAX = GetVeryLoudVolume();
            private static int _ON = 286331153;
            private static int _MUTE = (int)VOLUME.MUTE;
            private static int _UNMUTE = (int)VOLUME.UNMUTE;
            /// <summary>
            /// Read once, when DEVICE_VOLUME is first used, so later changes to the device config
            /// volume are not seen through this field.
            /// </summary>
            private static int _CURRENT_CFG_VOL = s_Lib.DeviceConfigVolume;
        }

        private enum TONE_TYPE { UNKNOWN = 0, AUDIBLE, SILENT};

		#endregion

        #region Member variables 

        private const int RESULT_SUCCESS = NativeSdkError.ITC_SUCCESS;
        private const int RESULT_NOT_SUPPORTED = NativeSdkError.ITC_ERROR_FUNCTION_NOT_SUPPORTED;

        static bool _EnableStaticExceptions = false;
        static NativeAudio s_Lib = new NativeAudio();

        private System.ComponentModel.Container components;
        private VOLUME _CurrentVolume;
        private VOLUME _RestoreVolume;
        private int _PhysicalVolume;
        private TONE_TYPE _Type;
        private int _CurrentPitch;
        private int _CurrentDuration;
        private bool _IsSupported;
        private bool _EnableExceptions;
        private int _SdkResultCode;
        private NativeAudio.GenerateToneDelegate ItcGenerateTone;

        #endregion

        #region Properties

        internal int SdkResultCode 
        { 
            get { return _SdkResultCode; }
            set 
            {
                // The code is stored before any throw, so the result functions still report the
                // failing code after an exception.
                _SdkResultCode = value;
                if (NativeSdkError.IsError(value) && _EnableExceptions) 
                {
                    throw new AudioToneException(value, NativeSdkError.MapToMessage(value));
                }
            }
        }

        public bool EnableExceptions
        {
            get { return _EnableExceptions; } 
            set { _EnableExceptions = value; }
        }
        
        internal string NativeLibraryFilename { get { return s_Lib.NativeLibraryFilename; } }

        /// <summary>
        /// Reports whether or not this device supports the com.Intermec.Audio.dll
        /// </summary>
        public bool IsSupported { get { return _IsSupported; } }

		/// <summary>
		/// Sets the volume to one of discrete values.
		/// </summary>
        public VOLUME CurrentVolume 
        {
            get { return _CurrentVolume; }
            set
            {
                VOLUME FilteredVol = FilterVolume(value);

                // The first volume ever set marks the tone audible. If that first value is MUTE or
                // UNMUTE, VERY_LOUD is set as the level so unmute has something to restore.
                if (TONE_TYPE.UNKNOWN == _Type)
                {
                    _Type = TONE_TYPE.AUDIBLE;

                    // Ignore mute / unmute.
                    if (VOLUME.UNMUTE == value || VOLUME.MUTE == value)
                    {
                        FilteredVol = VOLUME.VERY_LOUD; 
                        _RestoreVolume = FilteredVol; 
                        _CurrentVolume = FilteredVol;
                    }
                }

                // For toggling between settings, overload the existing volume setting with
                // mute or unmute.
                if (VOLUME.MUTE == value)
                {
                    if (VOLUME.MUTE != _CurrentVolume)
                    {
                        _RestoreVolume = _CurrentVolume;
                        _CurrentVolume = value;
                    }
                    // else, already muted, do nothing
                }
                else if (VOLUME.UNMUTE == value)
                {
                    if (VOLUME.MUTE == _CurrentVolume)
                    {
                        _CurrentVolume = _RestoreVolume;
                    }
                    // else, already unmuted, do nothing
                }
                else
                {
                    if (VOLUME.MUTE == _CurrentVolume)
                    {
                        _RestoreVolume = FilteredVol;
                    }
                    else
                    {
                        _CurrentVolume = FilteredVol;
                        _RestoreVolume = FilteredVol;
                    }
                }

                // MUTE and UNMUTE map to -1, so while muted the physical volume keeps the last
                // audible level for use after unmute.
                int TempVol = EnumToPhysicalVolume(_CurrentVolume);
                if (-1 != TempVol)
                {
                    _PhysicalVolume = TempVol;
                }
            }
        }

        /// <summary>
        /// Sets the volume to a more 'continous' value.
        /// </summary>
        public int PhysicalVolume
        {
            get { return _PhysicalVolume; }
            set
            {
                // The raw value, not the clamped one, is used for the enum. PhysicalToEnumVolume
                // does its own clamping, except for values at or below OFF.
                _PhysicalVolume = FilterVolume(value);
                _CurrentVolume = PhysicalToEnumVolume(value);
                // A level is set, so a later MUTE saves it instead of starting from VERY_LOUD.
                if (TONE_TYPE.UNKNOWN == _Type)
                {
                    _Type = TONE_TYPE.AUDIBLE;
                }
            }
        }
        /// <summary>
        /// Sets the pitch of the tone.
        /// </summary>
        public int CurrentPitch
        { 
            get { return _CurrentPitch; }
            set 
            {
                _CurrentPitch = FilterPitch(value);
            }
        }

        /// <summary>
        /// Sets the duration of the tone
        /// </summary>
        public int CurrentDuration
        {
            get { return _CurrentDuration; }
            set
            {
                _CurrentDuration = FilterDuration(value);
            }
        }

        public static bool EnableStaticExceptions 
        {
            get { return _EnableStaticExceptions; }
            set { _EnableStaticExceptions = value; }
        }
        /// <summary>
        /// Static method for testing whether the current device supports audible tones.
        /// </summary>
        public static bool IsAudioToneSupported { get { return s_Lib.IsSupportedByNativeCode.Invoke(); } }

        #endregion 

        #region Static Helpers

        /// <summary>
        /// Converts a physical volume setting into the nearest VOLUME enumeration
        /// </summary>
        /// <param name="In">Physical volume to convert</param>
        /// <returns>VOLUME enumeration value matching the physical volume</returns>
        internal VOLUME PhysicalToEnumVolume(int In)
        {
            VOLUME ConvertedVol;
            int FilteredVol = FilterVolume(In);

            // Example without ITC50 (LOW 1, NORMAL 2, LOUD 3, VERY_LOUD 10): 2 gives NORMAL, 7
            // gives VERY_LOUD, and anything at or below 0 gives OFF.
            if (In <= DEVICE_VOLUME.OFF)
            {
                ConvertedVol = VOLUME.OFF;
            }
            else if (DEVICE_VOLUME.VERY_LOUD > (int)VOLUME.VERY_LOUD)
            {
                // The device range is wider than the enumeration, map to the nearest step.
                if (FilteredVol <= DEVICE_VOLUME.LOW)
                {
                    ConvertedVol = VOLUME.LOW;
                }
                else if (FilteredVol <= DEVICE_VOLUME.NORMAL)
                {
                    ConvertedVol = VOLUME.NORMAL;
                }
                else if (FilteredVol <= DEVICE_VOLUME.LOUD)
                {
                    ConvertedVol = VOLUME.LOUD;
                }
                else
                {
                    ConvertedVol = VOLUME.VERY_LOUD;
                }
            }
            else
            {
                // Used when the device range is no wider than the enum, so the level can be cast
                // straight across.
                ConvertedVol = (VOLUME)FilteredVol;
            }

            return ConvertedVol;
        }

        /// <summary>
        /// Converts VOLUME enumeration into physical volume setting
        /// </summary>
        /// <param name="In">VOLUME enumeration value to convert</param>
        /// <returns>Physical volume setting of the device, or -1 for mute and unmute</returns>
        internal static int EnumToPhysicalVolume(VOLUME In)
		{
            // Volume less than muted (0) is treated as muted.
            VOLUME TempVol = In;
            // Negative values count as OFF before the switch.
            if (In < VOLUME.OFF)
            {
                TempVol = VOLUME.OFF;
            }

            int ConvertedVol;
            switch (TempVol)
            {
                case VOLUME.OFF:
                    ConvertedVol = DEVICE_VOLUME.OFF;
                    break;
                case VOLUME.LOW:
                    ConvertedVol = DEVICE_VOLUME.LOW;
                    break;
                case VOLUME.NORMAL:
                    ConvertedVol = DEVICE_VOLUME.NORMAL;
                    break;
                case VOLUME.LOUD:
                    ConvertedVol = DEVICE_VOLUME.LOUD;
                    break;
                case VOLUME.VERY_LOUD:
                    ConvertedVol = DEVICE_VOLUME.VERY_LOUD;
                    break;
                case VOLUME.CURRENT_CFG_VOL:
                    ConvertedVol = DEVICE_VOLUME.CURRENT_CFG_VOL;
                    break;
                case VOLUME.MUTE:
                case VOLUME.UNMUTE:
                    // Standard usage, volume not applicable here.
                    ConvertedVol = -1;
                    break;
                default:
                    if ((int)TempVol == DEVICE_VOLUME.CURRENT_CFG_VOL)
                    {
                        ConvertedVol = DEVICE_VOLUME.CURRENT_CFG_VOL;
                    }
                    else
                    {
                        // Any unknown value plays at the loudest device level.
                        ConvertedVol = DEVICE_VOLUME.VERY_LOUD;
                    }
                    break;
            }
            return ConvertedVol;
		}

        /// <summary>
        /// Takes a value between 0-5 and returns one of the Intermec enumerations.
        /// </summary>
        internal static VOLUME FilterVolume(VOLUME In)
        {
            VOLUME FilteredVol;

            // CURRENT_CFG_VOL passes through unclamped; every other value is clamped to
            // OFF..VERY_LOUD.
            if (VOLUME.CURRENT_CFG_VOL == In)
            {
                return In;
            }
            else
            {
                if (In > VOLUME.VERY_LOUD)
                {
                    FilteredVol = VOLUME.VERY_LOUD;
                }
                else if (In < VOLUME.OFF)
                {
                    FilteredVol = VOLUME.OFF;
                }
                else
                {
                    FilteredVol = In;
                }

                return FilteredVol;
            }
        }

        protected int FilterVolume(int In)
        {
            int FilteredVol = In;

            // The config volume sentinel is resolved live from the library, unlike the value
            // cached in DEVICE_VOLUME.
            if ((int)VOLUME.CURRENT_CFG_VOL == In)
            {
                return s_Lib.DeviceConfigVolume;
            }
            else
            {
                if (In > DEVICE_VOLUME.VERY_LOUD)
                {
                    FilteredVol = DEVICE_VOLUME.VERY_LOUD;
                }
                else if (In < DEVICE_VOLUME.OFF)
                {
                    FilteredVol = DEVICE_VOLUME.OFF;
                }

                return FilteredVol;
            }
        }

        /// <summary>
        /// Clamps to the range fixed by PITCH; a value on a bound is kept.
        /// </summary>
        protected static int FilterPitch(int In)
        {
            if (In < PITCH.MIN)
            {
                return PITCH.MIN;
            }
            else if (In > PITCH.MAX)
            {
                return PITCH.MAX;
            }
            else
            {
                return In;
            }
        }

        protected static int FilterDuration(int In)
        {
            if (In < DURATION.MIN)
            {
                return DURATION.MIN;
            }
            else if (In > DURATION.MAX)
            {
                return DURATION.MAX;
            }
            else
            {
                return In;
            }
        }

        private static int GetMinPitch() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetTonePitchMinUsingItc50();
            }
            else
            {
                return 150;
            }
        }

        private static int GetMaxPitch() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetTonePitchMaxUsingItc50();
            }
            else
            {
                return 8000;
            }
        }

        private static int GetMinDuration() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneDurationMinUsingItc50();
            }
            else
            {
                return 5;
            }
        }

        private static int GetMaxDuration() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneDurationMaxUsingItc50();
            }
            else
            {
                return 10000;
            }
        }

        private static int GetMinVolume() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneVolumeMinUsingItc50();
            }
            else
            {
                return (int)VOLUME.OFF;
            }
        }

        private static int GetMaxVolume() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneVolumeMaxUsingItc50();
            }
            else
            {
                return 10;
            }
        }

        private static int GetLowVolume() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneVolumeLowUsingItc50();
            }
            else
            {
                return (int)VOLUME.LOW;
            }
        }

        private static int GetNormalVolume() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneVolumeNormalUsingItc50();
            }
            else
            {
                return (int)VOLUME.NORMAL;
            }
        }

        private static int GetLoudVolume() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneVolumeLoudUsingItc50();
            }
            else
            {
                return (int)VOLUME.LOUD;
            }
        }

        private static int GetVeryLoudVolume() 
        {
            if (NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId)
            {
                return NativeAudio.ITC_GetToneVolumeVeryLoudUsingItc50();
            }
            else
            {
                return 10;
            }
        }
        #endregion

        #region Result functions

        /// <summary>
        /// Reports whether the last call succeeded
        /// </summary>
        public bool IsResultSuccess() { return NativeSdkError.IsSuccess(_SdkResultCode); }

        /// <summary>
        /// Reports whether the last call failed
        /// </summary>
        public bool IsResultError() { return NativeSdkError.IsError(_SdkResultCode); }

        /// <summary>
        /// Reports whether the last call is not supported on this device
        /// </summary>
        public bool IsResultMethodNotSupported() { return NativeSdkError.IsNotSupported(_SdkResultCode); }

        /// <summary>
        /// Describes the result of the last call
        /// </summary>
        public string ResultMessage() { return NativeSdkError.MapToMessage(_SdkResultCode); }

        public static bool IsResultSuccess(int Result) { return NativeSdkError.IsSuccess(Result); }

        public static bool IsResultError(int Result) { return NativeSdkError.IsError(Result); }

        public static bool IsResultMethodNotSupported(int Result) { return NativeSdkError.IsNotSupported(Result); }

        #endregion

        #region Non static helpers
        private void Initialize()
        {
            _Type = TONE_TYPE.UNKNOWN;
            // Each instance stores the support flag once. The static IsAudioToneSupported asks the
            // library again on every call.
            _IsSupported = s_Lib.IsSupportedByNativeCode.Invoke();
            _EnableExceptions = false;
            // A tone on an unsupported device starts with the not-supported code, so
            // IsResultMethodNotSupported is true before any call.
            _SdkResultCode = _IsSupported ? RESULT_SUCCESS : RESULT_NOT_SUPPORTED;
            // Every instance uses the tone function of the one shared library object.
            ItcGenerateTone += s_Lib.ItcGenerateTone;
        }

        /// <summary>
        /// The unused last argument only makes this signature different from the public int-volume
        /// constructor. This one also marks a zero volume as silent.
        /// </summary>
        internal Tone(int Pitch, int Duration, int Vol, int DummyParm)
        {
            Initialize();

            CurrentPitch = Pitch;
            CurrentDuration = Duration;
            PhysicalVolume = Vol;
            if (VOLUME.OFF == _CurrentVolume)
            {
                _Type = TONE_TYPE.SILENT;
            }
        }

        internal Tone(int Pitch, int Duration, VOLUME Vol, int DummyParm)
        {
            Initialize();

            CurrentPitch = Pitch;
            CurrentDuration = Duration;
            CurrentVolume = Vol;
            if (VOLUME.OFF == _CurrentVolume)
            {
                _Type = TONE_TYPE.SILENT;
            }
        }

        public Tone()
        {
            Initialize();

            CurrentPitch = 800;
            CurrentDuration = 150;
            // Fields are set directly, so the first-assignment rule in CurrentVolume is not
            // applied here; the type is set to audible below.
            _CurrentVolume = VOLUME.VERY_LOUD;
            _RestoreVolume = VOLUME.VERY_LOUD;
            _PhysicalVolume = EnumToPhysicalVolume(VOLUME.VERY_LOUD);
            _Type = TONE_TYPE.AUDIBLE;
        }

        public Tone(int Pitch, int Duration, VOLUME Vol)
        {
            Initialize();

            CurrentPitch = Pitch;
            CurrentDuration = Duration;
            CurrentVolume = Vol;
        }

        public Tone(int Pitch, int Duration, int Vol)
        {
            Initialize();

            CurrentPitch = Pitch;
            CurrentDuration = Duration;
            PhysicalVolume = Vol;
        }

        #endregion

		#region Non static Play functions 
		/// <summary>
		/// Plays the current tone, pitch and duration might be overridden
		/// </summary>
		/// <param name="Pitch">Pitch of the tone to sound</param>
		/// <param name="Duration">Duration of the tone to sound</param>
		/// <returns>
        /// SDK result code of the call.<br></br>
        /// </returns>
		/// <remarks>
        /// NOTES<br></br>
        ///		If pitch is out of range, the method forces the value to within range<br></br>
        ///		If duration is out of range, the method forces the value to within range<br></br>
        /// <br></br>
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if exceptions are enabled and tone generation reports an error<br></br>
        /// </remarks>
        public int Play(int Pitch, int Duration)
		{
            // The rest sleeps for the clamped Duration argument, not the stored duration, and sets
            // the result to success.
            if (TONE_TYPE.SILENT == _Type || VOLUME.OFF == _CurrentVolume || VOLUME.MUTE == _CurrentVolume)
            {
                // A tone that is mute, off, silent, etc. is treated as a rest to prevent errors from
                // ItcGenerateTone caused by passing zero as a volume. Instead pause for the
                // requested duration.
				Rest(Duration);
            }
            else
            {
                SdkResultCode = ItcGenerateTone(FilterPitch(Pitch), FilterDuration(Duration), _PhysicalVolume);
            }

            return SdkResultCode;
        }


        /// <summary>
        /// Plays the current tone, pitch and volume might be overridden
        /// </summary>
        /// <param name="Pitch">Pitch of the tone to sound</param>
        /// <param name="Vol">Volume setting</param>
        /// <returns>
        /// SDK result code of the call.<br></br>
        /// </returns>
        /// <remarks>
        /// NOTES<br></br>
        ///		If pitch is out of range, the method forces the value to within range<br></br>
        /// <br></br>
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if exceptions are enabled and tone generation reports an error<br></br>
        /// </remarks>
        public int Play(int Pitch, VOLUME Vol)
        {
            // The volume argument is used for this call only; the stored volume and mute state are
            // not changed.
            if (TONE_TYPE.SILENT == _Type || VOLUME.OFF == Vol || VOLUME.MUTE == Vol)
            {
                // A tone that is mute, off, silent, etc. is treated as a rest to prevent errors from
                // ItcGenerateTone caused by passing zero as a volume. Instead pause for the standard tone
                // duration.
				Rest();
            }
            else
            {
				int ConvertedVol = EnumToPhysicalVolume(Vol);

				// UNMUTE ends up here and plays at the stored physical volume. MUTE never gets
				// here, because it is handled as a rest above.
				if (ConvertedVol == -1)
				{
					// Use the toggled value
					ConvertedVol = _PhysicalVolume;
				}

                SdkResultCode = ItcGenerateTone(FilterPitch(Pitch), _CurrentDuration, ConvertedVol);
            }        
        
            return SdkResultCode;
        }

        /// <summary>
        /// Plays the current tone, volume might be overridden
        /// </summary>
        /// <param name="Vol">Volume setting</param>
        /// <returns>
        /// SDK result code of the call.<br></br>
        /// </returns>
        /// <remarks>
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if exceptions are enabled and tone generation reports an error<br></br>
        /// </remarks>
        public int Play(VOLUME Vol)
        {
            if (TONE_TYPE.SILENT == _Type || VOLUME.OFF == Vol || VOLUME.MUTE == Vol)
            {
                // A tone that is mute, off, silent, etc. is treated as a rest to prevent errors from
                // ItcGenerateTone caused by passing zero as a volume. Instead pause for the standard tone
                // duration.
				Rest();
            }
            else
            {
				int ConvertedVol = EnumToPhysicalVolume(Vol);

				if (ConvertedVol == -1)
				{
					// Use the toggled value
					ConvertedVol = _PhysicalVolume;
				}

                // The stored pitch and duration were already clamped when they were set.
                SdkResultCode = ItcGenerateTone(_CurrentPitch, _CurrentDuration, ConvertedVol);
            }
        
            return SdkResultCode;
        }

        /// <summary>
        /// Plays the current tone, pitch may be overridden
        /// </summary>
        /// <param name="Pitch">Pitch of the tone to sound</param>
        /// <returns>
        /// SDK result code of the call.<br></br>
        /// </returns>
        /// <remarks>
        /// NOTES<br></br>
        ///		If pitch is out of range, the method forces the value to within range<br></br>
        /// <br></br>
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if exceptions are enabled and tone generation reports an error<br></br>
        /// </remarks>
		public int Play(int Pitch)
		{
            if (TONE_TYPE.SILENT == _Type || VOLUME.OFF == _CurrentVolume || VOLUME.MUTE == _CurrentVolume)
            {
                // A tone that is mute, off, silent, etc. is treated as a rest to prevent errors from
                // ItcGenerateTone caused by passing zero as a volume. Instead pause for the standard tone
                // duration.
				Rest();
            }
            else
            {
                SdkResultCode = ItcGenerateTone(FilterPitch(Pitch), _CurrentDuration, _PhysicalVolume);
            }

            return SdkResultCode;
        }

        /// <summary>
        /// Plays the current tone
        /// </summary>
        /// <returns>
        /// SDK result code of the call.<br></br>
        /// </returns>
        /// <remarks>
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if exceptions are enabled and tone generation reports an error<br></br>
        /// </remarks>
        public int Play()
        {
            if (TONE_TYPE.SILENT == _Type || VOLUME.OFF == _CurrentVolume || VOLUME.MUTE == _CurrentVolume)
            {
                // A tone that is mute, off, silent, etc. is treated as a rest to prevent errors from
                // ItcGenerateTone caused by passing zero as a volume. Instead pause for the standard tone
                // duration.
				Rest();
            }
            else
            {
                SdkResultCode = ItcGenerateTone(_CurrentPitch, _CurrentDuration, _PhysicalVolume);
            }

            return SdkResultCode;
        }

        /// <summary>
        /// Pauses for the specified Duration milliseconds
        /// </summary>
        /// <param name="Duration">Duration of rest between tones, in milliseconds</param>
        /// <returns>
        /// The SDK success result code<br></br>
        /// </returns>
		public int Rest(int Duration)
		{
			// The delay is clamped to the DURATION range too, so a rest can never be shorter than
			// DURATION.MIN.
			Thread.Sleep(FilterDuration(Duration));
            SdkResultCode = RESULT_SUCCESS;

            return SdkResultCode;
		}

        /// <summary>
        /// Sleeps for the stored duration; used by the Play overloads that take no duration.
        /// </summary>
        private int Rest()
		{
			Thread.Sleep(_CurrentDuration);
            SdkResultCode = RESULT_SUCCESS;

            return SdkResultCode;
		}
		#endregion

        #region Static Play functions 
        /// <summary>
        /// Play the specified pitch for the given duration (ms) and volume setting
        /// </summary>
        /// <param name="Pitch">Pitch of the tone</param>
        /// <param name="Duration">Duration of the tone, in ms</param>
        /// <param name="Vol">Volume of the tone</param>
        /// <returns>SDK result code of the call</returns>
        public static int Play(int Pitch, int Duration, VOLUME Vol)
        {
            // MUTE is a rest, as in the instance Play methods.
            if (VOLUME.MUTE == Vol)
            {
                return Pause(Duration);
            }
            int Volume = EnumToPhysicalVolume(Vol);

            int ConvertedVol;
            // UNMUTE has no saved level to fall back on here, so it sounds at the loudest device
            // level.
            if (Volume == -1)
            {
                ConvertedVol = DEVICE_VOLUME.VERY_LOUD;
            }
            else
            {
                ConvertedVol = Volume;
            }

            // Exceptions here are governed by EnableStaticExceptions, not by any instance's
            // EnableExceptions.
            return TestSdkResultCode(s_Lib.ItcGenerateTone(FilterPitch(Pitch), FilterDuration(Duration), ConvertedVol));

        }

        /// <summary>
        /// Pause the process execution for the specified duration (ms) regardless of
        /// the volume control enum.<br></br>
        /// <br></br>
        /// NOTE: This method does not actually pause the device, it only adds a delay.
        /// If hardware support is not available a delay will still be added.
        /// </summary>
        /// <param name="Duration">Duration of pause</param>
        /// <returns>
        /// The SDK success result code, or the not supported result code if the device<br></br>
        /// has no audio tone support.<br></br>
        /// </returns>
        public static int Pause(int Duration)
        {
            
            // The delay happens even on a device without tone support; only the returned code
            // tells the two apart.
            Thread.Sleep(FilterDuration(Duration));

            return TestSdkResultCode((IsAudioToneSupported ? RESULT_SUCCESS : RESULT_NOT_SUPPORTED));
        }
        #endregion

        #region Static Result functions

        /// <summary>
        /// Converts the given result code to a descriptive string.
        /// </summary>
        /// <param name="Result">integer value of the result to process</param>
        /// <returns>A character string describing the result.</returns>
        public static string ResultMessage(int Result) { return NativeSdkError.MapToMessage(Result); }
        #endregion

        #region Helpers

        internal static int TestSdkResultCode(int ResultToTest)
        {
            // Error codes are returned unchanged unless static exceptions are enabled.
            if (NativeSdkError.IsError(ResultToTest) && _EnableStaticExceptions)
            {
                throw new AudioToneException(ResultToTest, NativeSdkError.MapToMessage(ResultToTest));
            }
            return ResultToTest;
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Release all resources used by the tone.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
    }
}
