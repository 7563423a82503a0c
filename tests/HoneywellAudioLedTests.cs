/*
 * Tests for the Honeywell Tone, PolyTone and LEDControl classes. Each tone test starts from
 * Stubs.Reset and compares the lines of tones.log, where each tone that sounds adds one "pitch
 * duration volume" line with the device's physical volume. Muted tones and rests return success
 * yet add no line. The LED tests set and read back the two user LEDs and expect LEDs the device
 * lacks to throw.
 */
using Honeywell.Mobility.Device.Audio;
using Honeywell.Mobility.Device.LED;
using Intermec.Device.Audio;
using Xunit;
using HTone = Honeywell.Mobility.Device.Audio.Tone;
using HPolyTone = Honeywell.Mobility.Device.Audio.PolyTone;

namespace Tests
{
    public class HoneywellToneTests
    {
        [Fact]
        public void PlaysAToneThroughTheDevice()
        {
            Stubs.Reset();
            var tone = new HTone(1000, 20, HTone.VOLUME.LOUD);
            // Each successful play in these tests returns the same result, 0x01910000, a muted one
            // included.
            Assert.Equal(0x01910000, tone.Play());
            Assert.Equal(0x01910000, HTone.Play(1200, 30, HTone.VOLUME.LOW));
            Assert.Equal(0x01910000, HTone.Play(1100, 10, HTone.VOLUME.MUTE));    // a rest
            // Play(800) changes only the pitch and keeps the duration of 20, which with physical
            // volume 9 gives "800 20 9"; the rest after it adds no line.
            tone.PhysicalVolume = 9;
            tone.Play(800);
            Assert.Equal(0x01910000, tone.Rest(10));
            Assert.Equal(new[] { "1000 20 7", "1200 30 2", "800 20 9" }, Stubs.Lines("tones.log"));
        }

        [Fact]
        public void ClampsToTheDeviceLimitsAndMutes()
        {
            Stubs.Reset();
            // Both values are clamped: pitch 20 rises to PITCH.MIN and duration 99999 drops to
            // 5000. Play(99999) later clamps its pitch to 6000, so with NORMAL, which plays as 5,
            // the line is "6000 10 5".
            var tone = new HTone(20, 99999, HTone.VOLUME.NORMAL);
            Assert.Equal(HTone.PITCH.MIN, tone.CurrentPitch);
            Assert.Equal(5000, tone.CurrentDuration);
            tone.CurrentDuration = 10;
            tone.CurrentVolume = HTone.VOLUME.MUTE;
            tone.Play();
            tone.CurrentVolume = HTone.VOLUME.UNMUTE;
            tone.Play(99999);
            var physical = new HTone(1000, 10, 7);
            physical.CurrentVolume = HTone.VOLUME.MUTE;
            // Unmuting restores the volume the tone had before muting, here physical 7.
            physical.CurrentVolume = HTone.VOLUME.UNMUTE;
            physical.Play();
            Assert.Equal(new[] { "6000 10 5", "1000 10 7" }, Stubs.Lines("tones.log"));
        }

        [Fact]
        public void ADeviceErrorThrowsWhenExceptionsAreOn()
        {
            Stubs.Reset();
            // With the fault set, Play reports failure only through its result until
            // EnableExceptions is turned on; the finally block clears the fault for later tests.
            Stubs.Set("tone_fault", 1);
            var tone = new HTone(1000, 10, HTone.VOLUME.LOUD);
            Assert.True(HTone.IsResultError(tone.Play()));
            tone.EnableExceptions = true;
            try { Assert.Throws<AudioToneException>(() => tone.Play()); }
            finally { Stubs.Reset(); }
        }

        [Fact]
        public void PlaysASequenceOfTones()
        {
            Stubs.Reset();
            // The arguments are pitch, duration and volume triples, so six make two tones; the
            // two-argument sequence at the end has no full triple and is not playable.
            var poly = new HPolyTone(500, 10, 4, 700, 10, 7);
            Assert.Equal(2, poly.Count);
            Assert.Equal(0x01910000, poly.Play());
            poly.CurrentVolume = HPolyTone.VOLUME.MUTE;
            poly.Play();
            Assert.Equal(new[] { "500 10 4", "700 10 7" }, Stubs.Lines("tones.log"));
            Assert.False(new HPolyTone(1, 2).IsPlayable);
        }
    }

    public class HoneywellLedTests
    {
        [Fact]
        public void SetsAndReadsBothUserLeds()
        {
            Assert.True(LEDControl.SetLED((int)LEDControl.LedType.LED_VM3_USER_GREEN, 10, 2));
            Assert.True(LEDControl.SetLED((int)LEDControl.LedType.LED_VM3_USER_RED, 30, 5));
            int period = 0, blink = 0;
            Assert.True(LEDControl.GetLED((int)LEDControl.LedType.LED_VM3_USER_RED, ref period, ref blink));
            Assert.Equal((30, 5), (period, blink));
            LEDControl.GetLED((int)LEDControl.LedType.LED_VM3_USER_GREEN, ref period, ref blink);
            Assert.Equal((10, 2), (period, blink));
        }

        [Fact]
        public void AnLedTheDeviceLacksThrows()
        {
            int period = 0, blink = 0;
            // LED ids 3 and 14 are not on the device, so both the get and the set are expected to
            // throw.
            Assert.Throws<LEDControlException>(() => LEDControl.GetLED(3, ref period, ref blink));
            Assert.Throws<LEDControlException>(() => LEDControl.SetLED(14, 1, 1));
        }
    }
}
