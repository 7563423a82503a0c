using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Honeywell.Mobility;
using Intermec.Device.Audio;



namespace Honeywell.Mobility.Device.Audio
{
	/// <summary>
	/// Tone
	/// </summary>
	public class Tone : System.ComponentModel.Component
	{

		private System.ComponentModel.Container components = null;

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

		/// <summary>
        /// Tone Volume Type
		/// </summary>
		public enum VOLUME : int
		{
			OFF = 0,
			LOW = 1,
			NORMAL = 2,
			LOUD = 3,
			VERY_LOUD = 4,
			MUTE = 0x11111112,
			UNMUTE = 0x11111113,
			CURRENT_CFG_VOL = 0x22222222,
		};


		/// <summary>
        /// Device specific volume levels.
		/// </summary>
		struct DEVICE_VOLUME
		{
			/// <summary>
            /// Win CE OEM minimum volume level
			/// </summary>
			public static int OFF
			{
				get { return _MIN; }
			}
			/// <summary>
            /// Win CE OEM low volume level
			/// </summary>
			public static int LOW
			{
				get { return _LOW; }
			}

			/// <summary>
            /// Win CE OEM normal volume level
			/// </summary>
			public static int NORMAL
			{
				get { return _NORM; }
			}

			/// <summary>
            /// Win CE OEM loud volume level
			/// </summary>
			public static int LOUD
			{
				get { return _LOUD; }
			}

			/// <summary>
            /// Win CE OEM very loud volume level
			/// </summary>
			public static int VERY_LOUD
			{
				get { return _MAX; }
			}

			/// <summary>
            /// Win CE OEM ON volume level
			/// </summary>
			public static int ON
			{
				get { return _ON; }
			}

			/// <summary>
            /// Win CE OEM mute volume level
			/// </summary>
			public static int MUTE
			{
				get { return _MUTE; }
			}

			/// <summary>
            /// Win CE OEM unmute volume level
			/// </summary>
			public static int UNMUTE
			{
				get { return _UNMUTE; }
			}

			/// <summary>
            /// Win CE current volume configuration 
			/// </summary>
			public static int CURRENT_CFG_VOL
			{
				get { return _CURRENT_CFG_VOL; }
			}


			/// <summary>
			/// These limits are read once from the native library on first use of the type and keep
			/// those values for the life of the process.
			/// </summary>
			private static int _MIN = GetMinVolume();
			private static int _LOW = GetLowVolume();
			private static int _NORM = GetNormalVolume();
			private static int _LOUD = GetLoudVolume();
			private static int _MAX = GetVeryLoudVolume();
			private static int _ON = 0x11111111;
			private static int _MUTE = (int)VOLUME.MUTE;
			private static int _UNMUTE = (int)VOLUME.UNMUTE;
			private static int _CURRENT_CFG_VOL = s_Lib.DeviceConfigVolume;
		};



		/// <summary>
        /// Operational pitch range limits.
	    /// </summary>
		public struct PITCH
		{		
			/// <summary>
            /// Win CE minimum pitch.
			/// </summary>
            public static int MIN
			{
				get { return _MIN; }
			}

			/// <summary>
            /// Win CE maximum pitch.
			/// </summary>
			public static int MAX
			{
				get { return _MAX; }
			}
			
			
			private static int _MIN = GetMinPitch();
			private static int _MAX = GetMaxPitch();
		};


		/// <summary>
        /// Operational duration range limits.
		/// </summary>
		public struct DURATION
		{
					
			/// <summary>
            /// Win CE minimum tone duration.
			/// </summary>
			public static int MIN
			{
				get { return _MIN; }
			}

			/// <summary>
            ///  OEM maximum tone duration.
			/// </summary>
			public static int MAX
			{
				get { return _MAX; }
			}


			private static int _MIN = GetMinDuration();
			private static int _MAX = GetMaxDuration();
		};


		// Describe the current type of tone
		private enum TONE_TYPE
		{
			// The tone state is unknown (satisfies default struct condition) 
			UNKNOWN,
			// The tone will be audible
			AUDIBLE,
			// The tone will be silent
			SILENT,
		};


		internal int SdkResultCode
		{
			get 
			{				
				return _SdkResultCode;
			}
			set 
			{				
				_SdkResultCode = value;

				// The code is always stored before any exception is thrown, so IsResultError and
				// ResultMessage still report the failing result after the throw.
				if( NativeSdkError.IsError(value) && _EnableExceptions )
				{					
					throw new AudioToneException(value, NativeSdkError.MapToMessage(value));
				}

			}
		}


		/// <summary>
        /// True if static/instance methods are enabled to throw an exception when a native Audio Tone function does not succeed.
		/// </summary>
		/// <returns>Default is false.</returns>
		public bool EnableExceptions
		{
			get { return _EnableExceptions; }
			set { _EnableExceptions = value; }
		}


		internal string  NativeLibraryFilename
		{
			get { return s_Lib.NativeLibraryFilename; }
		}


        /// <summary>
        /// True indicates that the native code supports Audio Tones
        /// </summary>
		public bool IsSupported
		{
            get { return _IsSupported; }
		}



		private static bool _EnableStaticExceptions = false;

		private static NativeAudio s_Lib = new NativeAudio();


		/// <summary>
        /// gets and sets the current volume as <seealso cref="Tone.VOLUME"/> using the high level volume configuration.  
        /// Set to MUTE or UNMUTE for audio tone muting.
		/// </summary>
		public VOLUME CurrentVolume
		{
			get { 
				return _CurrentVolume; }
			set
			{	
				// The value is clamped before any mute logic, but MUTE and UNMUTE are tested
				// against the raw value below, because clamping would turn them into VERY_LOUD.
				VOLUME EnumV = FilterVolume(value);

                // On the first volume set, a MUTE or UNMUTE request starts from VERY_LOUD so that
                // there is a level to restore later.
                if (TONE_TYPE.UNKNOWN == _Type)
				{
					_Type = TONE_TYPE.AUDIBLE;

                    if (VOLUME.UNMUTE == value || VOLUME.MUTE == value)
					{
						EnumV = VOLUME.VERY_LOUD;

						_RestoreVolume = EnumV;
						_CurrentVolume = EnumV;
					}
				}

				// Muting saves the current level only when not already muted, so a repeated MUTE
				// never overwrites the saved level with MUTE.
				if (VOLUME.MUTE == value)
				{					
					if (VOLUME.MUTE != _CurrentVolume)
					{
						_RestoreVolume = _CurrentVolume;
						_CurrentVolume = value;
					}
				}
				else if (VOLUME.UNMUTE == value)
				{
					// UNMUTE has an effect only while muted; otherwise the current level stays as
					// it is.
					if (VOLUME.MUTE == _CurrentVolume)
					{
						_CurrentVolume = _RestoreVolume;
					}
				}
				else if (VOLUME.MUTE == _CurrentVolume)
				{
					_RestoreVolume = EnumV;
				}
				else
				{
					_CurrentVolume = EnumV;
					_RestoreVolume = EnumV;
				}

				// Keep current physical volume in sync.
				int IntPhysVol = EnumToPhysicalVolume(_CurrentVolume);
				// A return of -1 means MUTE or UNMUTE, so the last audible physical level is kept
				// for when the tone is unmuted.
				if (-1 != IntPhysVol)
				{
					_PhysicalVolume = IntPhysVol;
				}
			}
		}



		/// <summary>
        /// Gets and sets the current volume as an <see cref="int"/> using the physical volume configuration.  
        /// The physical volume configuration may be adjusted on a per tone basis, whereas the high
        /// level volume configuration is system wide.
		/// </summary>
		public int PhysicalVolume
		{
			get 
			{
                return _PhysicalVolume;
			}
			set
			{
				// The physical value is clamped to the device range, and the CURRENT_CFG_VOL
				// marker is replaced by the device's configured level.
				_PhysicalVolume = FilterVolume(value);
				// The enum level is derived from the raw value, which PhysicalToEnumVolume clamps
				// again.
				_CurrentVolume = PhysicalToEnumVolume(value);
				// A level is set, so a later MUTE saves it instead of starting from VERY_LOUD.
				if (TONE_TYPE.UNKNOWN == _Type)
					_Type = TONE_TYPE.AUDIBLE;
			}
		}


		/// <summary>
        /// Gets and sets the current pitch as a <see cref="int"/>
		/// </summary>
        /// <remarks>
        /// CurrentPitch behavior differs from platform to platform; thorough testing between platforms 
        /// is required to reproduce similar results.  Test control points include Pitch, Duration and Volume.
        /// </remarks>
		public int CurrentPitch
		{
			get { return _CurrentPitch; }
			set { _CurrentPitch = FilterPitch(value); }
		}


		/// <summary>
        /// Gets and sets the current duration as a <see cref="Int32"/> 
		/// </summary>
        /// <remarks>
        /// CurrentDuration behavior differs from platform to platform; thorough testing between platforms 
        /// is required to reproduce similar results.  Test control points include Pitch, Duration and Volume.
        /// </remarks>
		public int CurrentDuration
		{
			get { return _CurrentDuration; }
			set { _CurrentDuration = FilterDuration(value); }
		}


        /// <summary>
        /// If set to TRUE, the Tone static methods
        /// will throw an exception immediately after detecting a negative result.
		/// Default is false.
        /// </summary>
		public static bool EnableStaticExceptions
		{
			get { return _EnableStaticExceptions; }
			set { _EnableStaticExceptions = value; }
		}


		/// <summary>
        /// Indicates if Audio Tone is supported by the native code
		/// </summary>
		public static bool IsAudioToneSupported
		{
			get { return s_Lib.IsSupportedByNativeCode(); }
		}


		/// <summary>
        /// Convert a physical volume to a <see cref="VOLUME"/> volume
		/// </summary>
		/// <param name="In"></param>
		/// <returns></returns>
		internal VOLUME PhysicalToEnumVolume(int In)
		{			
			VOLUME Vol;
            int FilteredVol = FilterVolume(In);

            // The lower-bound test uses the raw input, so any value at or below the device minimum
            // maps to OFF.
            if( In <= DEVICE_VOLUME.OFF )
            {
                Vol = VOLUME.OFF;
            }
			else
            if( DEVICE_VOLUME.VERY_LOUD > (int)VOLUME.VERY_LOUD )
			{
                if (FilteredVol <= DEVICE_VOLUME.LOW)
				{
					Vol = VOLUME.LOW;
				}
                else if (FilteredVol <= DEVICE_VOLUME.NORMAL)
				{
					Vol = VOLUME.NORMAL;
				}
                else if (FilteredVol <= DEVICE_VOLUME.LOUD)
				{
					Vol = VOLUME.LOUD;
				}
				else
                {
                    if (FilteredVol <= DEVICE_VOLUME.VERY_LOUD)
					{
						Vol = VOLUME.VERY_LOUD;
					}
					else
					{
						Vol = VOLUME.VERY_LOUD;
					}
				}
			}
			else
			{
				// On a scale of 0..4 the physical value is used directly as the enum value.
				Vol = (VOLUME)FilteredVol;
			}
			return Vol;
		}


		/// <summary>
        /// Convert a <see cref="VOLUME"/> to a native IOCTL definition
		/// </summary>
		/// <param name="In"></param>
		/// <returns></returns>
		internal static int EnumToPhysicalVolume(VOLUME In)
		{
            VOLUME InLocal = In;

            //
            // Silence the tone if In is a negative # input.
            //
            if (In < VOLUME.OFF)
                InLocal = VOLUME.OFF;

            int PhysVol;
            switch (InLocal)
            {
                case VOLUME.OFF:
                    PhysVol = DEVICE_VOLUME.OFF; 
                    break;
                case VOLUME.LOW:
					PhysVol = DEVICE_VOLUME.LOW;
					break;
				case VOLUME.NORMAL:
					PhysVol = DEVICE_VOLUME.NORMAL;
					break;
				case VOLUME.LOUD:
					PhysVol = DEVICE_VOLUME.LOUD;
					break;
				case VOLUME.VERY_LOUD:
                    PhysVol = DEVICE_VOLUME.VERY_LOUD;
					break;
				case VOLUME.CURRENT_CFG_VOL:
					PhysVol = DEVICE_VOLUME.CURRENT_CFG_VOL;
					break;
				case VOLUME.MUTE:
				case VOLUME.UNMUTE:
                    // MUTE and UNMUTE have no physical level; callers treat -1 as "keep the
                    // previous level".
                    PhysVol = -1;
					break;
                default:
                    // Unknown values fall back to the loudest level unless they match the device
                    // configured volume.
                    if ((int)InLocal == DEVICE_VOLUME.CURRENT_CFG_VOL)
                    {
                        PhysVol = DEVICE_VOLUME.CURRENT_CFG_VOL;
                    }
                    else
                    {
                        PhysVol = DEVICE_VOLUME.VERY_LOUD;
                    }
					break;
			}
			return PhysVol;
		}


		/// <summary>
		/// Throw away illegal numbers because not everything in
		/// the VOLUME enum is legal as an array indexer.
		/// </summary>
		/// <param name="In"></param>
		/// <returns></returns>
		internal static VOLUME FilterVolume(VOLUME In)
		{
			// CURRENT_CFG_VOL is far above VERY_LOUD, so it must bypass the clamp or it would
			// become VERY_LOUD.
			if( VOLUME.CURRENT_CFG_VOL == In )
			{
				return In;
			}

			// MUTE and UNMUTE are also above VERY_LOUD and are clamped to it here.
			if (In > VOLUME.VERY_LOUD)
			{
				return VOLUME.VERY_LOUD;
			}
			else if (In < VOLUME.OFF)
			{
				return VOLUME.OFF;
			}
			
			return In;
		}


		protected int FilterVolume(int In)
		{
            int PhysVol = In;

            if ((int)VOLUME.CURRENT_CFG_VOL == In)
            {
                PhysVol = s_Lib.DeviceConfigVolume;
            }
            else if (In > DEVICE_VOLUME.VERY_LOUD)
            {
                PhysVol = DEVICE_VOLUME.VERY_LOUD;
			}
            else if (In < DEVICE_VOLUME.OFF)
            {
                PhysVol = DEVICE_VOLUME.OFF;
			}

            return PhysVol;
		}


		protected static int FilterPitch(int In)
		{
			if( In < PITCH.MIN )
			{
				return PITCH.MIN;			
			}
			else if( In > PITCH.MAX )
			{
				return PITCH.MAX;			
			}

            return In;
		}


        protected static int FilterDuration(int In)
		{			
            if( In < DURATION.MIN )
			{
                return DURATION.MIN;			
			}
            else if( In > DURATION.MAX )
			{
                return DURATION.MAX;			
			}

            return In;
		}


		private static int GetMinPitch()
		{
			// Without that library the fixed fallback limits are used: pitch 150..8000, duration
			// 5..10000, and volume 0..10.
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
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
			if( NativeAudio.DLL_ID.LIB_ITC50 == s_Lib._NativeDllId )
			{
				return NativeAudio.ITC_GetToneVolumeVeryLoudUsingItc50();
			}
			else
			{
				return 10;
			}			
		}



		/// <summary>
        /// True if the previously called method resulted in success; otherwise false 
		/// </summary>
		/// <returns></returns>
		public bool IsResultSuccess()
		{
			return NativeSdkError.IsSuccess(_SdkResultCode);
		}


		/// <summary>
        /// True if the previously called method resulted in error; otherwise false 
		/// </summary>
		/// <returns></returns>
		public bool IsResultError()
		{
			return NativeSdkError.IsError(_SdkResultCode);
		}


		/// <summary>
        /// True if the previously called method resulted in not being supported by the run time platform; otherwise false 
		/// </summary>
		/// <returns></returns>
		public bool IsResultMethodNotSupported()
		{
			return NativeSdkError.IsNotSupported(_SdkResultCode);
		}


		/// <summary>
        /// The previously called method string error message.
		/// </summary>
		/// <returns></returns>
		public string ResultMessage()
		{
			return NativeSdkError.MapToMessage(_SdkResultCode);
		}


		/// <summary>
        /// True if the <paramref name="Result"/> is success; otherwise false 
		/// </summary>
        /// <param name="Result">Native error message</param>
		/// <returns></returns>
		public static bool IsResultSuccess(int Result)
		{
			return NativeSdkError.IsSuccess(Result);
		}


		/// <summary>
        /// True if the <paramref name="Result"/> is error; otherwise false 
		/// </summary>
        /// <param name="Result">Native error message</param>
		/// <returns></returns>
		public static bool IsResultError(int Result)
		{
			return NativeSdkError.IsError(Result);
		}


		/// <summary>
        /// True if the <paramref name="Result"/> is not supported by the run-time platform.
		/// </summary>
        /// <param name="Result">Native error message</param>
		/// <returns></returns>
		public static bool IsResultMethodNotSupported(int Result)
		{
			return NativeSdkError.IsNotSupported(Result);
		}


		private void Initialize()
		{
            _Type = TONE_TYPE.UNKNOWN;

            _IsSupported = s_Lib.IsSupportedByNativeCode();
            _EnableExceptions = false;

            // Before the first play, the stored result already tells whether tones are supported,
            // so result queries answer without a call.
            _SdkResultCode = _IsSupported ? NativeSdkError.ITC_SUCCESS : NativeSdkError.ITC_ERROR_FUNCTION_NOT_SUPPORTED;


            ItcGenerateTone += s_Lib.ItcGenerateTone;            
        }


		internal Tone(int Pitch, int Duration, int Vol, int DummyParm)
		{
			Initialize();

            CurrentPitch = Pitch;
            CurrentDuration = Duration;
            PhysicalVolume = Vol;			

			// A volume of OFF marks the tone silent for good; Play then only waits, even if the
			// volume is raised later.
			if( VOLUME.OFF == _CurrentVolume )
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


			if( VOLUME.OFF == _CurrentVolume )
			{
				_Type = TONE_TYPE.SILENT;
			}
		}


		/// <summary>
        /// Constructs a <see cref="Tone"/> with Pitch 800, Duration 150 and <see cref="VOLUME.VERY_LOUD"/>.
		/// </summary>
		public Tone()
		{
			Initialize();

            CurrentPitch = 800;
            CurrentDuration = 150;

            // The fields are set directly rather than through CurrentVolume, so the first
            // MUTE/UNMUTE rule never runs and the type is set to audible here.
            _CurrentVolume = VOLUME.VERY_LOUD;
            _RestoreVolume = VOLUME.VERY_LOUD;
            _PhysicalVolume = EnumToPhysicalVolume(VOLUME.VERY_LOUD);

			_Type = TONE_TYPE.AUDIBLE;
		}


		/// <summary>
        /// Constructs <see cref="Tone"/> with tone parameters of <paramref name="Pitch"/>, 
		/// <paramref name="Duration"/>, and <see cref="VOLUME"/> <paramref name="Vol"/>
		/// </summary>
        /// <param name="Pitch">Frequency in Hz.  Greater values represent a higher Pitch. Legal values 
        /// are machine and environmental dependant.   See <see cref="PITCH"/>MIN and 
        /// <see cref="PITCH"/>MAX.</param>
        /// <param name="Duration">Duration in ms. Greater values represent a larger play duration. 
        /// Legal values are machine and environmental dependant. See <see cref="DURATION"/>.
        /// MIN and <see cref="DURATION.MAX"/>.</param>
        /// <param name="Vol"><see cref="VOLUME"/> to be used.</param>
        /// <remarks>
        /// <para> Note: CurrentPitch, CurrentDuration and CurrentVolume behaviors differ from platform to platform.
        /// Thorough testing between platforms is required to reproduce similar results.</para>
        /// </remarks>
		public Tone(int Pitch, int Duration, VOLUME Vol)
		{
			Initialize();	
			
			CurrentPitch = Pitch;
			CurrentDuration = Duration;			
			CurrentVolume = Vol;
        }
    

        /// <summary>
        /// Constructs <see cref="Tone"/> with tone parameters of <paramref name="Pitch"/>,
        /// <paramref name="Duration"/>, and Physical Volume <paramref name="Vol"/>
        /// </summary>
        /// <param name="Pitch"><see cref="Tone.Tone(int,int,Tone.VOLUME)"/> Pitch note</param>
        /// <param name="Duration"><see cref="Tone.Tone(int,int,Tone.VOLUME)"/> Duration note</param>
        /// <param name="Vol">Physical volume value in <see cref="int"/> rather than <see cref="VOLUME"/></param>
		public Tone(int Pitch, int Duration, int Vol)
		{
			Initialize();
			
			CurrentPitch = Pitch;
			CurrentDuration = Duration;
			PhysicalVolume = Vol;			
		}


		/// <summary>
        /// Play a Tone based on the current Tone configuration.
        /// <para> You may override the tone parameters of <paramref name="Pitch"/> 
        /// and <paramref name="Duration"/></para>
        /// The method plays until expired or superseded by a new play event
		/// </summary>
		/// <param name="Pitch">Frequency in Hz.  Greater values represent a higher Pitch. Legal values 
        /// are machine and environmental dependant.   See <see cref="PITCH"/>MIN and 
        /// <see cref="PITCH"/>MAX.</param>
        /// <param name="Duration">Duration in ms. Greater values represent a larger play duration. 
        /// Legal values are machine and environmental dependant. See <see cref="DURATION"/>.
        /// MIN and <see cref="DURATION.MAX"/>.</param>
		/// <returns></returns>
		public int Play(int Pitch, int Duration)
		{						
			// A silent or muted tone still blocks for the requested time, which keeps the timing
			// of a sequence the same.
			if ((TONE_TYPE.SILENT == _Type) || (VOLUME.OFF == _CurrentVolume) ||
				(VOLUME.MUTE == _CurrentVolume))
			{
				Rest(Duration);
			}
			else
			{
				SdkResultCode = ItcGenerateTone(FilterPitch(Pitch), FilterDuration(Duration), _PhysicalVolume);
			}

			return SdkResultCode;
		}


		/// <summary>
        /// Play a Tone based on the current Tone configuration.
        /// <para> You may override the tone parameters of <paramref name="Pitch"/> 
        /// and <see cref="VOLUME"/> <paramref name="Vol"/></para>
        /// The method plays until expired or superseded by a new play event
		/// </summary>
        /// <param name="Pitch">Frequency in Hz.  Greater values represent a higher Pitch. Legal values 
        /// are machine and environmental dependant.   See <see cref="PITCH"/>MIN and 
        /// <see cref="PITCH"/>MAX.</param>
        /// <param name="Vol"><see cref="VOLUME"/> to be used.</param>
		/// <returns></returns>
		public int Play(int Pitch, VOLUME Vol)
		{
						
			// These overloads test the Vol argument rather than the stored volume, so passing an
			// audible level plays even while the tone is muted.
			if( (TONE_TYPE.SILENT == _Type) || (VOLUME.OFF == Vol) ||
				(VOLUME.MUTE == Vol))
			{
				Rest();
			}
			else
			{				
				// A Vol argument applies only to this call and does not change the stored volume.
				int PhysVol = EnumToPhysicalVolume(Vol);
				if (-1 == PhysVol)
					PhysVol = _PhysicalVolume;
				SdkResultCode = ItcGenerateTone(FilterPitch(Pitch), _CurrentDuration, PhysVol);
			}

			return SdkResultCode;
		}

		
		/// <summary>
        /// Play a Tone based on the current Tone configuration.
        /// <para> You may override the tone parameter of <paramref name="Vol"/></para>
        /// The method plays until expired or superseded by a new play event
		/// </summary>
        /// <param name="Vol"><see cref="VOLUME"/> to be used.</param>
		/// <returns></returns>
		public int Play(VOLUME Vol)
		{
			if( (TONE_TYPE.SILENT == _Type) || (VOLUME.OFF == Vol) || (VOLUME.MUTE == Vol))
			{
				Rest();
			}
			else
			{				
				int PhysVol = EnumToPhysicalVolume(Vol);
				if (-1 == PhysVol)
					PhysVol = _PhysicalVolume;
                SdkResultCode = ItcGenerateTone(_CurrentPitch, _CurrentDuration, PhysVol);
			}
			return SdkResultCode;
		}


		/// <summary>
        /// Play a Tone based on the current Tone configuration.
        /// <para> You may override the tone parameter of <paramref name="Pitch"/></para>
        /// The method plays until expired or superseded by a new play event
		/// </summary>
        /// <param name="Pitch">Frequency in Hz.  Greater values represent a higher Pitch. Legal values 
        /// are machine and environmental dependant.   See <see cref="PITCH"/>MIN and 
        /// <see cref="PITCH"/>MAX.</param>
		/// <returns></returns>
		public int Play(int Pitch)
		{						
			if( (TONE_TYPE.SILENT == _Type) || (VOLUME.OFF == _CurrentVolume) ||
				(VOLUME.MUTE == _CurrentVolume))
			{
				Rest();
			}
			else
			{				
				SdkResultCode = ItcGenerateTone(FilterPitch(Pitch), _CurrentDuration, _PhysicalVolume);
			}

			return SdkResultCode;
		}


        /// <summary>
        /// Play a Tone based on the current Tone's parameter configuration.
        /// The method plays until expired or superseded by a new play event
        /// </summary>
        /// <returns></returns>
		public int Play()
		{							
			if( (TONE_TYPE.SILENT == _Type) || (VOLUME.OFF == _CurrentVolume) ||
				(VOLUME.MUTE == _CurrentVolume))
			{
				Rest();
			}
			else
			{				
				SdkResultCode = ItcGenerateTone(_CurrentPitch, _CurrentDuration, _PhysicalVolume);
			}

			return SdkResultCode;
		}

		
		/// <summary>
        /// Rest, blocks the calling thread for <paramref name="Duration"/>.  No Tone is played.
		/// </summary>
        /// <param name="Duration">Duration in ms until return. Greater values represent a larger blocking duration. 
        /// Legal values are machine and environmental dependant. See <see cref="DURATION"/>.
        /// <see cref="DURATION.MIN"/> and <see cref="DURATION.MAX"/>.</param>
		/// <returns></returns>
        public int Rest(int Duration)
        {
            Thread.Sleep(FilterDuration(Duration));
            SdkResultCode = NativeSdkError.ITC_SUCCESS;

            return SdkResultCode;
        }


		private int Rest()
		{
			// The stored duration was already clamped by the CurrentDuration setter, so no filter
			// is needed here.
			Thread.Sleep(_CurrentDuration);
			SdkResultCode = NativeSdkError.ITC_SUCCESS;

			return SdkResultCode;
		}


		/// <summary>
        /// Returns the  <paramref name="Result"/> SDK native error message
		/// </summary>
		/// <param name="Result"></param>
		/// <returns></returns>
		public static string ResultMessage(int Result)
		{
			return NativeSdkError.MapToMessage(Result);
		}


        /// <summary>
        /// Throws an <see cref="AudioToneException"/> for an error result when static exceptions are enabled.
        /// </summary>
        /// <param name="ResultToTest"><see cref="NativeSdkError.ITC_SUCCESS"/></param>
        /// <returns></returns>
		internal static int TestSdkResultCode(int ResultToTest)
		{
			// Only error-severity codes throw; warnings pass back to the caller as they are.
			if( NativeSdkError.IsError(ResultToTest) && _EnableStaticExceptions)
			{
				throw new AudioToneException(ResultToTest, NativeSdkError.MapToMessage(ResultToTest));
			}

			return ResultToTest;
		}
		

		/// <summary> Plays a tone without constructing a <see cref="Tone"/> instance. </summary>
        /// <param name="Pitch"><see cref="Tone.Play(int,int)"/></param>
        /// <param name="Duration"><see cref="Tone.Play(int,int)"/></param>
        /// <param name="Vol"><see cref="Tone.Play(int,Tone.VOLUME)"/></param>
        /// <returns></returns>
        public static int Play(int Pitch, int Duration, VOLUME Vol)
		{
			// MUTE is a rest, as in the instance Play methods.
			if (VOLUME.MUTE == Vol)
				return Pause(Duration);
			int PhysVol = EnumToPhysicalVolume(Vol);
			if (-1 == PhysVol)
				PhysVol = DEVICE_VOLUME.VERY_LOUD;

            return TestSdkResultCode(s_Lib.ItcGenerateTone(FilterPitch(Pitch), FilterDuration(Duration), PhysVol));
		}


        /// <summary> <see cref="Rest(int)"/> </summary>
        /// <param name="Duration"><see cref="Rest(int)"/></param>
        /// <returns></returns>
		public static int Pause(int Duration)
		{			
			// The pause happens even when tones are not supported; the result reports that
			// afterwards.
			Thread.Sleep(FilterDuration(Duration));

            return TestSdkResultCode(
                (IsAudioToneSupported)  ?   NativeSdkError.ITC_SUCCESS : NativeSdkError.ITC_ERROR_FUNCTION_NOT_SUPPORTED);
		}



		#region Dispose
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public new void Dispose()
  		{
		    Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose(bool disposing) executes in two distinct scenarios.
		/// If disposing equals true, the method has been called directly
		/// or indirectly by a user's code. Managed and unmanaged resources
		/// can be disposed.
		/// If disposing equals false, the method has been called by the
		/// runtime from inside the finalizer and you should not reference
		/// other objects. Only unmanaged resources can be disposed.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if(this.components != null)
				{
					components.Dispose();
				}
			}
			
			// Call the base class implementation.
			base.Dispose(disposing);
		}
		#endregion
	}

}
