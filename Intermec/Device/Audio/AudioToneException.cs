using System;

namespace Intermec.Device.Audio
{
	/// <summary>
    /// Exception class for handling tone application errors
	/// </summary>
    public class AudioToneException : Exception
    {
        /// <summary>
        /// Keeps the native result code that caused the failure; it is stored but no member of this
        /// class exposes it.
        /// </summary>
        private int _Result;

        /// <summary>Object Audio tone exception
        /// </summary>
        /// <param name="NativeResult">result from the native dll</param>
        /// <param name="Message">string that describes the exception</param>
        public AudioToneException(int NativeResult, string Message)
            : base(Message)
        {
            _Result = NativeResult;
        }
    
    }
    
}//end namespace
