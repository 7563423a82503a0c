/*
 * Runs a background thread that blocks on the native sensor library for each reading, copies it
 * into a SensorData struct, acknowledges it, and raises a compass, orientation or acceleration
 * event on the owning Sensor. If the owner has a control in OwnerCtrl, the event is passed through
 * that control's Invoke so handlers run on its thread; otherwise the owner's fireAsync method is
 * called on the worker thread. start creates the thread once, and stop clears the loop flag, calls
 * DeinitSensorFunctions and then waits for the thread. A zero result from WaitForEventData or
 * NotifyDataReceived also ends the loop.
 */
using System.Threading;

namespace Intermec.Device
{
    class EventProcessor
    {
        private Sensor owner = null;
        /// <summary>
        /// Loop flag: Run sets it true on entry, and stop, handleError or a zero native result
        /// clear it, often from a different thread than the one reading it.
        /// </summary>
        private bool isRunning = true;
        /// <summary>
        /// Non-null only between start and stop; start checks it so that a second call does not
        /// create a second thread.
        /// </summary>
        public Thread myThread;

        public EventProcessor(Sensor owner)
        {
            this.owner = owner;
            this.isRunning = false;
        }

        public void start()
        {
            if (myThread == null)
            {
                // start a thread here
                myThread = new Thread(new ThreadStart(this.Run));
                myThread.Name = "EventProcessor";
                // A background thread does not keep the process alive if the loop is still blocked
                // in a native call.
                myThread.IsBackground = true;
                myThread.Start();
            }
        }

        public void stop()
        {
            this.isRunning = false;
            // This runs before the join, so the worker may still be inside a native call when the
            // library is deinitialized.
            GSLwrapper.DeinitSensorFunctions();
            
            if (myThread != null) 
            {
                // Waits at most 2000 ms, then aborts; clearing myThread afterwards lets a later
                // start create a fresh thread.
                if (!myThread.Join(2000)) 
                {
                    myThread.Abort();
                }
                myThread = null;
            }
        }

        void handleError()
        {
            isRunning = false;
        }

        public void Run()
        {
            this.isRunning = true;
            // One struct is reused for every reading; GetSensorData overwrites all of it by ref on
            // each pass.
            SensorData ItemData = new SensorData();

            while (this.isRunning)
            {
                // A zero result means no more events and ends the loop; any other value means a
                // reading is ready.
                if (GSLwrapper.WaitForEventData() == 0)
                {
                    this.isRunning = false;
                }
                else
                {
                    // collect the sensor data that have come in
                    if (this.isRunning)
                    {
                        // The flag is checked again here because stop may have cleared it while
                        // this thread was blocked in the wait.
                        GSLwrapper.GetSensorData(ref ItemData);

                        // notify the lib that all items have been collected
                        if( GSLwrapper.NotifyDataReceived() == 0)
                        {
                            // The reading is acknowledged before it is dispatched, so a zero
                            // result here drops the reading just copied without raising its event.
                            this.isRunning = false;
                        }
                        else
                        {
                            if (this.isRunning)
                            {
                                // NET_Type chooses the event; a value matching none of the three
                                // cases raises nothing, and the loop waits again.
                                switch (ItemData.NET_Type)
                                {
                                    case (int)SensorType.EMDK_SENSOR_TYPE_COMPASS:
                                        // Only the compass fields are used, e.g. a heading of 90.0
                                        // and a field strength of 40 become the CompassArgs
                                        // values.
                                        Sensor.CompassArgs ca = new Sensor.CompassArgs(ItemData.NET_TickCount, ItemData.NET_Heading, ItemData.NET_MagneticFieldStrength);
                                        if (this.owner.OwnerCtrl == null)
                                        {
                                            owner.fireAsyncCompassEvent(owner, ca);
                                        }
                                        else
                                        {
                                            // Control.Invoke is synchronous, so the worker does
                                            // not wait for the next reading until the handler has
                                            // finished on the control's thread.
                                            this.owner.OwnerCtrl.Invoke(this.owner.MyCompassDelegateFire, new object[] { owner, ca });
                                        }
                                        break;

                                    case (int)SensorType.EMDK_SENSOR_TYPE_ORIENTATION:
                                        Sensor.OrientationArgs oa = new Sensor.OrientationArgs(ItemData.NET_TickCount, ItemData.NET_Roll, ItemData.NET_Pitch, ItemData.NET_Yaw);
                                        if (this.owner.OwnerCtrl == null)
                                        {
                                            owner.fireAsyncOrientationEvent(owner, oa);
                                        }
                                        else
                                        {
                                            this.owner.OwnerCtrl.Invoke(this.owner.MyOrientationDelegateFire, new object[] { owner, oa });
                                        }
                                        break;

                                    case (int)SensorType.EMDK_SENSOR_TYPE_ACCELEROMETER:
                                        Sensor.AccelerationArgs aa = new Sensor.AccelerationArgs(ItemData.NET_TickCount, ItemData.NET_GForceX, ItemData.NET_GForceY, ItemData.NET_GForceZ);
                                        if (this.owner.OwnerCtrl == null)
                                        {
                                            owner.fireAsyncAccelerationEvent(owner, aa);
                                        }
                                        else
                                        {
                                            this.owner.OwnerCtrl.Invoke(this.owner.MyAccelerationDelegateFire, new object[] { owner, aa });
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
