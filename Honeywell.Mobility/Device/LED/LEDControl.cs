/*
 * Wraps two native LED calls from ITC50.DLL: GetLED reads an LED's active period and blink rate,
 * and SetLED writes them. Both turn any result other than ITC_SUCCESS into an LEDControlException
 * that carries the native code and its mapped message.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Honeywell.Mobility;


namespace Honeywell.Mobility.Device.LED
{
    /// <summary>
    /// Carries the native result code along with the message; the code is kept in a private field,
    /// so callers see only the message.
    /// </summary>
    public class LEDControlException : Exception
	{
        private int _Result;
        private string _message;

		/// <summary>
		/// Initializes a new instance of the exception class.
		/// </summary>
		/// <param name="NativeResult"></param>
		/// <param name="Message"></param>
		public LEDControlException(int NativeResult, string Message)
			: base(Message)
		{
            _Result = NativeResult;
            _message = Message;
		}
	}


	public class LEDControl : System.ComponentModel.Component
	{
		[System.Runtime.InteropServices.DllImport("ITC50.DLL", EntryPoint = "ITCLEDGetControl")]
		internal static extern int ITCLEDGetControl(int LedNo, byte[] ActivePeriod, byte[] BlinkRate);

		[System.Runtime.InteropServices.DllImport("ITC50.DLL", EntryPoint = "ITCLEDSetControl")]
		internal static extern int ITCLEDSetControl(int LedNo, byte ActivePeriod, byte BlinkRate);

		// Supported LEDs
		public enum LedType : int
		{
			LED_VM3_USER_GREEN		= 12,
			LED_VM3_USER_RED		= 13,
		}	


		static public bool GetLED(int LedNo, ref int ActivePeriod, ref int BlinkRate)
		{
			bool Result = true;
			byte[] AtvPeriod, Blink;
			int iRet;

            // One-byte buffers that the native call fills; only element 0 is copied back to the
            // ref parameters, widened from byte, so the values range from 0 to 255.
            AtvPeriod = new byte[1];
            Blink = new byte[1];


			//Get the LED Status
			iRet = Honeywell.Mobility.Device.LED.LEDControl.ITCLEDGetControl(LedNo, AtvPeriod, Blink);
            // Success means exactly ITC_SUCCESS, not any code NativeSdkError would class as OK, so
            // a warning code also throws and leaves the ref parameters unchanged.
            if (iRet != NativeSdkError.ITC_SUCCESS)
            {
                Result = false;
                
                throw new LEDControlException(iRet,
                    NativeSdkError.MapToMessage(iRet));
            }
            else
            {
                //Get the LED Status
                ActivePeriod = AtvPeriod[0];
                BlinkRate = Blink[0];
            }

			return Result;
		}

		/// <summary>
		/// Both values are cast to byte before the native call, so only the low eight bits survive:
		/// 300 becomes 44 and -1 becomes 255.
		/// </summary>
		static public bool SetLED(int LedNo, int ActivePeriod, int BlinkRate)
		{
			bool Result = true;
			int iRet;

			//Set the LED Status
            iRet = Honeywell.Mobility.Device.LED.LEDControl.ITCLEDSetControl(LedNo, (byte)ActivePeriod, (byte)BlinkRate);
            if (iRet != NativeSdkError.ITC_SUCCESS)
            {
                Result = false;

                throw new LEDControlException(iRet,
                    NativeSdkError.MapToMessage(iRet));
            }

			return Result;
		}
	}
}
