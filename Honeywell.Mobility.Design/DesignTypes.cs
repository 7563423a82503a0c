// The types that the design-time twin of 010 names; its members never use their values.
namespace Honeywell.Mobility.Communication.Serial
{
	public partial class SerialPort
	{
		public struct COMMTIMEOUTS { }

		public struct DCB { }

		public enum ESCAPECOMMFUNCTIONS { }
	}

	public enum MethodId { }
}

namespace Honeywell.Mobility.Print
{
	public enum LinePrinterExceptionType { }

	public enum LinePrinterThrowMethodIdentification { }

	public enum LinePrinterThrowMethodCategory { }
}
