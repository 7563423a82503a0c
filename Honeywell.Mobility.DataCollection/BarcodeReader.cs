using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

namespace Honeywell.Mobility.DataCollection
{
	/// <summary>
	/// Managed barcode reader wrapper.
	/// </summary>                                                    

    public partial class BarcodeReader : Component, IDisposable
    {
        #region Variables
        #region Constants
        /// <summary>This constant represents Internal Port type </summary>
        internal const String  INTERNAL = "Internal";
        /// <summary>This constant represents External Port type</summary>
        internal const String EXTERNAL = "External";
        /// <summary>This constant represents All Port type </summary> 
        internal const String ALL = "All";        

        private const int SUCCESS = 0;
        internal const UInt32 MSG_BARCODEDATA_READ = 1;
        internal const UInt32 MSG_BARCODEDATA_ERROR = 2;
        internal const UInt32 MSG_SCANNER_NOTIFY = 3;
        #endregion
        #region Events
        /// <summary>This event is raised when a barcode occurs </summary>
        public event BarcodeReadEventHandler  BarcodeRead ;
        /// <summary>This event is raised when a scanner notification occurs </summary>
        public event ScannerNotifyEventHandler  ScannerNotify ;
        /// <summary>This event is raised when a barcode error occurs </summary>
        public event BarcodeReadErrorEventHandler BarcodeReadError;
        #endregion
         
        public CSymbology Symbology;
        public CSymbologyOptions SymbologyOptions;
        public PortInfo[] PortInfoArray;
            
        private bool barCalledDispose = false;
        private string CurrentScanName = null;
        private int bcrInstanceHandle = 0;
        private System.Threading.Thread BarcodeWorkerThread = null;
        private Control bcrFormsCtrl;
        private bool SuccessOpen = false;
        private static int numberOfBarcodeInstance = 0;

        private uint BCDataBufferSize = 2048;
        internal static bool NETFF_DESIGNTIME = false;

        private BarcodeReadEventArgs bcArgs = null;
        private ScannerNotifyEventArgs notifyArgs = null;
        private BarcodeReadErrorEventArgs bcErrArgs = null;
        
        private bool postReadStatus;
        private bool scannerEnableStatus;
        
        /// <summary> States a port can be set to</summary>
        public enum PortState
        {
            Disabled = 1,
            Enabled = 2,
            Inoperative = 3,
        }
        #endregion

        /// <summary>
        /// Each constructor without a control makes a hidden Control whose Invoke marshals events
        /// to the thread that built the reader.
        /// </summary>
        public BarcodeReader()
        {
            bcrFormsCtrl = new System.Windows.Forms.Control();
            bcrFormsCtrl.Enabled = true;
            bcrFormsCtrl.Visible = true;
            BarcodeInit(BarcodeReader.ALL, BCDataBufferSize);
        }

        public BarcodeReader(string deviceName)
        {
            bcrFormsCtrl = new System.Windows.Forms.Control();
            bcrFormsCtrl.Enabled = true;
            bcrFormsCtrl.Visible = true;
            BarcodeInit(deviceName, BCDataBufferSize);
        }

        public BarcodeReader(string deviceName, UInt32 buffSize)
        {
            bcrFormsCtrl = new System.Windows.Forms.Control();
            bcrFormsCtrl.Enabled = true;
            bcrFormsCtrl.Visible = true;
            BarcodeInit(deviceName, buffSize);
        }

		/// <summary>
		/// A null control falls back to a private Control. A caller-supplied control makes events
		/// run on that control's thread.
		/// </summary>
		public BarcodeReader(Control thisCtrl, string deviceName, UInt32 buffSize)
        { 
            
            if (thisCtrl == null)
            {
                bcrFormsCtrl = new System.Windows.Forms.Control();
                bcrFormsCtrl.Enabled = true;
                bcrFormsCtrl.Visible = true;
            }
            else
            {
                bcrFormsCtrl = thisCtrl;
            }
            if (deviceName == null)
                MyHelper.BCResult = (int)CustomDllErrorValues.OPEN_DLL_ERROR;
            
	        BarcodeInit(deviceName, buffSize);

        }

        /// <summary>
        /// Helper routine for constructor.
        /// </summary>
        /// <param name="inputDeviceName">Name of the name of the device</param>
        /// <param name="inputbufferSize">The buffer size to be allocated. The minimum size is maximum barcode size</param>
        private void BarcodeInit(string inputDeviceName, UInt32 inputbufferSize)
        {
            IntPtr ctrlHandle = bcrFormsCtrl.Handle; // the worker thread's Invoke needs the handle now
            // The checks below only record a code in MyHelper.BCResult; they never stop the open
            // from being attempted.
            int retBCResult = -1;
            if (numberOfBarcodeInstance > 0)
                MyHelper.BCResult = -100;
               // Requests under 130 bytes are flagged, since the buffer must hold the largest
               // barcode.
               if (inputbufferSize < 130)
                MyHelper.BCResult = -20;

            barCalledDispose = false;
                        
            CurrentScanName = inputDeviceName;
            System.Text.StringBuilder InBcDeviceName = new System.Text.StringBuilder(CurrentScanName);
            BCDataBufferSize = inputbufferSize;
            // The native open fills bcrInstanceHandle; every later native call and the worker loop
            // depend on it being nonzero.
            retBCResult = DllImportWrapper.ITCSCAN_Open(ref bcrInstanceHandle, InBcDeviceName, BCDataBufferSize);

            if (retBCResult == SUCCESS)
            {
                numberOfBarcodeInstance++;
                SuccessOpen = true;

                // The port array is sized once here; GetPortInfo later compares the live port
                // count against this length.
                int numPort = NumgerOfPort;
                if ( numPort > 0 )
                    PortInfoArray = new PortInfo[numPort];

                Symbology = new CSymbology(bcrInstanceHandle);
                SymbologyOptions = new CSymbologyOptions(bcrInstanceHandle);
                // A background thread lets a still-blocked message wait not keep the process alive
                // on exit.
                BarcodeWorkerThread = new System.Threading.Thread(new System.Threading.ThreadStart(GetBarcodeData));
                BarcodeWorkerThread.IsBackground = true;
                BarcodeWorkerThread.Start();

            }
            else
                MyHelper.BCResult = retBCResult;
            
        }

        /// <summary>
        /// Closes the reader and releases its resources.
        /// </summary>
        public new void Dispose()
        {

            // The finalizer checks this instance's flag to avoid disposing twice. IDisposable is
            // implemented again on this class, so a using block or a container also lands here.
            barCalledDispose = true;
            // Closing the native handle first lets the blocked GetBarcodeMessage call return
            // nonzero and end the worker loop before the join below.
            Dispose(true);

            try
            {
                // The join waits at most one second, so Dispose can return while the worker is
                // still finishing.
                if (SuccessOpen) BarcodeWorkerThread.Join(1000);            
            }
            catch (Exception)
            {
            }

            Symbology = null;
            SymbologyOptions = null;
            CurrentScanName = null;
            bcrInstanceHandle = 0;
            // The count is decremented even when the open failed and never incremented.
            numberOfBarcodeInstance--;

            if (bcrFormsCtrl != null)
                bcrFormsCtrl = null;

            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// Helper routine for destructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && (bcrInstanceHandle != 0))
                DllImportWrapper.ITCSCAN_Close(bcrInstanceHandle);
            try
            {

                base.Dispose(disposing);
            }
            catch (Exception)
            {
            }

        }

        /// <summary> Finalizer for the class</summary>
        ~BarcodeReader()
        {
            if (!barCalledDispose)
                this.Dispose();
        }

        /// <summary>
        /// Loops until the native wait returns nonzero or the handle is cleared.
        /// CurrentBarcodeDataSize carries a pointer for read and notify messages, but for error
        /// messages it carries the error value.
        /// </summary>
        private void GetBarcodeData()
        {
            int CurrentBarcodeData = 0;
            int CurrentBarcodeDataSize = 0;
            int RetOfBarcodeMessage = 0;

            while ((RetOfBarcodeMessage == 0 ) && bcrInstanceHandle != 0)                 
            {
                RetOfBarcodeMessage = DllImportWrapper.ITCSCAN_GetBarcodeMessage(bcrInstanceHandle, ref CurrentBarcodeData, ref CurrentBarcodeDataSize);
                if (RetOfBarcodeMessage != 0) return;

                switch ( CurrentBarcodeData )
                {
                    case (int)MSG_BARCODEDATA_READ:
                        SendScanGetData((IntPtr) CurrentBarcodeDataSize );
                        break;
                            
                    case (int)MSG_SCANNER_NOTIFY:
                        SendScanNotificationData((IntPtr)CurrentBarcodeDataSize);
                        break;

                    case (int)MSG_BARCODEDATA_ERROR:
                        SendScanError((IntPtr)CurrentBarcodeDataSize);
                        break;

                }
            }
        }
       
        private void SendScanGetData(IntPtr objBarcode)
        {            
            // A new buffer per read, sized from the constructor, since the event args copy only
            // the used bytes.
            byte[] BCDataBuffer = new byte[BCDataBufferSize];
            int BytesInBuffer = 0;
            int SymbologyId = 0, PortId = 0;
            int DataType = 0;

            // With no BarcodeRead subscriber, the message is consumed and its data is never
            // fetched or raised.
            if (BarcodeRead != null)
            {
                try
                {
                    System.Text.StringBuilder SymbologyName;
                    int SymbologyNameMaxLength = 300;
                    SymbologyName = new System.Text.StringBuilder(SymbologyNameMaxLength);

                    System.Text.StringBuilder PortName;
                    int PortNameMaxLength = 200;
                    PortName = new System.Text.StringBuilder(PortNameMaxLength);

                    System.Text.StringBuilder DeviceTyp;
                    int DeviceTypMaxLength = 200;
                    DeviceTyp = new System.Text.StringBuilder(DeviceTypMaxLength);

                    DllImportWrapper.ITCSCAN_GetScannedDataValues(objBarcode, BCDataBuffer,
                       ref BytesInBuffer, ref DataType, ref SymbologyId, SymbologyName, ref PortId, PortName, DeviceTyp);
                
                    if (BytesInBuffer > 0)
                    {
                        System.Text.Encoding enc = System.Text.Encoding.ASCII;
                        //We are just assuming that the data is printable ASCII for now
                        //If this is not true this conversion would fail
                        String bcStr = enc.GetString(BCDataBuffer, 0, BytesInBuffer);

                        // Handed over through a field because Invoke here takes an EventHandler
                        // with no payload; BarcodeReadEvent reads bcArgs and clears it.
                        bcArgs = new BarcodeReadEventArgs(BCDataBuffer, BytesInBuffer, bcStr, DataType, SymbologyId, SymbologyName.ToString(), PortId, PortName.ToString(), DeviceTyp.ToString());

                        if (bcrFormsCtrl == null)
                        {
                            BarcodeReadEvent(this, bcArgs);
                        }
                        else
                        {
                            try
                            {
                                // Invoke blocks this worker until the UI thread has run the
                                // handler, so bcArgs cannot be overwritten by the next read
                                // meanwhile.
                                bcrFormsCtrl.Invoke(new EventHandler(this.BarcodeReadEvent));
                            }

                            catch (Exception)
                            {
                            }
                        }
                    }                    
                }
                catch (Exception)
                {
                }
            }
        }

        private void BarcodeReadEvent(object mySender, EventArgs myArgs)
        {
            if (BarcodeRead != null)
                BarcodeRead(this, bcArgs);
            bcArgs = null;
        }
                
        /// <summary>
        /// Values are fetched even with no subscriber; only port ids above zero are raised.
        /// </summary>
        private void SendScanNotificationData(IntPtr ptrNotify)
        {            
            int PortId = 0;
            int PortStateId = 0;

            unsafe
            {
                System.Text.StringBuilder PortName;
                int PortNameMaxLength = 100;
                PortName = new System.Text.StringBuilder(PortNameMaxLength);

                System.Text.StringBuilder PortDeviceTyp;
                int PortDeviceTypMaxLength = 100;
                PortDeviceTyp = new System.Text.StringBuilder(PortDeviceTypMaxLength);

                System.Text.StringBuilder PortStateName;
                int PortStateNameMaxLength = 100;
                PortStateName = new System.Text.StringBuilder(PortStateNameMaxLength);

                // The fixed locals can be passed by address because they live on this thread's
                // stack.
                DllImportWrapper.ITCSCAN_GetNotificationValues(ptrNotify, &PortId, PortName, PortDeviceTyp, &PortStateId, PortStateName);

                if (ScannerNotify != null)
                {
                    try
                    {
                        if (PortId > 0)
                        {
                            notifyArgs = new ScannerNotifyEventArgs(PortId, PortName.ToString(), PortDeviceTyp.ToString(), PortStateId, PortStateName.ToString());

                            if (bcrFormsCtrl == null)
                            {
                                ScannerNotifyEvent(this, notifyArgs);
                            }
                            else
                            {
                                try
                                {
                                    // As with reads, the args go through notifyArgs and Invoke
                                    // waits for the UI thread to finish.
                                    bcrFormsCtrl.Invoke(new EventHandler(this.ScannerNotifyEvent));
                                }

                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    
        private void ScannerNotifyEvent(object mySender, EventArgs myArgs)
        {
            if (ScannerNotify != null)
                ScannerNotify(this, notifyArgs);
            notifyArgs = null;
        }
        
        /// <summary>
        /// The error value arrives in the pointer-sized message field, not as a pointer to data.
        /// </summary>
        private void SendScanError(IntPtr ReadDataPtr)
        {
            if (BarcodeReadError != null)
            {
                // Arguments are built only when none are pending; BarcodeReadErrorEventInfo clears
                // them after raising.
                if (bcErrArgs == null)
                {
                    string tempString;
                   
                    int lpcomErr = 0;
                    lpcomErr = (int)ReadDataPtr;

                    if (lpcomErr == (int)CustomDllErrorValues.COM_INSUF_BUFSIZE)
                    {
                        // Example: an error value of 255 is shown as "FF" by the "X" format.
                        tempString = "Can't process request, insufficient response buffer size. COM Error = " + lpcomErr.ToString("X");
                    }
                    else
                    {
                        tempString = "Barcode read error. COM Error = " + lpcomErr.ToString("X");
                    }
                    bcErrArgs = new BarcodeReadErrorEventArgs(lpcomErr, tempString);
                }

                try
                {
                    // Unlike the read and notify paths, there is no null check on the control
                    // here; after Dispose nulls it, the exception is caught and the error is
                    // dropped.
                    bcrFormsCtrl.Invoke(new EventHandler(this.BarcodeReadErrorEventInfo));
                }
                catch (ArgumentException)
                {
                }
                catch (Exception)
                {
                }
            }
        }

        private void BarcodeReadErrorEventInfo(object mySender, EventArgs myArgs)
        {
            if (BarcodeReadError != null)
                BarcodeReadError(this, bcErrArgs);
            bcErrArgs = null;
        }
        /// <summary>
        /// Enables or Disables PostRead.
        /// </summary>
        public bool PostRead
        {
            set
            {
                // Only a failure code is recorded; the native call still goes ahead with the
                // current handle.
                if ((!SuccessOpen) || barCalledDispose)
                    MyHelper.BCResult = (int)CustomDllErrorValues.NO_INIT_OR_DISPOSING;

                // The cached value is updated whatever the native call returns, so the getter
                // reports the last value asked for.
                DllImportWrapper.ITCSCAN_SetPostRead(bcrInstanceHandle, value);
                postReadStatus = value;
            }

            get
            {
                return postReadStatus;
            }
        }

        /// <summary>
        /// Set or Gets the status of the ScannerEnable field where true  specifies that the port is enabled.
        /// </summary>
        public bool ScannerEnable
        {
            // Read from the device each time through config group 0x70, field 0x41, where a value
            // of 1 means enabled.
            get
            {
                if ((!SuccessOpen) || barCalledDispose)
                    MyHelper.BCResult = (int)CustomDllErrorValues.NO_INIT_OR_DISPOSING;

                scannerEnableStatus = false;
                int retValue = 0;
                ReadConfigInfo(bcrInstanceHandle, 0x70, 0x41, ref retValue);
                if (retValue == 1)
                    scannerEnableStatus = true;


                return scannerEnableStatus;
            }
            set
            {
                if ((!SuccessOpen) || barCalledDispose)
                    MyHelper.BCResult = (int)CustomDllErrorValues.NO_INIT_OR_DISPOSING;

                byte myValue;

                if (value == true)
                    myValue = 0x01;
                else
                    myValue = 0x00;

                // Writes 1 or 0 to the same config field that the getter reads.
                WriteConfigInfo(bcrInstanceHandle, 0x70, 0x41, myValue);
            }
        }



        /// <summary>
        /// This method gets the attributes of the port(s) on the device.
        /// An initialized array should be passed with size of atleast the number of ports on the device
        /// </summary>
        /// <param name="myPortInfo"> Input </param>
        /// <returns> Nothing </returns>
        public void GetPortInfo(PortInfo[] myPortInfo )
        {
            // Fills the caller's array in the order the driver enumerates ports; the caller's
            // array must have at least the current number of ports.
            int retGetNextId;
            int portId = -1;
            int myPort = -1;
            int myPortState = -1;
            System.Text.StringBuilder PortDeviceType = new StringBuilder(250);
            System.Text.StringBuilder PortName = new StringBuilder(250);
            System.Text.StringBuilder PortStateName = new StringBuilder(250);

            // Retrieve the number of ports.
            MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetNumPorts(bcrInstanceHandle, ref myPort);

            // A caller's array shorter than the port count is recorded as a mismatch, and only the
            // ports it has room for are filled.
            if ( myPort > myPortInfo.Length )
            {
                MyHelper.BCResult = (int)CustomDllErrorValues.MISMATCH_PORTS;
                myPort = myPortInfo.Length;
            }
        
            // Get all of the port ids.
            for (int i=0; i < myPort; i++)
            {
                // The first id comes from GetFirstPortID; each later id comes from the
                // GetNextPortID call at the end of the previous pass.
                if (i==0)
                    MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetFirstPortID(bcrInstanceHandle, ref portId);
                
                MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetPortDetail(bcrInstanceHandle, portId, PortDeviceType, PortName, ref myPortState, PortStateName);
                myPortInfo[i].PortId = portId;

                //Add the port name and attribute to the list.
                myPortInfo[i].PortName = PortName.ToString();
                myPortInfo[i].PortDeviceType = PortDeviceType.ToString();
                myPortInfo[i].PortStateId= myPortState;
                myPortInfo[i].PortStateName = PortStateName.ToString();

                // Get next port ID.
                retGetNextId = DllImportWrapper.ITCSCAN_GetNextPortID(bcrInstanceHandle, ref portId);
                // 1 means a next port was found; anything else before the last expected port is
                // recorded as an enumeration error.
                if (((retGetNextId!=1) & (i < (myPort - 1))))
                    MyHelper.BCResult = (int)CustomDllErrorValues.GET_NEXT_PORT_ERROR;
            }
        }


        /// <summary>
        /// Set the state of the port to Disable, Enable, Inoperative.
        /// </summary>
        /// <param name="portID">Filled by user, Port id must be one of the port in attached device's pGetPortIDs.</param>
        /// <param name="portState">Filled by user, Port state to be set.</param>
        /// <returns>The return value is zero if the Port state is set and failure for otherwise condition.</returns>
        public int SetPortState(int portID, int portState)
        {
            // States must be 1 to 3, matching PortState. Out-of-range values only trigger a check
            // here; the native call still runs.
            if (portState > (int)PortState.Inoperative || portState < (int)PortState.Disabled)
            {
                MyHelper.TestValues(portState, (int)PortState.Disabled, (int)PortState.Inoperative, "SetPortState");
            }

            int retBCResult = -1;
            retBCResult = DllImportWrapper.ITCSCAN_SetPortState(bcrInstanceHandle, portID, portState);
            MyHelper.BCResult = retBCResult;
            return retBCResult;
            
        }

        /// <summary>
        /// To get the Port's State
        /// </summary>
        /// <param name="portID">Input Port ID </param>
        /// <param name="stateID">Output State ID </param>
        /// <param name="portState">Output Port Statename </param>
        /// <returns> Zero if it returns the Port Statewithout error
        /// a custom Error code for otherwise condition </returns>
        public int GetPortState(int portID, ref int stateID, ref string portState)
        {
            int retBCResult = -1;
            System.Text.StringBuilder PortStateBuffer = new StringBuilder(255);

            // portState is left unchanged on failure, so callers should check the return value.
            retBCResult = DllImportWrapper.ITCSCAN_GetPortStateString(bcrInstanceHandle, portID, ref stateID, PortStateBuffer);
            if (retBCResult == SUCCESS)
                portState = PortStateBuffer.ToString();
            else
                MyHelper.BCResult = retBCResult;

            return retBCResult;
        }
                        
        /// <summary>
        /// Gets the current Barcode Handle
        /// </summary>
        public int CurrentBCHandle { get { return bcrInstanceHandle; } }

        /// <summary>
        /// Gets the number of port on the device
        /// </summary>
        public int NumgerOfPort
        {
            get
            {
                int numOfPorts = 0;

                // Every read makes a native call and overwrites MyHelper.BCResult.
                MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetNumPorts(bcrInstanceHandle, ref numOfPorts);

                return numOfPorts;
            }
        }          
                
        /// <summary>
        /// to get first port id among ports
        /// </summary>
        /// <param name="portID">Port id will be given by Hardware, portID must be pointer to ULONG. </param>
        /// <returns>The return value is zero if the port id is valid and failure for otherwise condition.</returns>
        public int  GetFirstPortID( ref int portID)
        {
            return  DllImportWrapper.ITCSCAN_GetFirstPortID(bcrInstanceHandle, ref portID);
        }

        /// <summary>
        /// To get Next Port Id
        /// </summary>
        /// <param name="portID">In/Out Current Port ID</param>
        /// <returns> 1 if there is more ports 0 if the port is the last one  -1 if an error has occurred
        /// </returns>
        public int GetNextPortID(ref int portID)
        {
            return DllImportWrapper.ITCSCAN_GetNextPortID(bcrInstanceHandle, ref portID);
        }

        /// <summary>
        /// Get the Port Device type.
        /// </summary>
        /// <param name="PortID">Input port ID</param>
        /// <param name="DeviceType"> Output Device Type </param>
        /// <returns> 0 if there is no error
        /// -1 if there is an error </returns>
        public int GetPortDeviceType(int PortID, ref string DeviceType)
        {
            int retBCResult = -1;
            System.Text.StringBuilder DeviceTypeBuffer = new StringBuilder(255);

            retBCResult = DllImportWrapper.ITCSCAN_GetPortDeviceType(bcrInstanceHandle, PortID, DeviceTypeBuffer);
            if (retBCResult == SUCCESS)
                DeviceType = DeviceTypeBuffer.ToString();

            return retBCResult;
        }

        /// <summary>
        /// Get the port name
        /// </summary>
        /// <param name="PortID"> Input port Id</param>
        /// <param name="PortName">Output Port Name </param>
        /// <returns> 0 if Successful
        /// -1 failure</returns>
        public int GetPortName(int PortID, ref string PortName)
        {
            int retBCResult = -1;
            System.Text.StringBuilder PortNameBuffer = new StringBuilder(255);

            retBCResult = DllImportWrapper.ITCSCAN_GetPortName(bcrInstanceHandle, PortID, PortNameBuffer);
            if (retBCResult == SUCCESS)
                PortName = PortNameBuffer.ToString();

            return retBCResult;
        }

        /// <summary>
        /// Set the port Device type
        /// </summary>
        /// <param name="PortID"> Input Port ID </param>
        /// <param name="DeviceType"> Input Device type </param>
        /// <returns> 0 if there is no error
        /// -1 if there is an error </returns>
        public int SetPortDeviceType(int PortID, string DeviceType)
        {
            int retBCResult = -1;
            System.Text.StringBuilder DeviceTypeBuffer = new StringBuilder(DeviceType);

            retBCResult = DllImportWrapper.ITCSCAN_SetPortDeviceType(bcrInstanceHandle, PortID, DeviceTypeBuffer);
            MyHelper.BCResult = retBCResult;

            return retBCResult;
        }

        #region SetConfigRetrivals
        /// <summary>
        /// Write a configuration attribute with a byte value to the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the configuration attribute.</param>
        /// <param name="FID">FID of the configuration attribute.</param>
        /// <param name="InValue">Configuration attribute value.</param>
        public static void WriteConfigInfo(int pHandle, byte GID, byte FID, byte InValue)
        {
            // Command layout is GID, FID, then a one-byte value.
            int CommandSize = 3;
            byte[] SetCommand = new byte[CommandSize];

            SetCommand[0] = GID;
            SetCommand[1] = FID;
            SetCommand[2] = InValue;

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_SetConfigInfo(pHandle, SetCommand, CommandSize);
        }

        /// <summary>
        /// Read a configuration attribute with a byte value from the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the configuration attribute.</param>
        /// <param name="FID">FID of the configuration attribute.</param>
        /// <param name="retValue">Configuration attribute value returned.</param>
        public static void ReadConfigInfo(int pHandle, byte GID, byte FID, ref int retValue)
        {
            int CommandSize = 2;
            byte[] GetCommand = new byte[CommandSize];

            int retBufferSize = 10;
            byte[] retBuffer = new byte[retBufferSize];

            GetCommand[0] = GID;
            GetCommand[1] = FID;

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetConfigInfo(pHandle, GetCommand, CommandSize, retBuffer, ref retBufferSize);
            // The reply echoes GID and FID, and the value is read from byte 2; the other bytes of
            // the 10-byte reply are ignored.
            retValue = retBuffer[2];
        }

        /// <summary>
        /// Write a configuration attribute with two byte values to the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the configuration attribute.</param>
        /// <param name="FID">FID of the configuration attribute.</param>
        /// <param name="InValue1">Configuration attribute first byte value.</param>
        /// <param name="InValue2">Configuration attribute second byte value.</param>
        public static void WriteConfigInfoTwoBytes(int pHandle, byte GID, byte FID, byte InValue1, byte InValue2)
        {
            // Same layout as the one-byte write, with two value bytes.
            int CommandSize = 4;
            byte[] SetCommand = new byte[CommandSize];

            SetCommand[0] = GID;
            SetCommand[1] = FID;
            SetCommand[2] = InValue1;
            SetCommand[3] = InValue2;

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_SetConfigInfo(pHandle, SetCommand, CommandSize);
        }

        /// <summary>
        /// Read a configuration attribute from the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the configuration attribute.</param>
        /// <param name="FID">FID of the configuration attribute.</param>
        /// <param name="retBuffer">Buffer for configuration attribute value returned.</param>
        /// <param name="retBufferSize">Size of the configuration attribute buffer.</param>
        public static void ReadConfigInfo(int pHandle, byte GID, byte FID, byte[] retBuffer, ref int retBufferSize)
        {
            int CommandSize = 2;
            byte[] GetCommand = new byte[CommandSize];

            GetCommand[0] = GID;
            GetCommand[1] = FID;

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetConfigInfo(pHandle, GetCommand, CommandSize, retBuffer, ref retBufferSize);
        }

        /// <summary>
        /// Write a configuration attribute with a string value to the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the configuration attribute.</param>
        /// <param name="FID">FID of the configuration attribute.</param>
        /// <param name="InStrValue">String to be written as a configuration attribute value.</param>
        public static void WriteConfigInfoString(int pHandle, byte GID, byte FID, string InStrValue)
        {
            // Layout is GID, FID, 0, length, then ASCII text. Example: "AB" gives 0x?? 0x?? 00 02
            // 41 42, a 6-byte command. The length byte wraps for strings over 255 characters.
            int strValueLen = InStrValue.Length;
            int CommandSize = 4 + strValueLen;
            byte[] SetCommand = new byte[CommandSize];

            SetCommand[0] = GID;
            SetCommand[1] = FID;
            SetCommand[2] = 0;
            SetCommand[3] = (byte)strValueLen;

            // ASCII gives one byte per character, so the length matches strValueLen.
            byte[] strValue = Encoding.ASCII.GetBytes(InStrValue);
            strValue.CopyTo(SetCommand, 4);

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_SetConfigInfo(pHandle, SetCommand, CommandSize);
        }

        /// <summary>
        /// Read a configuration attribute with a string value from the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the configuration attribute.</param>
        /// <param name="FID">FID of the configuration attribute.</param>
        /// <param name="retString">String containing the configuration attribute string value.</param>
        public static void ReadConfigInfoString(int pHandle, byte GID, byte FID, ref string retString)
        {
            int strValueLen = -1;
            int CommandSize = 2;
            byte[] GetCommand = new byte[CommandSize];

            int retBufferSize = 200;
            byte[] retBuffer = new byte[retBufferSize];

            int retSize = retBufferSize;

            GetCommand[0] = GID;
            GetCommand[1] = FID;

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_GetConfigInfo(pHandle, GetCommand, CommandSize, retBuffer, ref retSize);
            // The reply mirrors the write layout: the length is at byte 3 and the text starts at
            // byte 4, read from a 200-byte buffer.
            strValueLen = retBuffer[3];
            retString = Encoding.ASCII.GetString(retBuffer, 4, strValueLen);
        }
        #endregion

        #region SetConfigRetrivalsWithoutMsgBox
        /// <summary>
        /// Write a configuration attribute to the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="InputCommand">Buffer containing the configuration attribute command.</param>
        /// <param name="InputCommandSize">Length of the configuration attribute command.</param>
        /// <returns>If successful, ITCSCAN_Success (0) else failure (less than 0).</returns>
        public static int WriteConfigInfo(int pHandle, byte[] InputCommand, int InputCommandSize)
        {
            // Passes the command and returns the native result without setting MyHelper.BCResult.
            return DllImportWrapper.ITCSCAN_SetConfigInfo(pHandle, InputCommand, InputCommandSize);
        }


        /// <summary>
        /// Write a configuration attribute to the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="InputCommand">Buffer containing the configuration attribute command.</param>
        /// <param name="InputCommandSize">Length of the configuration attribute command.</param>
        /// <param name="retBuffer">Buffer for configuration attribute value returned.</param>
        /// <param name="retBufferSize">Size of the configuration attribute buffer.</param>
        /// <returns>If successful, ITCSCAN_Success (0) else failure (less than 0).</returns>
        public static int ReadConfigInfo(int pHandle, byte[] InputCommand, int InputCommandSize, byte[] retBuffer, ref int retBufferSize)
        {
            return DllImportWrapper.ITCSCAN_GetConfigInfo(pHandle, InputCommand, InputCommandSize, retBuffer, ref retBufferSize);
        }
        #endregion

        #region SetStatusCommands
        /// <summary>
        /// Perform a status command with a value on the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="GID">GID of the status command.</param>
        /// <param name="FID">FID of the status command.</param>
        /// <param name="InValue">Value for the status command.</param>
        public static void WriteStatusCommand(int pHandle, byte GID, byte FID, byte InValue)
        {
            // Status commands use the same GID, FID, value layout as config writes but go through
            // the control-command entry point.
            int CommandSize = 3;
            byte[] SetCommand = new byte[CommandSize];

            SetCommand[0] = GID;
            SetCommand[1] = FID;
            SetCommand[2] = InValue;

            MyHelper.BCResult = DllImportWrapper.ITCSCAN_ControlCommandSettings(pHandle, SetCommand, CommandSize);
        }

        #endregion

        #region SetStatusByInputBYTEArraySize

        /// <summary>
        /// Perform a status command on the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="InputCommand">Bufer containing the status command.</param>
        /// <param name="InputCommandSize">Length of the status command.</param>
        /// <returns>If successful, ITCSCAN_Success (0) else failure (less than 0).</returns>
        public static int WriteStatusCommand(int pHandle, byte[] InputCommand, int InputCommandSize)
        {
            // Returns the native result directly and leaves MyHelper.BCResult alone.
            return DllImportWrapper.ITCSCAN_ControlCommandSettings(pHandle, InputCommand, InputCommandSize);
        }


        /// <summary>
        /// Perform a status command on the barcode device.
        /// </summary>
        /// <param name="pHandle">Barcode Device Handle.</param>
        /// <param name="InputCommand">Bufer containing the status command.</param>
        /// <param name="InputCommandSize">Length of the status command.</param>
        /// <param name="retBuffer">Buffer for status return value.</param>
        /// <param name="retBufferSize">Size of the return value buffer.</param>
        /// <returns>If successful, ITCSCAN_Success (0) else failure (less than 0).</returns>
        public static int ReadStatus(int pHandle, byte[] InputCommand, int InputCommandSize, byte[] retBuffer, ref int retBufferSize)
        {
            return DllImportWrapper.ITCSCAN_StatusReadCommand(pHandle, InputCommand, InputCommandSize, retBuffer, ref retBufferSize);
        }
        #endregion
    }
}
