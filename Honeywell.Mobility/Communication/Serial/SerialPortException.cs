using System;

namespace Honeywell.Mobility.Communication.Serial
{
    /// <summary>
    /// User exception class that contains propagated exceptions from the PInvoked
    /// API calls from the Serial Communication Service
    /// </summary>
    public class SerialPortException : Exception
    {
        /// <summary>
        /// Used when the failure is a managed exception, not a native error code.
        /// </summary>
        public const int E_UNEXPECTED = unchecked((int)0x8000ffff);  // -2147418113 as a signed value
        private string ClassNameHolder;
        private string NamespaceHolder;
        private SerialPort.MethodIdentification MethodIdentHolder;
        private int ErrorCodeHolder;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="ErrorCode">The HRESULT value of the error that occurred</param>
        /// <param name="MethodId">The id of the PInvoke method call</param>
        /// <param name="Msg">message string</param>
        public SerialPortException(int ErrorCode, SerialPort.MethodIdentification MethodId, string Msg)
            :
            base(Msg)
        {
            ClassNameHolder = "SerialPort";
            NamespaceHolder = "Honeywell.Mobility.Communication.Serial";
            MethodIdentHolder = MethodId;
            ErrorCodeHolder = ErrorCode;
        }


        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="ErrorCode">The HRESULT value of the error that occurred</param>
        /// <param name="MethodId">The id of the PInvoke method call</param>
        /// <param name="Msg">Message string</param>
        /// <param name="exception">The inner exception object</param>
        public SerialPortException(int ErrorCode, SerialPort.MethodIdentification MethodId, string Msg, Exception exception)
            :
            base(Msg, exception)
        {
            ClassNameHolder = "SerialPort";
            NamespaceHolder = "Honeywell.Mobility.Communication.Serial";
            MethodIdentHolder = MethodId;
            ErrorCodeHolder = ErrorCode;
        }

        /// <summary>
        /// Accessor for the error code
        /// </summary>
        public int ErrorCode
        {
            get { return ErrorCodeHolder; }
        }


        /// <summary>
        /// Accessor for the method id 
        /// </summary>
        public SerialPort.MethodIdentification MethodId
        {
            get { return MethodIdentHolder; }
        }

        /// <summary>
        /// Accessor for the private name string "Honeywell.Mobility.Communication.Serial"
        /// </summary>
        public string Namespace
        {
            // Returns a new string copy of the stored value.
            get { return new string(NamespaceHolder.ToCharArray()); }
        }

        /// <summary>
        /// Returns the class name string "SerialPort"
        /// </summary>
        public string TypeName
        {
            get { return new string(ClassNameHolder.ToCharArray()); }
        }


        /// <summary>
        /// Returns the name of the method which caused the exception
        /// </summary>
        public string MethodName
        {
            get
            {
                switch (MethodIdentHolder)
                {
                    case SerialPort.MethodIdentification.SetCommTimeouts: return "SetCommTimeouts";
                    case SerialPort.MethodIdentification.GetCommTimeouts: return "GetCommTimeouts";
                    case SerialPort.MethodIdentification.SetCommState: return "SetCommState";
                    case SerialPort.MethodIdentification.GetCommState: return "GetCommState";
                    case SerialPort.MethodIdentification.EscapeCommFunction: return "EscapeCommFunction";
                    case SerialPort.MethodIdentification.WriteFile: return "WriteFile";
                    case SerialPort.MethodIdentification.ReadFile: return "ReadFile";
                    case SerialPort.MethodIdentification.CreateFile: return "CreateFile";
                    case SerialPort.MethodIdentification.CloseHandle: return "CloseHandle";
                    case SerialPort.MethodIdentification.RegisterDevice: return "RegisterDevice";
                    case SerialPort.MethodIdentification.DeviceIoControl: return "DeviceIoControl";
                    case SerialPort.MethodIdentification.DeregisterDevice: return "DeregisterDevice";
                    // Returned for MethodId values that have no case above.
                    default: return "";
                }

            }
        }
    }


}
