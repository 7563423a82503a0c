// Example for the 012 library: read the three sensors, receive events while the readings change,
// and list the capabilities.
using System;
using System.IO;
using System.Threading;
using Intermec.Device;

class Program
{
    static void Main()
    {
        string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR") ?? "/tmp/device-stubs";
        // Makes the folder first, so that writing the readings file cannot fail on a missing
        // directory.
        Directory.CreateDirectory(dir);
        string readings = Path.Combine(dir, "sensors");
        File.WriteAllText(readings, "45 50 0 0 0 0 0 -1\n");   // heading field pitch roll yaw gx gy gz

        // This first Sensor is only read directly, and it is disposed before the second one, which
        // reports through events, is created.
        using (var sensor = new Sensor(Sensor.SensorsEnabled.AllEnabled))
        {
            Console.WriteLine("Compass heading " + sensor.Compass.Heading);
            var o = sensor.Orientation;
            Console.WriteLine("Orientation pitch " + o.Pitch + ", roll " + o.Roll + ", yaw " + o.Yaw);
            Console.WriteLine("Acceleration z " + sensor.Acceleration.GForceZ + " g");
            var caps = new Sensor.Capability();
            Console.WriteLine("Capabilities: compass " + caps.Compass.Available + ", orientation " + caps.Orientation.Available
                + ", accelerometer " + caps.Accelerometer.Available + ", pedometer " + caps.Pedometermeter.Available);
        }

        using (var sensor = new Sensor(null, Sensor.SensorsEnabled.CompassEnabled | Sensor.SensorsEnabled.OrientationEnabled, true))
        {
            sensor.SensorDataUpdateInterval = 50;
            sensor.CompassEvent += (s, a) => Console.WriteLine("CompassEvent: heading " + a.Heading);
            sensor.OrientationEvent += (s, a) => Console.WriteLine("OrientationEvent: pitch " + a.Pitch + ", roll " + a.Roll);
            // By the field order named above, the first rewrite turns heading from 45 to 90, pitch
            // from 0 to 15 and roll from 0 to -5. The second rewrite changes only the heading, to
            // 180. Each sleep gives the running Sensor time before the readings change again.
            Thread.Sleep(200);
            // The device turns and tilts.
            File.WriteAllText(readings, "90 50 15 -5 0 0 0 -1\n");
            Thread.Sleep(200);
            File.WriteAllText(readings, "180 50 15 -5 0 0 0 -1\n");
            // Keeps the Sensor alive after the last change, so that the change can still be
            // reported before Dispose at the end of the block.
            Thread.Sleep(200);
        }
    }
}
