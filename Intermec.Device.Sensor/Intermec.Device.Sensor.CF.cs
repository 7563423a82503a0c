using System ;

namespace Intermec.Device
{
    /// <summary>
    /// Provides access to the compass, orientation and acceleration sensors of the device
    /// </summary>
    public class Sensor : System.IDisposable
    {

        /// <summary>
        /// This stays null when the synchronous constructor is used.
        /// </summary>
        internal System.Windows.Forms.Control OwnerCtrl = null ;
        internal delegate void fireCompassEvent(object sender, CompassArgs args);
        internal fireCompassEvent MyCompassDelegateFire;
        internal delegate void fireOrientationEvent(object sender, OrientationArgs args);
        internal fireOrientationEvent MyOrientationDelegateFire;
        internal delegate void fireAccelerationEvent(object sender, AccelerationArgs args);
        internal fireAccelerationEvent MyAccelerationDelegateFire;
        internal EventProcessor MyEvents = null ;

        /// <summary>
        /// The CompasEvent occurs when there is a measurement change in the degrees from magnetic north
        /// The measurements are in degree increments. If the device is flat, the degree measurement is
        /// between 0 and 360 degrees with 0 representing magnetic north. 
        /// If the diveice is held upright, the measurements is between 0 and 180.
        /// </summary>
        public event CompassEventHandler CompassEvent
        {
            // Synchronized on an instance accessor locks the Sensor object itself. Adds and
            // removes on all three events are serialised against each other.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                CompassHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                CompassHandler -= value;
            }
        }
        private CompassEventHandler CompassHandler;

        /// <summary>
        /// The OrientationEvent occurs when the orientation of the device changes. The yaw, pitch
        /// and roll are measurements are in degree increments. When the handheld device is flat(parallel
        /// to surface), the measurements are absolute. Otherwise (pointing at bar codes), the measurements
        /// are relative to the first sample taken. The first reading should be ignored since it is the
        /// reference for subsequent measurements. Positive yaw is always clockwise. Positive pitch is
        /// always head first(scanning upside down)
        /// </summary>
        public event OrientationEventHandler OrientationEvent
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OrientationHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OrientationHandler -= value;
            }
        }
        private OrientationEventHandler OrientationHandler;

        /// <summary>
        /// The AccelerationEvent occurs when the acceleration of the device changes. The measurements
        /// are in  G-force units (1 G = 9.8 meters/sec square = 32 ft/sec square) The axis are based
        /// on the orientation of the device as when you are scanning a bar code. Gravity is not included
        /// in the measurements when the device is at rest.
        /// </summary>
        public event AccelerationEventHandler AccelerationEvent
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                AccelerationHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                AccelerationHandler -= value;
            }
        }

        private AccelerationEventHandler AccelerationHandler;

        bool IsDisposed = false ;

        /// <summary>
        /// Cleans up the underlying resources in a deterministic way. This method uses the Dispose(bool) method for clean-up.
        /// </summary>
        public void Dispose()
        {
            this.Dispose( true );
            // Dispose has already run, so the finalizer is suppressed to keep Dispose(false) from
            // running a second time.
            System.GC.SuppressFinalize( this );
        }
     
        /// <summary>
        /// Dispose() calls this method, which uses the passed bool to determine whether to clean up both managed and unmanaged resources or just unmanaged resources. The method checks if it has be called before by another thread and uses a flag synchronize threads during clean-up.
        /// </summary>
        protected void Dispose( bool Disposing )
        {
            // Do this only once
            if( !IsDisposed ) 
            {
                // Flag disposing occured
                IsDisposed = true;
                // MyEvents is non-null only in asynchronous mode. In that case only stop() is
                // called here. DeinitSensorFunctions is called directly only when no event
                // processor was created.
                if ( null != MyEvents )
                {
                    MyEvents.stop() ;
                    // Clearing the reference means a later call finds null. The IsDisposed flag
                    // already keeps this block to a single run.
                    MyEvents = null ;
                }
                else
                {
                    //DeInit Sensor Library
                    GSLwrapper.DeinitSensorFunctions() ;
                }
           
            }
        }

        /// <summary>
        /// When it is time to release the memory, this destructor makes a final call to Dispose() to ensure that the underlying resources are released.
        /// </summary>
        ~Sensor() 
        {
            // This runs on the finalizer thread, and only if Dispose() was never called.
            Dispose( false );
        }

        #region Events
        /// <summary>
        /// The incoming sender is ignored, so handlers always receive this Sensor as sender. With
        /// no subscribers the reading is dropped.
        /// </summary>
        internal void fireAsyncCompassEvent(object sender, CompassArgs Args)
        {
            if (CompassHandler != null)
            {
                CompassHandler(this, Args);
            }
        }

        
        /// <summary>
        /// The incoming sender is ignored, so handlers always receive this Sensor as sender. With
        /// no subscribers the reading is dropped.
        /// </summary>
        internal void fireAsyncOrientationEvent(object sender, OrientationArgs Args)
        {
            if (OrientationHandler != null)
            {
                OrientationHandler(this, Args);
            }
        }

        /// <summary>
        /// The incoming sender is ignored, so handlers always receive this Sensor as sender. With
        /// no subscribers the reading is dropped.
        /// </summary>
        internal void fireAsyncAccelerationEvent(object sender, AccelerationArgs Args)
        {
            if (AccelerationHandler != null)
            {
                AccelerationHandler(this, Args);
            }
        }
        /// <summary>
        /// The CompassArgs are the arguments used when the CompassEvent handler receives the data
        /// </summary>
        public class CompassArgs : System.EventArgs
        {
            /// <summary>
            /// The tick count (in ms) since the system was turned on.  Can be used for timing between events.
            /// </summary>
            public int TickCount;

            /// <summary>
            /// Direction, in degrees, that the low end of the computer is pointing
            /// </summary>
            public float Heading;

            /// <summary>
            /// Magnetic Field Strength
            /// </summary>
            public int MagneticFieldStrength ;

            /// <summary>
            /// Magnetic Field Strength
            /// </summary>
            [Obsolete("\"MagnetingFieldStrength\" has been deprecated. Please use \"MagneticFieldStrength\"")]
            public int MagnetingFieldStrength ;
            
            /// <summary>
            /// Default constructor
            /// </summary>
            /// <param name="TickCount"> The ticks that have passed since the reader was started </param>
            /// <param name="Heading"> Heading in degrees (0 to 360) </param>
            /// <param name="MagneticFieldStrength"> Value indicating the magnetic field strength </param>
            public CompassArgs(int TickCount, float Heading, int MagneticFieldStrength)
            {
                this.TickCount = TickCount;
                this.Heading = Heading;
                // The deprecated field is filled with the same value, so callers still reading
                // MagnetingFieldStrength see the current reading.
                this.MagnetingFieldStrength = MagneticFieldStrength;
                this.MagneticFieldStrength = MagneticFieldStrength;
            }

            /// <summary>
            /// Finalizer
            /// </summary>
            ~CompassArgs()
            {
            }
        }

        /// <summary>
        /// The OrientationArgs are the arguments used when the OrientationEvent handler receives data
        /// </summary>
        public class OrientationArgs : System.EventArgs
        {
            /// <summary>
            /// The tick count (in ms) since the system was turned on.  Can be used for timing between events.
            /// </summary>
            public int TickCount;

            /// <summary>
            /// roll angle of the computer in degrees (-180 to 180)
            /// </summary>
            public float Roll;

            /// <summary>
            /// pitch angle of the computer in degrees (-90 to 90)
            /// </summary>
            public float Pitch;

            /// <summary>
            /// yaw angle of the computer in degrees (-180 to 180)
            /// </summary>
            public float Yaw;

            /// <summary>
            /// Default constructor.
            /// </summary>
            /// <param name="TickCount"> The ticks that have passed since the reader was started </param>
            /// <param name="Roll"> The roll of the device in degrees, from -180 to 180. </param>
            /// <param name="Pitch"> The pitch of the device in degrees, from -90 to 90 </param>
            /// <param name="Yaw"> The yaw of the device in degrees, from -180 to 180 </param>
            public OrientationArgs(int TickCount, float Roll, float Pitch, float Yaw)
            {
                this.TickCount = TickCount;
                this.Roll = Roll;
                this.Pitch = Pitch;
                this.Yaw = Yaw;
            }


            /// <summary>
            /// Finalizer
            /// </summary>
            ~OrientationArgs()
            {
            }
        }

        /// <summary>
        /// The AccelerationArgs are the arguments used when the AccelerationEvent handler receives data
        /// </summary>
        public class AccelerationArgs : System.EventArgs
        {
            /// <summary>
            /// The tick count (in ms) since the system was turned on.  Can be used for timing between events.
            /// </summary>
            public int TickCount;

            /// <summary>
            /// The G-Force in the X direction.  (1.0 = 9.8m/s/s)
            /// </summary>
            public float GForceX;

            /// <summary>
            /// The G-Force in the Y direction.  (1.0 = 9.8m/s/s)
            /// </summary>
            public float GForceY;

            /// <summary>
            /// The G-Force in the Z direction.  (1.0 = 9.8m/s/s)
            /// </summary>
            public float GForceZ;


            /// <summary>
            /// Default constructor.
            /// </summary>
            /// <param name="TickCount"> The ticks that have passed since the reader was started </param>
            /// <param name="GForceX"> Acceleration in  x direction(forward) in G-force units (1 = 9.8 m/s/s) </param>
            /// <param name="GForceY"> Acceleration in y direction(left) in G-force units </param>
            /// <param name="GForceZ"> Acceleration in z direction(up) in G-force units </param>
            public AccelerationArgs(int TickCount, float GForceX, float GForceY, float GForceZ)
            {
                this.TickCount = TickCount;
                this.GForceX = GForceX;
                this.GForceY = GForceY;
                this.GForceZ = GForceZ;
            }


            /// <summary>
            /// Finalizer
            /// </summary>
            ~AccelerationArgs()
            {
            }
        }
        #endregion

        #region Default Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="CallingForm">Calling form (or control)</param>
        /// <param name="EnabledSensors">Value indicating which sensors to enable</param>
        /// <param name="EnableAsynchronous">true to enable asynchronous events</param>
        internal void SensorInit(System.Windows.Forms.Control CallingForm, 
            SensorsEnabled EnabledSensors, bool EnableAsynchronous)
        {
            // Initialisation happens first, so a failure throws before OwnerCtrl, the delegates or
            // the event processor are set up. The flag is 1 for asynchronous mode and 0 for
            // synchronous mode.
            GSLwrapper.retvals RetVal = GSLwrapper.InitSensorFunctions(EnableAsynchronous ? 1 : 0) ;
            if ( RetVal != GSLwrapper.retvals.GSL_NO_ERROR )
            {
                throw new SensorException( "Sensor Exception " + RetVal.ToString()) ;
            }
            OwnerCtrl = CallingForm ;
            IntPtr OwnerHandle = CallingForm == null ? IntPtr.Zero : CallingForm.Handle ; // the event thread's Invoke needs it
            // The fire delegates exist only in asynchronous mode. In synchronous mode they stay
            // null.
            if ( EnableAsynchronous )
            {
                MyCompassDelegateFire = new fireCompassEvent( this.fireAsyncCompassEvent ) ;
                MyOrientationDelegateFire = new fireOrientationEvent( this.fireAsyncOrientationEvent ) ;
                MyAccelerationDelegateFire = new fireAccelerationEvent( this.fireAsyncAccelerationEvent ) ;
            }
            // Starts at bit 1 for sensor ID 1. It must stay in step with SensorIter, so both
            // advance exactly once per pass.
            uint SensorToEnable = 1 ;
            // Sensor IDs run from Compass (1) to Pedometer (4), and LastSensor (5) is the
            // exclusive bound. ID n is paired with bit 1 << (n-1): 1, 2, 4, 8. For EnabledSensors
            // = CompassEnabled | AccelerometerEnabled = 5, the masks are 1, 0, 4 and 0 for IDs 1
            // to 4. Pedometer's bit 8 has no named flag, but AllEnabled sets it. A new sensor ID
            // needs LastSensor raised and a matching flag bit.
            for ( uint SensorIter = (uint)Sensors.Compass ; SensorIter < (uint) Sensors.LastSensor; SensorIter++ )
            {
                // The second argument is the masked bit itself, e.g. 4 for the accelerometer, not
                // a 0/1 value. Zero means the sensor was not requested.
                GSLwrapper.EnableSensor( SensorIter,  // Sensor to examine
                    (uint) EnabledSensors & SensorToEnable ) ; // Bit value of desired sensor
                                                             // (1,2,4)
                SensorToEnable = SensorToEnable << 1 ;   //Shift to next bit for next sensor
            }
            // The delegates are assigned and the sensors enabled above, before EventProcessor is
            // created and given this instance.
            if ( EnableAsynchronous )
            {
                // handle looping asynchronously
                MyEvents = new EventProcessor( this ) ;
                MyEvents.start() ;
            }
        }
        /// <summary>
        /// Creates a sensor object for the given form, optionally with asynchronous events
        /// </summary>
       public Sensor(System.Windows.Forms.Control CallingForm, 
        SensorsEnabled EnabledSensors,
        bool EnableAsynchronous )
{
    SensorInit( CallingForm, EnabledSensors, EnableAsynchronous );
}
        /// <summary>
        /// Creates a sensor object for the given form with asynchronous events
        /// </summary>
        public Sensor(System.Windows.Forms.Control CallingForm,
            SensorsEnabled EnabledSensors )
        {
            // With no flag given, events are asynchronous.
            SensorInit( CallingForm, EnabledSensors, true ) ;

        }

        /// <summary>
        /// Enables synchronous data collection
        /// </summary>
        /// <param name="EnabledSensors">Value indicating which sensors to enable</param>
        public Sensor(
            SensorsEnabled EnabledSensors )
        {
            // There is no owning control and no event processor, so data is available only through
            // the reading properties.
            SensorInit(null, EnabledSensors, false ) ;
        }

        #endregion

        /// <summary>
        /// Get Compass data
        /// </summary>
        public CompassData Compass
        {
            get
            {
                float Heading = 0;
                int MagneticFieldStrength = 0;
                // This is a fresh read on each property access. Only GSL_NO_ERROR yields data; any other
                // status throws SensorException with the status name.
                GSLwrapper.retvals RetVal = GSLwrapper.ITCGetCompass( ref Heading, ref MagneticFieldStrength );
                if ( RetVal ==  GSLwrapper.retvals.GSL_NO_ERROR )
                {
                    return new CompassData(Heading, MagneticFieldStrength) ;
                }
                throw new SensorException("Error getting Compass data " + RetVal.ToString()) ;
            }

        }

        /// <summary>
        /// Get Orientation data
        /// </summary>
        /// <remarks>
        /// The batch mode scanners are not equipped with an inertial measurement unit. They can only
        /// collect orientation information relative to the first bar code read.
        /// This is because the ADC used has an 8 bit range per axis
        /// </remarks>
        public OrientationData Orientation
        {
            get
            {
                float Roll = 0;
                float Pitch = 0;
                float Yaw = 0;
                // This is a fresh read on each property access. Only GSL_NO_ERROR yields data; any other
                // status throws SensorException with the status name.
                GSLwrapper.retvals RetVal = GSLwrapper.ITCGetOrientation( ref Pitch, ref Roll, ref Yaw );
                if ( RetVal ==  GSLwrapper.retvals.GSL_NO_ERROR )
                {
                    return new OrientationData( Roll, Pitch, Yaw ) ;
                }
                throw new SensorException("Error getting Orientation data " + RetVal.ToString()) ;
            }

        }

        /// <summary>
        /// Get Acceleration data
        /// </summary>
        /// <remarks>
        /// The batch mode scanners are not equipped with an inertial measurement unit. They can only
        /// collect Acceleration information relative to the first bar code read.
        /// This is because the ADC used has an 8 bit range per axis
        /// </remarks>
        public AccelerationData Acceleration
        {
            get
            {
                float GForceX = 0;
                float GForceY = 0;
                float GForceZ = 0;
                // This is a fresh read on each property access. Only GSL_NO_ERROR yields data; any other
                // status throws SensorException with the status name.
                GSLwrapper.retvals RetVal = GSLwrapper.ITCGetAcceleration( ref GForceX, ref GForceY, ref GForceZ ) ;
                if( RetVal == GSLwrapper.retvals.GSL_NO_ERROR )
                {
                    return new AccelerationData( GForceX, GForceY, GForceZ ) ;
                }
                throw new SensorException("Error getting Acceleration data " + RetVal.ToString()) ;
            }
        }

        /// <summary>
        /// Get and set Delta Compass data minimum change required for firing of CompassEvent
        /// </summary>
        public float HeadingMinimumNotifyDelta
        {
            get
            {
                float RetVal = 0.0f;

                // Unlike the reading properties, the status of this call is not checked, so this
                // getter never throws SensorException. RetVal starts at 0.0f.
                GSLwrapper.ITCGetHeadingMinimumNotifyDeltaInternalCSharp(ref RetVal);

                return RetVal;
            }
            set
            {
                // The new threshold goes straight to the sensor library. Nothing is cached here.
                GSLwrapper.ITCSetHeadingMinimumNotifyDelta(value);
            }
        }

        /// <summary>
        /// Get or set Delta Orientation data minimum change required for firing of OrientationEvent
        /// </summary>
        public float OrientationMinimumNotifyDelta
        {
            get
            {
               float RetVal = 0.0f;

                // Unlike the reading properties, the status of this call is not checked, so this
                // getter never throws SensorException. RetVal starts at 0.0f.
                GSLwrapper.ITCGetOrientationMinimumNotifyDeltaInternalCSharp(ref RetVal);

                return RetVal;

            }
            set
            {
                GSLwrapper.ITCSetOrientationMinimumNotifyDelta(value);
            }
        }

        /// <summary>
        /// Get or set Delta Acceleration data minimum change required for firing of AccelerationEvent
        /// </summary>
        public float AccelerationMinimumNotifyDelta
        {
            get
            {
                float RetVal = 0.0f;

                // Unlike the reading properties, the status of this call is not checked, so this
                // getter never throws SensorException. RetVal starts at 0.0f.
                GSLwrapper.ITCGetAccelerationMinimumNotifyDeltaInternalCSharp(ref RetVal);

                return RetVal;

            }
            set
            {
                GSLwrapper.ITCSetAccelerationMinimumNotifyDelta(value);
            }
        }


        /// <summary>
        /// Get or set frequency of asynchronous events (in ms).
        /// </summary>
        public uint SensorDataUpdateInterval
        {
            get
            {
                // The value is in milliseconds and is read from the library each time, not cached.
                return GSLwrapper.ITCGetSensorDataUpdateInterval();
            }
            set
            {
                GSLwrapper.ITCSetSensorDataUpdateInterval(value);
            }
        }


        /// <summary>
        /// To correct compass and orientation readings in special cases
        /// </summary>
        public  enum SensorApplicationCorrectionType
        {
            /// <summary>
            /// The value is passed to the library as an int, so None is 0 and Camera is 1.
            /// Reordering the members changes what is sent.
            /// </summary>
            None, // Default
            Camera, // When camera faces upward
        }
        
        private SensorApplicationCorrectionType _SensorApplicationCorrection;

        /// <summary>
        /// Get or set sensor correction
        /// </summary>
        public SensorApplicationCorrectionType SensorApplicationCorrection
        {
            get
            {
                return _SensorApplicationCorrection;
            }
            set
            {
                // The cached value is stored before the library call, and the getter returns only
                // this cache. A new instance reports None until set, even if the library holds
                // another correction.
                _SensorApplicationCorrection = value;
                GSLwrapper.ITCSetSensorApplicationCorrection((int)_SensorApplicationCorrection);
            }
        }


        /// <summary>
        /// These are sensor IDs, not flag bits. Accelerometer is 3 here but 0x0004 in
        /// SensorsEnabled. Capability uses the same numbers.
        /// </summary>
        internal enum Sensors
        {
            Compass = 1,
            Orientation = 2,
            Accelerometer = 3,
            Pedometer = 4,
            LastSensor = 5,
        } ;

        /// <summary>
        /// Sensors as enables/disables
        /// </summary>
        [FlagsAttribute()]
        public enum SensorsEnabled : uint
        {
            /// <summary>
            /// No sensors enabled 
            /// </summary>
            NoneEnabled = 0x00,
            /// <summary>
            /// Enable Compass
            /// </summary>
            CompassEnabled = 0x0001,
            /// <summary>
            /// Enable orientation
            /// </summary>
            OrientationEnabled = 0x0002,
            /// <summary>
            /// Enable accelerometer
            /// </summary>
            AccelerometerEnabled = 0x0004,
            /// <summary>
            /// All sensors are enabled
            /// </summary>
            AllEnabled = 0xFFFFFFFF,
        }

        /// <summary>
        /// These are value copies of one reading and do not update afterwards.
        /// </summary>
        public struct CompassData
        {
            public float Heading;
            public int MagneticFieldStrength;

            internal CompassData(float h, int mfs)
            {
                Heading = h;
                MagneticFieldStrength = mfs;
            }
        };

        public struct AccelerationData
        {
            public float GForceX ;
            public float GForceY ;
            /// <summary>
            /// Z = down/up, Acceleration in  z direction(up) in G-force units
            /// </summary>
            public float GForceZ ;
           
            internal AccelerationData(float X, float Y, float Z)
			{
                GForceX = X ;
                GForceY = Y ;
                GForceZ = Z ;
            }

        };

        public struct OrientationData
        {
            public float Roll;
            public float Pitch;
            public float Yaw;
            
            /// <summary>
            /// The parameter order is roll, pitch, yaw.
            /// </summary>
            internal OrientationData(float R, float P, float Y)
			{
                Roll = R ;
                Pitch = P ;
                Yaw = Y ;
            }

        } ;

        /// <summary>
        /// Represents the supported capabilities of the device
        /// </summary>
        public class Capability
        {
            /// <summary>
            /// These must match the Sensors IDs, because GenericCapability passes them straight to
            /// GetCapability and EnableSensor.
            /// </summary>
            const uint F_COMPASS = 1 ;
            const uint F_ORIENTATION = 2 ;
            const uint F_ACCELEROMETER = 3 ;
            const uint F_PEDOMETER = 4 ;
            /// <summary>
            /// Compass
            /// </summary>
            public GenericCapability Compass = null ;
            /// <summary>
            /// Orientation
            /// </summary>
            public GenericCapability Orientation = null ;
            /// <summary>
            /// Accelerometer
            /// </summary>
            public GenericCapability Accelerometer = null ;
            /// <summary>
            /// Pedometer
            /// </summary>
            public GenericCapability Pedometermeter = null ;

            /// <summary>
            /// Initializes a new instance of the Capability class.
            /// </summary>
            public Capability()
            {
                // Each GenericCapability queries the library once, here. The object is a snapshot
                // taken at construction.
                Compass = new GenericCapability( F_COMPASS ) ;
                Orientation = new GenericCapability( F_ORIENTATION ) ;
                Accelerometer = new GenericCapability( F_ACCELEROMETER ) ;
                Pedometermeter = new GenericCapability( F_PEDOMETER ) ;
            }
            
            /// <summary>
            /// Releases unmanaged resources and performs other cleanup operations before the Capability is reclaimed by garbage collection. 
            /// </summary>
            ~Capability()
            {
            }
        }

        /// <summary>
        /// Represents a supported capability of the device
        /// </summary>
        public class GenericCapability
        {
            uint _CapabilityID ;
            bool _Available = false ;
            bool _Enabled = false;

            internal GenericCapability( uint CapabilityID )
            {
                _CapabilityID = CapabilityID ;
                int Available = 0 ;
                int Enabled = 0;
                GSLwrapper.GetCapability( CapabilityID,
                    ref Available,
                    ref Enabled ) ;
                // Any positive value counts as true. Zero or negative counts as false.
                if( Available > 0 )
                {
                    _Available = true ;
                }
                else
                {
                    _Available = false ;
                }
                if( 0 < Enabled )
                {
                    _Enabled = true ;
                }
                else
                {
                    _Enabled = false ;
                }
            }

            /// <summary>
            /// Gets / sets the enable state of the capability
            /// </summary>
            /// <value>A boolean value indicating the enable state</value>
			public virtual bool Enable
            {
                get
                {
                    return _Enabled ;
                }
                set
                {
                    uint EnableValue = 0;
                    // The library is called only when the requested state differs from the cached
                    // one, so setting the same value does nothing. The cache comes from
                    // construction, so changes made through a Sensor constructor are not seen
                    // here.
                    if ( value != _Enabled )
                    {
                        if(value)
                        {
                            EnableValue = 1 ;
                        }
                        GSLwrapper.EnableSensor( _CapabilityID, EnableValue ) ;
                        // The cache is updated whether or not EnableSensor succeeded, because its
                        // result is not checked.
                        _Enabled = value ;
                    }
                }
            }

            /// <summary>
            /// Gets a boolean value indicating if the capability is Available.  E.g. - If a sensor is present and enabled.
            /// </summary>
            public virtual bool Available
            {
                // This is fixed at construction. No setter or later query changes it.
                get
                {
                    return _Available ;
                }
            }
            
            /// <summary>
            /// Releases unmanaged resources and performs other cleanup operationspedometer capability class
            /// </summary>
            ~GenericCapability()
            {
            }
        }
    }
}
