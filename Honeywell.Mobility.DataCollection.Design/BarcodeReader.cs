/*
 * Presents a barcode reader to the Compact Framework designer through attributes on its members,
 * while the member bodies do no work: both getters return 0, and every setter, event accessor and
 * method is empty. Nothing is stored, so there is no shared state and no required call order.
 */
using Microsoft.CompactFramework.Design;
using System.ComponentModel;
namespace Honeywell.Mobility.DataCollection
{
    [DefaultEvent ("Click"), ToolboxBitmap ("BarcodeReader")]
    public partial class BarcodeReader : Component
    {
        /// <summary>
        /// Hidden from the property grid by Browsable(false); reading it always gives 0.
        /// </summary>
        [Browsable (false)]
        public int CurrentBCHandle
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Also hidden from the property grid; callers must use the NumgerOfPort spelling exactly
        /// as declared.
        /// </summary>
        [Browsable (false)]
        public int NumgerOfPort
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// DefaultValue converts the string "false" through bool's type converter, so the designer
        /// treats false as the default. The property is set-only, so its value cannot be read back.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue (typeof(bool), "false")]
        [Description ("Set true for sends the BarcodeRead event after each successful read.")]
        public bool PostRead
        {
            set
            {
            }
        }
        [Category("Behavior")]
        [Description ("Enables or disables scanners")]
        [Browsable (true)]
        [DefaultValue (typeof(bool), "false")]
        public bool ScannerEnable
        {
            set
            {
            }
        }
        /// <summary>
        /// The empty add and remove accessors mean += stores no handler and -= removes none, so
        /// nothing subscribed to this event or the two events below is ever invoked by this class.
        /// </summary>
        [Category("Behavior")]
        [Description ("\r\n        An event for notifying applications that a bar code has been read. Set the PostRead property to true when use this event.\r\n      ")]
        public event BarcodeReadEventHandler BarcodeRead
        {
            [Category("Behavior")]
            [Description ("\r\n        An event for notifying applications that a bar code has been read. Set the PostRead property to true when use this event.\r\n      ")]
            add
            {
            }
            [Category("Behavior")]
            [Description ("\r\n        An event for notifying applications that a bar code has been read. Set the PostRead property to true when use this event.\r\n      ")]
            remove
            {
            }
        }
        [Category("Behavior")]
        [Description ("\r\n        An event that passes information about scanner events to the application as device state changed.\r\n      ")]
        public event ScannerNotifyEventHandler ScannerNotify
        {
            [Category("Behavior")]
            [Description ("\r\n        An event that passes information about scanner events to the application as device state changed.\r\n      ")]
            add
            {
            }
            [Category("Behavior")]
            [Description ("\r\n        An event that passes information about scanner events to the application as device state changed.\r\n      ")]
            remove
            {
            }
        }
        [Category("Behavior")]
        [Description ("\r\n        An event for notifying applications that an error has occurred.\r\n      ")]
        public event BarcodeReadErrorEventHandler BarcodeReadError
        {
            [Category("Behavior")]
            [Description ("\r\n        An event for notifying applications that an error has occurred.\r\n      ")]
            add
            {
            }
            [Category("Behavior")]
            [Description ("\r\n        An event for notifying applications that an error has occurred.\r\n      ")]
            remove
            {
            }
        }
        /// <summary>
        /// Hides Component.Dispose instead of overriding it. A call on a BarcodeReader reference
        /// runs this empty body, while a call through IDisposable or Component runs
        /// Component.Dispose, which calls the override below.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Empty and does not call base.Dispose(disposing), so Component's own disposal steps, such
        /// as raising Disposed, are not reached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }
        /// <summary>
        /// The array is left exactly as the caller filled it, and a null array raises nothing here.
        /// </summary>
        public void GetPortInfo(global::Honeywell.Mobility.DataCollection.BarcodeReader.PortInfo[] portInfo)
        {
        }
        public static void WriteConfigInfo(int pHandle, byte GID, byte FID, byte InValue)
        {
        }
        /// <summary>
        /// retValue is passed by ref but never assigned, so it comes back unchanged; a caller that
        /// passes 0 reads 0 back.
        /// </summary>
        public static void ReadConfigInfo(int pHandle, byte GID, byte FID, ref int retValue)
        {
        }
        public static void WriteConfigInfoTwoBytes(int pHandle, byte GID, byte FID, byte InValue1, byte InValue2)
        {
        }
        /// <summary>
        /// This overload is chosen when a byte[] and a ref int are passed; both come back
        /// unchanged.
        /// </summary>
        public static void ReadConfigInfo(int pHandle, byte GID, byte FID, byte[] retBuffer, ref int retBufferSize)
        {
        }
        public static void WriteConfigInfoString(int pHandle, byte GID, byte FID, string InStrValue)
        {
        }
        /// <summary>
        /// retString is not assigned, so a null passed in is still null after the call.
        /// </summary>
        public static void ReadConfigInfoString(int pHandle, byte GID, byte FID, ref string retString)
        {
        }
        public static void WriteStatusCommand(int pHandle, byte GID, byte FID, byte InValue)
        {
        }
    }
}
