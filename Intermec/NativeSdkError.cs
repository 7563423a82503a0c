using System;

namespace Intermec {

    /// <summary>
    /// Constants and helpers for 32-bit result codes: severity in bits 31..30, facility in bits
    /// 27..16, code in bits 15..0.
    /// </summary>
    internal class NativeSdkError {
                    //
                // Possible DLL function results
                //
                // ITC_SUCCESS: The function succeeded
                // Else: The function failed and the cause of the error can be retrieved using ITCGetDllLastError().
                //
                public const Int32 ITC_ERROR_FUNCTION_NOT_SUPPORTED = -1047461852;
                /// <summary>
                /// Severity bits are 0 (success) and the facility is 0x191, the same facility as
                /// the negative error codes below.
                /// </summary>
                public const Int32 ITC_SUCCESS = 0X01910000;
                public const Int32 ITC_ERROR = -1047461888;
                public const Int32 ITC_FAIL = -1047461887;
                public const Int32 OPTO_DLL_NOT_LOADED = -1047461851;  // Opto Relay is not installed
                public const Int32 DEVICE_NOT_ATTACHED = -1047461841;  // Opto Relay is installed or Device Not Attached yet

                //
                // ITC Warning, Information and Success are mapped out
                // by the following fields 
                //
                // Severity   Reserved     Facility             Code
                // 31...30   29    28   27.......16  15...............0
                //
                // Severity 31:30
                //
                // Reserved 29..28
                //
                // Facility 27..16
                //
                // Code 15...0
                //
                private const int ITC_SEVERITY_BITPOS = 30;
                /// <summary>
                /// Example: for 0x01910000, (err &amp; mask) &gt;&gt; 16 gives facility 0x191,
                /// which is 401.
                /// </summary>
                private const Int32 ITC_FACILITIES_MASK = 0x0FFF0000;
                private const int ITC_FACILITY_BITPOS = 16;
                private const int ITC_MAXFACILITY_VALUE = 4095;

                //
                // Errors severity table
                //
                private const int ITC_SUCCESS_SEVERITY = 0;
                private const int ITC_INFORMATIONAL_SEVERITY = 1;
                private const int ITC_WARNING_SEVERITY = 2;
                private const int ITC_ERROR_SEVERITY = 3;

                //
                // To determine the severity, AND the returned Integer
                // with the mask below and use
                //
                // ITC_SEVERITY_MASK     0xC0000000
                //
                // The severity is encoded from the valie in the AND with mask.
                //
                private const int ITC_SEVERITY_MASK = 3;

                //
                // The following masks and constants can be used to 
                // determine the type of the COM Integer Severity 
                //
                // Examples:
                //
                // if (iResult & ITC_MASK_SEVERITY == ITC_SEVERITYVALUE_ERROR)
                // {
                //      ;// Signal that an error has occured
                // }
                // else
                // {
                //      ;// No errors have occurred; do something else
                // }
                //
                // if (iResult & ITC_MASK_SEVERITY == ITC_SEVERITYVALUE_WARN)
                // {
                //      ;// Signal that an warning has occured
                // }
                // else
                // {
                //      ;// No warning have occurred; do something else
                // }
                //
                // To retrieve the Facility:
                // ((Int32)err & ITC_FACILITIES_MASK) >> ITC_FACILITY_BITPOS;
                //

                private const int ITC_MASK_SEVERITY = unchecked((int)0xC0000000);

                /// <summary>
                /// 0xC0000000 is severity 3; any code with both top bits set counts as an error, so
                /// every negative code with bit 30 set is an error.
                /// </summary>
                private const int ITC_SEVERITYVALUE_ERROR = unchecked((int)0xC0000000);
                private const int ITC_SEVERITYVALUE_WARN = unchecked((int)0x80000000);
                private const int ITC_SEVERITYVALUE_INFO = unchecked((int)0x40000000);
                private const int ITC_SEVERITYVALUE_SUCCESS = unchecked((int)0x00000000);


                private NativeSdkError() {
                }

                //
                // Method for using the class as the return result of native sdk calls.
                //
                public static bool IsSuccess(Int32 Err) {
                    return (ITC_ISOK(Err));
                }

                //
                // Method for using the class as the return result of native sdk calls.
                //
                public static bool IsError(Int32 Err) {
                    return (ITC_ISERROR(Err));
                }

                //
                // Method for using the class as the return result of native sdk calls.
                //
                public static bool IsNotSupported(Int32 Err) {
                    // Exact match only; other codes that share the facility but differ in code
                    // bits are not reported as not supported.
                    if (ITC_ERROR_FUNCTION_NOT_SUPPORTED != Err)
                        return (false);
                    return (true);
                }

                //
                // Method to convert the native sdk result codes to human readable strings.
                //
                internal static string MapToMessage(Int32 Err) {
                    string sMessage;

                    switch (Err) {
                        case ITC_ERROR_FUNCTION_NOT_SUPPORTED:
                            sMessage = "The IDL function is not supported by the target platform.";
                            break;

                        case ITC_SUCCESS:
                            sMessage = "SDK function succeeded.";
                            break;

                        case ITC_ERROR:
                            sMessage = "SDK function failed!";
                            break;

                        case ITC_FAIL:
                            sMessage = "SDK function failed!";
                            break;

                        case OPTO_DLL_NOT_LOADED:
                            sMessage = "The OptoRelay.cab file has not been installed on this device";
                            break;

                        case DEVICE_NOT_ATTACHED:
                            sMessage = "Device Not Attached.  The Opto Relay device has not been plugged into the USB";
                            break;

                        default:
                            // Unknown codes are sorted only by their severity bits, so an unlisted
                            // warning gets a neutral message rather than an error message.
                            if (ITC_ISOK(Err))
                                sMessage = "Unknown SDK warning, information or success.";
                            else
                                sMessage = "Unknown SDK Error.";
                            break;

                    }

                    return (sMessage);
                }

                //
                // Determines if err is a success, warning or information
                //
                private static bool ITC_ISOK(Int32 err) {
                    // Success, information and warning all count as OK here; only severity 3 is
                    // not.
                    if ((err & ITC_MASK_SEVERITY) == ITC_SEVERITYVALUE_ERROR)
                        return (false);
                    else
                        return (true);
                }


                //
                // Determines if err is a success message
                //
                private static bool ITC_ISSUCCESS(Int32 err) {
                    // Arithmetic shift of a signed value: error codes shift to -1 and warnings to
                    // -2, never to 2 or 3, so these comparisons depend on the sign bit.
                    if (err >> ITC_SEVERITY_BITPOS != ITC_SUCCESS_SEVERITY)
                        return (false);
                    return (true);
                }


                //
                // Determines if an informational message was returned
                //
                private static bool ITC_ISINFO(Int32 err) {
                    if (err >> ITC_SEVERITY_BITPOS != ITC_INFORMATIONAL_SEVERITY)
                        return (false);
                    return (true);
                }


                //
                // Determines if a warning message
                //
                private static bool ITC_ISWARNING(Int32 err) {
                    if (err >> ITC_SEVERITY_BITPOS != ITC_WARNING_SEVERITY)
                        return (false);
                    return (true);
                }

                //
                // Determines if an error message was returned
                //
                private static bool ITC_ISERROR(Int32 err) {
                    // The same test as ITC_ISOK with the result inverted; the two must be kept in
                    // step.
                    if ((err & ITC_MASK_SEVERITY) != ITC_SEVERITYVALUE_ERROR)
                        return (false);
                    return (true);
                }

                //
                // Determines the facility from err
                //
                private static int ITC_FACILITY(Int32 err) {
                    return ((err & ITC_FACILITIES_MASK) >> ITC_FACILITY_BITPOS);
                }

                } //end class NativeSdkError
}
