namespace Honeywell.Mobility.DataCollection
{
    public partial class BarcodeReader
    {
        /// <summary> Structure for getting the individual  ports on the device</summary>
        public struct PortInfo
        {
            public int PortId;
            public string PortName;           
            public string PortDeviceType;
            public int PortStateId;
            public string PortStateName;
        }
    }
}
