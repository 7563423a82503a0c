/*
 * Exposes static serial-port calls that take an int handle, but every method body is empty, so no
 * call touches a device, returns data or throws. Ref arguments such as the DCB, the timeouts and
 * the byte counts come back exactly as the caller passed them.
 */
namespace Honeywell.Mobility.Communication.Serial
{
	public partial class SerialPort
	{
		public static void SetCommTimeouts(int handle, ref SerialPort.COMMTIMEOUTS pCOMMTIMEOUTS)
		{
		}
		public static void GetCommTimeouts(int handle, ref SerialPort.COMMTIMEOUTS pCOMMTIMEOUTS)
		{
		}

		public static void SetCommState(int handle, ref SerialPort.DCB pDcb)
		{
		}

		public static void GetCommState(int handle, ref SerialPort.DCB pDcb)
		{
		}

		public static void EscapeCommFunction(int handle, SerialPort.ESCAPECOMMFUNCTIONS flags)
		{
		}

		/// <summary>
		/// pNumberOfBytesWritten is not updated, so a caller that checks it sees only its own
		/// starting value.
		/// </summary>
		public static void WriteFile(int handle, byte[] pData, int numberOfBytesToWrite, ref int pNumberOfBytesWritten, int overlapped)
		{
		}

		public static void ReadFile(int handle, byte[] pDataRead, int bytesToRead, ref int pBytesRead, int overlapped)
		{
		}

		public static void GetRawCommResponse(int handle, byte[] pResponse, ref int pResponseSize)
		{
		}

		public static void CloseHandle(int handle)
		{
		}

		public static void DeviceIoControl(int handle, int controlCode, string inBuffer, int inBufferSize, ref int pOutBuffer, int outBufferSize, ref int pBytesReturned, byte[] overlapped)
		{
		}

		public static void DeregisterDevice(int handle)
		{
		}
	}
}
