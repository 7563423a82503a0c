namespace Intermec.Device
{
    /// <summary>
    /// The type code that GetSensorData puts in SensorData.NET_Type; the ids are those of
    /// Sensor.Sensors and Sensor.Capability.
    /// </summary>
    internal enum SensorType
    {
        EMDK_SENSOR_TYPE_COMPASS = 1,
        EMDK_SENSOR_TYPE_ORIENTATION = 2,
        EMDK_SENSOR_TYPE_ACCELEROMETER = 3,
    }
}
