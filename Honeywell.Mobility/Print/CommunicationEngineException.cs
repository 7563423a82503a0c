/*
 * Carries a failure out of the print communication engine together with four details: what kind of
 * failure it was, a numeric code, which engine method raised it and the printer port involved.
 * Both constructors store these values in private holder fields and pass the message to
 * System.Exception, with the second also passing the underlying exception. The read-only
 * properties hand the stored values back unchanged. The integer constants are candidate values for
 * the ErrorCode argument, written as unchecked casts of hex literals so they fit in a signed int.
 * MethodName turns the stored method identifier into display text, while Namespace and TypeName
 * report fixed strings.
 */
using System;

namespace Honeywell.Mobility.Print

{
    /// <summary>
    /// This exception is of the kind that is intended to be caught by an application.
    /// </summary>
    internal class CommunicationEngineException : Exception
    {
        #region Enumerators

        #region Error Types

        /// <summary>Error Types.</summary>
        internal enum ErrorTypes
        {
            /// <summary>Printer error.</summary>
            PRINTER_ERROR = 1,
            /// <summary>Configuration error.</summary>
            CONFIG_ERROR = 2,
            /// <summary>System error.</summary>
            SYSTEM_ERROR = 3,
            /// <summary>Response error.</summary>
            RESPONSE_ERROR = 4
        }

        #endregion

        #region Error Codes

        // General/System error codes
        internal const int E_UNEXPECTED = unchecked((int)0x8000FFFF);   // -2147418113

        /// <summary>
        /// The decimal in each trailing comment is the signed int that the unchecked cast of the
        /// hex literal produces; without unchecked the compiler rejects these constants because the
        /// literals exceed int.MaxValue.
        /// </summary>
        internal const int ERROR_NOIRDADEVICE = unchecked((int)0x80040501); // -2147220223
        internal const int ERROR_INVALIDXML = unchecked((int)0x80040502); // -2147220222
        internal const int ERROR_REGISTERDEVICE = unchecked((int)0x80040503); // -2147220221
        internal const int ERROR_NOT_SUPPORTED = unchecked((int)0x80040032); // -2147221454
        internal const int COR_E_IO = unchecked((int)0x80131620); // -2146232800
        internal const int ERROR_UNKNOWN_PORT = unchecked((int)0x80040704); // -2147219708
        internal const int ERROR_INVALID_PARAMETER = unchecked((int)0x80040057); // -2147221417
        #endregion

        #endregion

        #region Variables

        // Instance variables
        private String ClassNameHolder = "CommunicationEngine";
        private String NamespaceHolder = "Honeywell.Mobility.Print";
        /// <summary>
        /// Set only by the constructors; MethodName switches on it to produce a display name.
        /// </summary>
        private CommunicationEngine.MethodIdentification MethodIdentHolder;
        private CommunicationEngineException.ErrorTypes ErrorTypeHolder;
        private int ErrorCodeHolder;
        /// <summary>
        /// Declared without a modifier, so it is private like the other holders; it may be null,
        /// since the constructors store whatever port string they are given.
        /// </summary>
        String PrinterPortHolder;

        #endregion

        #region Constructors

        /// <summary>
        /// CommunicationEngineException -  Creates an exception from an error type, error code, method id, printer port and message.
        /// </summary>
        internal CommunicationEngineException(CommunicationEngineException.ErrorTypes ErrorType, int ErrorCode, CommunicationEngine.MethodIdentification MethodId, string PrinterPort, string Msg)
            : base(Msg)
        {
            this.MethodIdentHolder = MethodId;
            this.ErrorTypeHolder = ErrorType;
            this.ErrorCodeHolder = ErrorCode;
            this.PrinterPortHolder = PrinterPort;
        }

        /// <summary>
        /// Same as the other constructor but hands the caught exception to the base class, so it is
        /// exposed as InnerException; the order in which the holders are assigned has no effect.
        /// </summary>
        internal CommunicationEngineException(CommunicationEngineException.ErrorTypes ErrorType, int ErrorCode, CommunicationEngine.MethodIdentification MethodId, string PrinterPort, string Msg, Exception exception)
            : base(Msg, exception)
        {
            this.MethodIdentHolder = MethodId;
            this.ErrorCodeHolder = ErrorCode;
            this.ErrorTypeHolder = ErrorType;
            this.PrinterPortHolder = PrinterPort;
        }

        #endregion

        #region Properties

        internal ErrorTypes ErrorType
        {
            get { return this.ErrorTypeHolder; }
        }

        internal int ErrorCode
        {
            get { return this.ErrorCodeHolder; }
        }

        internal string PrinterPort
        {
            get { return this.PrinterPortHolder; }
        }

        internal CommunicationEngine.MethodIdentification MethodId
        {
            get { return this.MethodIdentHolder; }
        }

        // Read-only Properties.
        // These properties always returns a "new" copy of the string.
        // This protects your object from having it's string being changed externally.

        internal string Namespace
        {
            // Builds a fresh string from the holder's characters on each call, so callers never
            // receive the holder instance itself.
            get { return new string(this.NamespaceHolder.ToCharArray()); }
        }

        internal string TypeName
        {
            get { return new string(this.ClassNameHolder.ToCharArray()); }
        }

        internal string MethodName
        {
            get
            {
                // Only six identifiers have names here; any other MethodIdentification value falls
                // through to the default and yields an empty string.
                switch (this.MethodIdentHolder)
                {
                    case (CommunicationEngine.MethodIdentification.CommunicationEngine):
                        return "CommunicationEngine";
                    case (CommunicationEngine.MethodIdentification.ClosePort):
                        return "ClosePort";
                    case (CommunicationEngine.MethodIdentification.Flush):
                        return "Flush";
                    case (CommunicationEngine.MethodIdentification.EnumeratePrinters):
                        return "EnumeratePrinters";
                    case (CommunicationEngine.MethodIdentification.OpenPort):
                        return "OpenPort";
                    case (CommunicationEngine.MethodIdentification.WriteCharArray):
                        return "WritecharArray";
                    default:
                        return "";
                }
            }
        }

        #endregion
    }
}
