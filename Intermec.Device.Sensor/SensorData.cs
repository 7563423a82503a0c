/*
 * Holds one reading filled by GetSensorData; NET_Type decides which of the value fields
 * EventProcessor reads.
 */
namespace Intermec.Device
{
    struct SensorData
    {
        internal int NET_Type;
        internal int NET_TickCount;
        internal float NET_Heading;
        internal int NET_MagneticFieldStrength;
        internal float NET_Roll;
        internal float NET_Pitch;
        internal float NET_Yaw;
        internal float NET_GForceX;
        internal float NET_GForceY;
        internal float NET_GForceZ;
    }
}
