/*
 * Describes a scanner port notification for event handlers: the port's id, name and device type,
 * together with its state as both a number and a name. BarcodeReader creates one only when the
 * reported port id is above zero.
 */
using System;

namespace Honeywell.Mobility.DataCollection
{
    public class ScannerNotifyEventArgs : EventArgs
    {    
        public int PortId;
        public string PortName;        
        public string PortDeviceType;

        public int PortStateId;
        public string PortStateName;

        public ScannerNotifyEventArgs(int inpPortId, string inpPortName, string inpDeviceType, 
            int inpPortStateId, string inpPortStateName)
        {
            PortId = inpPortId;
            PortName = inpPortName;
            PortDeviceType = inpDeviceType;     
            PortStateId = inpPortStateId;
            PortStateName = inpPortStateName;
        }
    }
}
