using System;

namespace Intermec.Device.IO
{
    /// <summary>
    /// Exception class for ITCGetDllLastError()
    /// </summary>
    public class RelayOpticalException : Exception
    {
        /// <summary>
        /// Keeps the native result code; it is stored but no member of this class exposes it.
        /// </summary>
        private int _Result;

        /// <summary>Object Relay optical exception
        /// </summary>
        /// <param name="NativeResult">result from the native dll</param>
        /// <param name="Message">string that describes the exception</param>
        public RelayOpticalException(Int32 NativeResult, string Message)
            : base(Message)
        {
            _Result = NativeResult;
        }
    }
}
