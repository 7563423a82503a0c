/*
 * Classifies native SDK result codes by the severity field that sits above bit 30 and turns them
 * into messages for users. The LED and audio classes call IsError, IsSuccess and MapToMessage to
 * decide whether to throw and what text to report.
 */
namespace Honeywell.Mobility
{
	/// <summary>
	/// Native SDK result codes and helpers to classify and describe them.
	/// </summary>
	internal class NativeSdkError
	{
		public const int ITC_ERROR_FUNCTION_NOT_SUPPORTED = -1047461852;
		public const int ITC_SUCCESS = 26279936;
		public const int ITC_ERROR = -1047461888;
		public const int ITC_FAIL = -1047461887;
		public const int OPTO_DLL_NOT_LOADED = -1047461851;
		public const int DEVICE_NOT_ATTACHED = -1047461841;

		private const int ITC_SEVERITY_BITPOS = 30;
		private const int ITC_FACILITIES_MASK = 268369920;
		private const int ITC_FACILITY_BITPOS = 16;
		private const int ITC_MAXFACILITY_VALUE = 4095;
		private const int ITC_SUCCESS_SEVERITY = 0;
		private const int ITC_INFORMATIONAL_SEVERITY = 1;
		private const int ITC_WARNING_SEVERITY = 2;
		private const int ITC_ERROR_SEVERITY = 3;
		private const int ITC_SEVERITY_MASK = 3;
		/// <summary>
		/// Same value as ITC_SEVERITYVALUE_ERROR, so masking a code and then comparing it with that
		/// value tests whether the whole severity field holds the error value.
		/// </summary>
		private const int ITC_MASK_SEVERITY = -1073741824;
		private const int ITC_SEVERITYVALUE_ERROR = -1073741824;
		private const int ITC_SEVERITYVALUE_WARN = -2147483648;
		private const int ITC_SEVERITYVALUE_INFO = 1073741824;
		private const int ITC_SEVERITYVALUE_SUCCESS = 0;

		/// <summary>
		/// The class is used only through its constants and static methods.
		/// </summary>
		private NativeSdkError()
		{
		}

		public static bool IsSuccess(int Err)
		{
			return ITC_ISOK(Err);
		}

		public static bool IsError(int Err)
		{
			return ITC_ISERROR(Err);
		}

		/// <summary>
		/// An exact match against one code, not a severity test, so every other error code returns
		/// false.
		/// </summary>
		public static bool IsNotSupported(int Err)
		{
			return ITC_ERROR_FUNCTION_NOT_SUPPORTED == Err;
		}

		internal static string MapToMessage(int Err)
		{
			string Message;

			switch (Err)
			{
				case ITC_ERROR_FUNCTION_NOT_SUPPORTED:
					Message = "The IDL function is not supported by the target platform.";
					break;
				case ITC_SUCCESS:
					Message = "SDK function succeeded.";
					break;
				case ITC_ERROR:
				case ITC_FAIL:
					Message = "SDK function failed!";
					break;
				case OPTO_DLL_NOT_LOADED:
					Message = "The OptoRelay.cab file has not been installed on this device";
					break;
				case DEVICE_NOT_ATTACHED:
					Message = "Device Not Attached.  The Opto Relay device has not been plugged into the USB";
					break;
				default:
					// Codes without a listed message are split by severity: anything not of error
					// severity, including warnings and information, counts as OK here.
					if (ITC_ISOK(Err))
					{
						Message = "Unknown SDK warning, information or success.";
					}
					else
					{
						Message = "Unknown SDK Error.";
					}
					break;
			}

			return Message;
		}

		private static bool ITC_ISOK(int err)
		{
			// The exact complement of ITC_ISERROR, so warning and informational codes also pass as
			// OK.
			return (err & ITC_MASK_SEVERITY) != ITC_SEVERITYVALUE_ERROR;
		}

		private static bool ITC_ISSUCCESS(int err)
		{
			return (err >> ITC_SEVERITY_BITPOS) == ITC_SUCCESS_SEVERITY;
		}

		private static bool ITC_ISINFO(int err)
		{
			return (err >> ITC_SEVERITY_BITPOS) == ITC_INFORMATIONAL_SEVERITY;
		}

		private static bool ITC_ISWARNING(int err)
		{
			return (err >> ITC_SEVERITY_BITPOS) == ITC_WARNING_SEVERITY;
		}

		private static bool ITC_ISERROR(int err)
		{
			return (err & ITC_MASK_SEVERITY) == ITC_SEVERITYVALUE_ERROR;
		}

		private static int ITC_FACILITY(int err)
		{
			return (err & ITC_FACILITIES_MASK) >> ITC_FACILITY_BITPOS;
		}
	}
}
