/*
 * Carries one scanned barcode to event handlers: the raw bytes with their count, the decoded text,
 * data type, symbology, and the port it came from.
 */
using System;

namespace Honeywell.Mobility.DataCollection
{
    public class BarcodeReadEventArgs : EventArgs
    {
        public byte[] DataBuffer;
        public int BytesInBuffer, SymbologyId, DataType;
        public string StrBarcodeData, SymbologyName;
        public int PortId;
        public string PortName;
        public string PortDeviceType;

        public BarcodeReadEventArgs(byte[] inpDataBuffer, int inpBytesInBuffer, 
            string inpStrBarcodeData, int inpDataType, int inpSymbologyId, 
            string strSymbologyName, int inpPortId, string strPortName,
            string strPortDeviceType)
        {
            StrBarcodeData = inpStrBarcodeData;
            BytesInBuffer = inpBytesInBuffer;
            SymbologyId = inpSymbologyId;
            SymbologyName = strSymbologyName;
            DataType = inpDataType;
            PortId = inpPortId;
            PortName = strPortName;
            PortDeviceType = strPortDeviceType;

            // DataBuffer stays null when no bytes are reported; otherwise it gets its own array
            // sized to exactly BytesInBuffer, so for example a 2048-byte reader buffer holding 12
            // bytes yields a 12-byte copy.
            if (inpBytesInBuffer > 0)
            {
                DataBuffer = new byte[inpBytesInBuffer];
                Array.Copy(inpDataBuffer, 0, DataBuffer, 0, BytesInBuffer);
            }            
        }      
    }
}
