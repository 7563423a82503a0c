namespace Intermec.Device.Audio
{
	using System;
    using System.Runtime.InteropServices;

	/// <summary>
	/// Binds tone calls to Itc50.dll or ItcDevice.dll, whichever loads, and falls back to stubs so
	/// callers always get a delegate to call.
	/// </summary>
	internal class NativeAudio
	{
        
        //
        // The two DLL are mutually exclusive.
        // 
        // The ItcDevice.dll file is found on all Windows Mobile 6.1 devices and for
        // devices on which the ITC Platform Software is installed.
        // The Itc50 is on the Windows CE platforms so this library will be the main
        // interface for audio
        //
        // The first methods in this interface are delegated dynamically to
        // support the Itc50.h or the ItcDevice.h native SDKs.
        //
	    [DllImport("ItcDevice.dll", EntryPoint = "ItcGenerateTone")]
        internal static extern Int32 GenerateToneUsingItcDevice(int Pitch, int Duration, int nVolume);
        [DllImport("ItcDevice.dll", EntryPoint = "IsDeviceSupported")]
	    internal static extern bool IsDeviceSupportedByItcDevice();

        [DllImport("Itc50.dll", EntryPoint = "ITCAudioPlayTone")]
        internal static extern Int32 ITCAudioPlayToneUsingItc50(int Pitch, int Duration, int nVolume);
        [DllImport("Itc50.dll", EntryPoint = "ITCIsAudioToneSupported")]
        internal static extern bool IsDeviceSupportedByItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_ToneVolumeCurrent")]
        internal static extern Int32 ITC_ToneVolumeCurrentUsingItc50();

        [DllImport("Itc50.dll", EntryPoint = "ITC_GetTonePitchMin")]
        internal static extern Int32 ITC_GetTonePitchMinUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetTonePitchMax")]
        internal static extern Int32 ITC_GetTonePitchMaxUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneDurationMin")]
        internal static extern Int32 ITC_GetToneDurationMinUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneDurationMax")]
        internal static extern Int32 ITC_GetToneDurationMaxUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneVolumeMin")]
        internal static extern Int32 ITC_GetToneVolumeMinUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneVolumeMax")]
        internal static extern Int32 ITC_GetToneVolumeMaxUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneVolumeLow")]
        internal static extern Int32 ITC_GetToneVolumeLowUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneVolumeNormal")]
        internal static extern Int32 ITC_GetToneVolumeNormalUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneVolumeLoud")]
        internal static extern Int32 ITC_GetToneVolumeLoudUsingItc50();
        [DllImport("Itc50.dll", EntryPoint = "ITC_GetToneVolumeVeryLoud")]
        internal static extern Int32 ITC_GetToneVolumeVeryLoudUsingItc50();

        /*
         ================================================================
         Internal DEFINES and ENUMERATIONS and DELEGATES
         ================================================================
         */
        //
        // Used to index the delegates/function calls for HAL functions.
        //
        internal enum DLL_ID
        {
            LIB_NONE = 0,
            LIB_ITC50 = 1,
            LIB_ITCDEVICE = 2,
            LIB_MAX = 3
        }
        //
        // The following delegates are defined to minimize code redundancy and
        // to manage the structure of the audio tone application classes - 
        // i.e., the single tone subclass is similar to the other 2-tone 
        // subclasses - and to aid in the maintenance and/or modifications of
        // this interface.
        //

        //
        // This delegate is to support all the sub modules.
        //
        internal delegate int GenerateToneDelegate(int Pitch, int Duration, int nVolume);

        //
        // This delegate is to support the static methods in the Device class.
        //
        internal delegate bool PlatformSupportDelegate();

		//
		// Constructor to run the start-up sequence.
		//
		internal NativeAudio()
		{
			// Must be cleared before the scan, because ResolveLibrarySupport reads this flag to
			// decide whether the last mapping failed.
			_MapDelegatesException = false;

            ResolveLibrarySupport();			

            // Only Itc50 exposes the current tone volume; every other library, and a failed call,
            // leaves the default of 3.
            if (DLL_ID.LIB_ITC50 == NativeDllId) {
                try {
                    _DeviceConfigVolume = ITC_ToneVolumeCurrentUsingItc50();
                }
                catch (Exception) {
                    _DeviceConfigVolume = 3;
                }
            }
            else {
                _DeviceConfigVolume = 3;
            }
		}


		//
		// Property to return the volume configured on the device.
		//
		internal int DeviceConfigVolume
		{
			get
			{
				return _DeviceConfigVolume;
			}
		}


        private DLL_ID NativeDllId
        {
            get
            {
                return _NativeDllId;
            }
            set
            {
                // Mapping runs before the id is stored, so MapNativeDelegates still sees the
                // previous id in _NativeDllId and can unhook its delegates.
                MapNativeDelegates(value);
                _NativeDllId = value;
            }
        }


		//
		// Method to return the name of the native dll that is being used.
		//
		internal string NativeLibraryFilename
		{
			get
			{
				return (DllName);
			}
		}

		/// <summary>
		/// Fallback used when no native library resolves: it reports the platform as unsupported
		/// without calling native code.
		/// </summary>
		private bool DeviceIsNotSupported()
		{
			return (false);
		}

        private int DummyMethodGenerateTone(int Pitch, int Duration, int nVolume)
		{
			// Fallback tone call; returns the not-supported code so callers can test it with
			// NativeSdkError.IsNotSupported.
			return (NativeSdkError.ITC_ERROR_FUNCTION_NOT_SUPPORTED);
		}


		// The method attempts to use the ITC50 first. If that fails then the
		// ITCDEVICE library is used. If that fails the tones are not supported.
		//
		private void ResolveLibrarySupport()
		{			
			// The scan runs only once; after it the delegate is never null, because the default
			// branch always assigns a stub.
			if (null == IsSupportedByNativeCode)
			{
                _NativeDllId = DLL_ID.LIB_NONE;
				DllName = "Undetermined";
			
                DLL_ID NextDllToTry;

                NextDllToTry = DLL_ID.LIB_ITC50;

                // Setting the property, not the field, maps the delegates and probes the library
                // straight away.
                NativeDllId = NextDllToTry;

				bool bScanComplete = false;

				while (false == bScanComplete)
				{
                    try {
                        // A mapping failure is caught inside MapNativeDelegates, so it is turned
                        // back into MissingMethodException here to move the scan on to the next
                        // library.
                        if (_MapDelegatesException) {
                            _MapDelegatesException = false;
                            throw new MissingMethodException();
                        }
                        // Raises MissingMethodException when an entry point is missing, which also
                        // moves the scan on.
                        IsSupportedByNativeCode();
                        bScanComplete = true;
                    } catch (MissingMethodException) {
                        // Order is Itc50, then ItcDevice, then LIB_MAX, which wraps to LIB_NONE;
                        // LIB_NONE maps the stubs, so the loop always ends.
                        NextDllToTry++;
                        if (DLL_ID.LIB_MAX <= NextDllToTry) {
                            NextDllToTry = DLL_ID.LIB_NONE;
                            bScanComplete = true;
                        }
                        NativeDllId = NextDllToTry;
		    		}

                }
			}
		}


        private void MapNativeDelegates(DLL_ID NextDllToTry)
		{

			// Unhooks the delegates of the library that was mapped before, so a failed probe does
			// not leave an older binding combined with the new one.
			if (null != IsSupportedByNativeCode)
			{
                switch (_NativeDllId) {
                    case DLL_ID.LIB_ITC50:
                        IsSupportedByNativeCode -= new PlatformSupportDelegate(IsDeviceSupportedByItc50);
                        ItcGenerateTone -= new GenerateToneDelegate(ITCAudioPlayToneUsingItc50);
                        break;


                    case DLL_ID.LIB_ITCDEVICE:
                        IsSupportedByNativeCode -= new PlatformSupportDelegate(IsDeviceSupportedByItcDevice);
                        ItcGenerateTone -= new GenerateToneDelegate(GenerateToneUsingItcDevice);
                        break;
                }
			}


            switch (NextDllToTry) {

                case DLL_ID.LIB_ITC50:
                    try {
                        // Both entry points are called with zero arguments before anything is
                        // bound; a missing DLL or export throws here and sets the failure flag
                        // instead of binding.
                        IsDeviceSupportedByItc50();
                        ITCAudioPlayToneUsingItc50(0,0,0);
                        IsSupportedByNativeCode = new PlatformSupportDelegate(IsDeviceSupportedByItc50);
                        ItcGenerateTone = new GenerateToneDelegate(ITCAudioPlayToneUsingItc50);
                        DllName = "Itc50.dll";
                    } catch (Exception) {
                        _MapDelegatesException = true;
                    }
                    break;


                case DLL_ID.LIB_ITCDEVICE:
                    try {
                        IsDeviceSupportedByItcDevice();
                        GenerateToneUsingItcDevice(0, 0, 0);
                        IsSupportedByNativeCode = new PlatformSupportDelegate(IsDeviceSupportedByItcDevice);
                        ItcGenerateTone = new GenerateToneDelegate(GenerateToneUsingItcDevice);
                        DllName = "ItcDevice.dll";
                    } catch (Exception) {
                        _MapDelegatesException = true;
                    }
                    break;

                // LIB_NONE and LIB_MAX both come here, so the stubs are the final binding when
                // neither library loads.
                default:
                    IsSupportedByNativeCode = new PlatformSupportDelegate(DeviceIsNotSupported);
                    ItcGenerateTone = new GenerateToneDelegate(DummyMethodGenerateTone);
                    DllName = "Native DLL is missing";
                    break;
            } //end switch NextDllToTry

		} //end MapNativeDelegates


		private bool _MapDelegatesException;
		private int _DeviceConfigVolume;
        private string DllName;
        internal DLL_ID _NativeDllId;
		//
		//	Define delegates for platform support
		//
		internal PlatformSupportDelegate IsSupportedByNativeCode;
        internal GenerateToneDelegate ItcGenerateTone;
	} //end class

} //namespace Intermec.Device.Audio
