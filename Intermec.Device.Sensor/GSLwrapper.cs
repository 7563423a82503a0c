/*
 * Declares the platform-invoke entry points into ITCSensor.dll that the sensor classes call.
 * InitSensorFunctions starts the library, and an event loop then calls WaitForEventData,
 * GetSensorData and NotifyDataReceived in that order for each reading until DeinitSensorFunctions
 * shuts it down. The remaining functions poll current values directly, read and set the minimum
 * change needed before a notification and the update interval, and query or enable sensor
 * capabilities.
 */
using System;
using System.Runtime.InteropServices;

/**
* GSL class
* 					is the wrapper for the dll. 
*/

namespace Intermec.Device
{
    class GSLwrapper
        {
            /// <summary>
            /// The DLL is loaded on the first call to any extern below, and that call throws
            /// DllNotFoundException if the file cannot be found.
            /// </summary>
            internal const string GSL_DLL		= @"ITCSensor.dll";

            //-----------------------------------------------------------------------------
            // NAME: retvals
            //-----------------------------------------------------------------------------
            public enum retvals
            {
                GSL_NO_ERROR                    = 0,        // NO ERROR... GOOD JOB.
                GSL_COULD_NOT_START_SENSOR_THREAD= -1,      // UNABLE TO START THE SENSOR SHELL THREAD.
                GSL_COULD_NOT_RESUME_THREAD     = -2,       // UNABLE TO RESUME THE SENSOR SHELL THREAD.
                GSL_COULD_NOT_CREATE_EVENT      = -3,       // UNABLE TO CREATE APP USE EVENT.
                GSL_OUT_OF_MEMORY               = -4,       // CANNOT ALLOCATE MEMORY.
                GSL_INTERNAL_ERROR              = -5,       // INTERNAL CONSISTENCY ERROR. PROBABLY FALSE STATE.
                GSL_BUFFER_FULL                 = -6,       // OVERFLOW IN THE MESSAGE STRING BUFFER.
                GSL_NO_DATA                     = -7,       // NO MESSAGE AVAILABLE.
                GSL_ALREADY_RUNNING             = -8,       // UNABLE TO START, ALREADY RUNNING.
                GSL_ERROR_OPENING_SENSOR        = -9,       // COULD NOT OPEN SENSOR
                GSL_READ_ERROR                  = -10,      // GENERIC READ ERROR.
                GSL_SENSOR_NOT_ENABLED          = -11,      // TRYING TO USE SENSOR NOT ENABLED
                /// <summary>
                /// Zero is success and every error is negative; the values jump from -11 to -25, so
                /// codes are not contiguous.
                /// </summary>
                GSL_SENSOR_NOT_INITIALIZED      = -25,      // TRYING TO USE SENSOR NOT INITIALIZED
            }

            //InitSensorFunctions
            [DllImport(GSL_DLL)]
            internal static extern retvals InitSensorFunctions( Int32 Async );

            /// <summary>
            /// EventProcessor.stop calls this before joining its thread.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern void DeinitSensorFunctions();                   //DeinitSensorFunctions

            /// <summary>
            /// Blocks until data arrives; EventProcessor.Run treats zero as the signal to stop.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern Int32 WaitForEventData();       //WaitForEventData

            /// <summary>
            /// Must follow GetSensorData for each reading; a zero return likewise ends the event
            /// loop.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern Int32 NotifyDataReceived();     //NotifyDataReceived

            /// <summary>
            /// Writes into the caller's struct by ref, so the field order of SensorData must match
            /// the native layout it is marshalled against.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern void GetSensorData(ref SensorData Data);    //GetSensorData

            [DllImport(GSL_DLL)]
            internal static extern void ITCSetHeadingMinimumNotifyDelta(float newValue);
            [DllImport(GSL_DLL)]
            internal static extern float ITCGetHeadingMinimumNotifyDelta();
            /// <summary>
            /// This returns the same value as the getter above through a ref parameter instead of
            /// the return value.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern void ITCGetHeadingMinimumNotifyDeltaInternalCSharp(ref float value);

            [DllImport(GSL_DLL)]
            internal static extern void ITCSetOrientationMinimumNotifyDelta(float newValue);
            [DllImport(GSL_DLL)]
            internal static extern float ITCGetOrientationMinimumNotifyDelta();
            [DllImport(GSL_DLL)]
            internal static extern void ITCGetOrientationMinimumNotifyDeltaInternalCSharp(ref float value);

            [DllImport(GSL_DLL)]
            internal static extern void ITCSetAccelerationMinimumNotifyDelta(float newValue);
            [DllImport(GSL_DLL)]
            internal static extern float ITCGetAccelerationMinimumNotifyDelta();
            [DllImport(GSL_DLL)]
            internal static extern void ITCGetAccelerationMinimumNotifyDeltaInternalCSharp(ref float value);

            /// <summary>
            /// The interval is an unsigned 32-bit value, so negative inputs cannot be passed.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern UInt32 ITCGetSensorDataUpdateInterval();
            [DllImport(GSL_DLL)]
            internal static extern void ITCSetSensorDataUpdateInterval(UInt32 newValue);

            /// <summary>
            /// Reports through the two refs whether the capability named by CapID is available and
            /// enabled.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern void GetCapability(UInt32 CapID, ref int Available, ref int Enabled);
            [DllImport(GSL_DLL)]
            internal static extern void EnableSensor(UInt32 CapID, UInt32 Enabled);

            [DllImport(GSL_DLL)]
            internal static extern retvals ITCGetCompass(ref float Heading, ref int MagneticFieldStrength);
            /// <summary>
            /// The parameter order here is Pitch, Roll, Yaw, which differs from the Roll, Pitch,
            /// Yaw field order in SensorData.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern retvals ITCGetOrientation(ref float Pitch, ref float Roll, ref float Yaw);
            /// <summary>
            /// The three axis values come back through the refs, and the success or error code is
            /// returned as a retvals value.
            /// </summary>
            [DllImport(GSL_DLL)]
            internal static extern retvals ITCGetAcceleration(ref float GForceX, ref float GForceY, ref float GForceZ);

            [DllImport(GSL_DLL)]
            internal static extern void ITCSetSensorApplicationCorrection(int ADC);

    }
}
