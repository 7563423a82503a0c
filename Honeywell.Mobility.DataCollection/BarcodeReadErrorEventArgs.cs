/*
 * Carries a numeric error code and a text message for a barcode read error, both set once by the
 * constructor.
 */
using System;

namespace Honeywell.Mobility.DataCollection
{
    public class BarcodeReadErrorEventArgs : EventArgs
    {
        public int ErrorValue;
        public string ErrorMessage;

        public BarcodeReadErrorEventArgs(int errValue, string errMessage)
        {
            ErrorValue = errValue;
            ErrorMessage = errMessage;
        }
    }
}
