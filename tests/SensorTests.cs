/*
 * Exercises the Sensor class against readings stored in the "sensors" state file. Values are read
 * back on demand, errors come from disabled or disposed sensors, events fire only for changes past
 * the delta and run on the owner control's thread, and capability flags can be switched on. Every
 * test first resets the state folder.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Intermec.Device;
using Xunit;

namespace Tests
{
    public class SensorTests
    {
        /// <summary>
        /// Writes eight space-separated fields; heading, pitch, roll, yaw and gz take positions
        /// one, three, four, five and eight, and the other fields are fixed.
        /// </summary>
        static void Readings(float heading, float pitch, float roll, float yaw, float gz) =>
            Stubs.Set("sensors", $"{heading} 50 {pitch} {roll} {yaw} 0 0 {gz}");

        [Fact]
        public void ReadsTheSensorsOnDemand()
        {
            Stubs.Reset();
            Readings(90, 10, -20, 30, -1);
            using (var sensor = new Sensor(Sensor.SensorsEnabled.AllEnabled))
            {
                Assert.Equal(90f, sensor.Compass.Heading);
                var o = sensor.Orientation;
                Assert.Equal((10f, -20f, 30f), (o.Pitch, o.Roll, o.Yaw));
                Assert.Equal(-1f, sensor.Acceleration.GForceZ);
            }
        }

        [Fact]
        public void ADisabledOrClosedSensorThrows()
        {
            Stubs.Reset();
            // Only the compass is enabled and no readings file exists, so the heading reads 0.
            var sensor = new Sensor(Sensor.SensorsEnabled.CompassEnabled);
            Assert.Equal(0f, sensor.Compass.Heading);
            var e = Assert.Throws<SensorException>(() => sensor.Acceleration);
            Assert.Contains("GSL_SENSOR_NOT_ENABLED", e.Message);
            sensor.Dispose();
            // After Dispose even the enabled compass throws, with a different error text.
            Assert.Contains("GSL_SENSOR_NOT_INITIALIZED", Assert.Throws<SensorException>(() => sensor.Compass).Message);
        }

        [Fact]
        public void RaisesEventsOnlyPastTheDelta()
        {
            Stubs.Reset();
            Readings(10, 0, 0, 0, -1);
            var headings = new List<float>();
            var orientations = new List<float>();
            using (var sensor = new Sensor(null, Sensor.SensorsEnabled.CompassEnabled | Sensor.SensorsEnabled.OrientationEnabled, true))
            {
                // Polls every 20 ms, so each 150 ms sleep covers several reads.
                sensor.SensorDataUpdateInterval = 20;
                // Heading 10→12 changes by 2, which is under 5 and raises nothing; 10→20 changes
                // by 10 and raises an event.
                sensor.HeadingMinimumNotifyDelta = 5;
                Assert.Equal(5f, sensor.HeadingMinimumNotifyDelta);
                sensor.CompassEvent += (s, a) => { lock (headings) headings.Add(a.Heading); };
                sensor.OrientationEvent += (s, a) => { lock (orientations) orientations.Add(a.Pitch); };
                Thread.Sleep(150);
                Readings(12, 0, 0, 0, -1);          // below the delta: no event
                Thread.Sleep(150);
                Readings(20, 4, 0, 0, -1);          // past it
                Assert.True(Stubs.PumpUntil(() => headings.Contains(20f) && orientations.Contains(4f)));
                Assert.DoesNotContain(12f, headings);
            }
        }

        [Fact]
        public void RaisesEventsOnTheOwnerControlsThread()
        {
            Stubs.Reset();
            // The compass-only sensor is disposed at once, so the accelerometer is still off when
            // the next sensor turns it on.
            new Sensor(Sensor.SensorsEnabled.CompassEnabled).Dispose();   // the accelerometer was off: its first reading still comes
            var control = new Control();
            int seenOn = -1;
            using (var sensor = new Sensor(control, Sensor.SensorsEnabled.AccelerometerEnabled))
            {
                sensor.AccelerationEvent += (s, a) => seenOn = Thread.CurrentThread.ManagedThreadId;
                Assert.True(Stubs.PumpUntil(() => seenOn != -1));
                // The handler ran on the test thread, because the event is marshalled through the
                // control and PumpUntil pumps that thread.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, seenOn);
                sensor.SensorApplicationCorrection = Sensor.SensorApplicationCorrectionType.Camera;
                // Setting the Camera correction writes "1" to the sensor_correction state file.
                Assert.Equal(new[] { "1" }, Stubs.Lines("sensor_correction"));
            }
        }

        [Fact]
        public void ListsAndEnablesCapabilities()
        {
            Stubs.Reset();
            using (var sensor = new Sensor(Sensor.SensorsEnabled.CompassEnabled))
            {
                var caps = new Sensor.Capability();
                Assert.True(caps.Compass.Available && caps.Compass.Enable);
                Assert.True(caps.Accelerometer.Available && !caps.Accelerometer.Enable);
                Assert.False(caps.Pedometermeter.Available);
                // The change persists: a new Capability sees it, and Acceleration then reads -1
                // with no readings file present.
                caps.Accelerometer.Enable = true;
                Assert.True(new Sensor.Capability().Accelerometer.Enable);
                Assert.Equal(-1f, sensor.Acceleration.GForceZ);
            }
        }
    }
}
