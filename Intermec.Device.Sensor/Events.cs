/// <summary>
/// Declares the handler signatures for acceleration, compass and orientation events, each taking a
/// sender and the matching argument type nested in Sensor.
/// </summary>
public delegate void AccelerationEventHandler(object sender, Intermec.Device.Sensor.AccelerationArgs AccelerationArgs);
public delegate void CompassEventHandler(object sender, Intermec.Device.Sensor.CompassArgs CompassArgs);
public delegate void OrientationEventHandler(object sender, Intermec.Device.Sensor.OrientationArgs OrientationArgs);
