/*
 * Drives the Tone, PolyTone and RelayOptical wrappers against state set through Stubs and checks
 * what they report back. Each test except the PolyTone argument test starts with Stubs.Reset, then
 * compares the tones.log or relays lines the wrappers produced with the expected entries. Static
 * switches such as Tone.EnableStaticExceptions and PolyTone.EnableCtorExceptions are cleared again
 * in finally blocks, so they do not carry into later tests. The relay tests open RelayOptical
 * inside using blocks, so each test disposes the relay board it created.
 */
using System;
using System.Collections.Generic;
using Intermec.Device.Audio;
using Intermec.Device.IO;
using Xunit;

namespace Tests
{
    public class IntermecToneTests
    {
        [Fact]
        public void PlaysAToneThroughTheDevice()
        {
            Stubs.Reset();
            var tone = new Tone(1000, 20, Tone.VOLUME.LOUD);
            // Each Play and Pause call is expected to return 0x01910000, the same code the
            // PolyTone test pairs with its success message.
            Assert.Equal(0x01910000, tone.Play());
            Assert.Equal(0x01910000, Tone.Play(1200, 30, Tone.VOLUME.LOW));
            Assert.Equal(0x01910000, Tone.Play(1100, 10, Tone.VOLUME.MUTE));      // a rest
            Assert.Equal(0x01910000, tone.Play(900, 15));
            Assert.Equal(0x01910000, Tone.Pause(10));
            // Only three entries are logged: the muted tone and the Pause leave none, LOUD logs as
            // level 7 and LOW as 2, and tone.Play(900, 15) keeps the instance's LOUD level.
            Assert.Equal(new[] { "1000 20 7", "1200 30 2", "900 15 7" }, Stubs.Lines("tones.log"));
        }

        [Fact]
        public void ClampsPitchAndDurationToTheDeviceLimits()
        {
            Stubs.Reset();
            Assert.Equal(100, Tone.PITCH.MIN);
            Assert.Equal(6000, Tone.PITCH.MAX);
            // Worked clamp: pitch 20 rises to the minimum 100 and duration 1 rises to 10; the
            // later Play(99999, 99999) lowers them to 6000 and 5000, logged with NORMAL as level
            // 5.
            var tone = new Tone(20, 1, Tone.VOLUME.NORMAL);
            Assert.Equal(100, tone.CurrentPitch);
            Assert.Equal(10, tone.CurrentDuration);
            tone.Play(99999, 99999);
            Assert.Equal(new[] { "6000 5000 5" }, Stubs.Lines("tones.log"));
        }

        [Fact]
        public void MuteSilencesAndUnmuteRestoresTheLevel()
        {
            Stubs.Reset();
            var tone = new Tone(1000, 10, Tone.VOLUME.LOUD);
            // Playing while muted logs nothing, so the log below holds only the two later plays.
            tone.CurrentVolume = Tone.VOLUME.MUTE;
            tone.Play();
            tone.CurrentVolume = Tone.VOLUME.LOW;    // saved while muted
            Assert.Equal(Tone.VOLUME.MUTE, tone.CurrentVolume);
            // UNMUTE brings back the level saved during the mute, here LOW, which then logs as 2.
            tone.CurrentVolume = Tone.VOLUME.UNMUTE;
            Assert.Equal(Tone.VOLUME.LOW, tone.CurrentVolume);
            tone.Play();
            // A Tone built with the raw level 7 rather than a VOLUME value also gets that level
            // back after a mute and unmute.
            var physical = new Tone(1000, 10, 7);
            physical.CurrentVolume = Tone.VOLUME.MUTE;
            physical.CurrentVolume = Tone.VOLUME.UNMUTE;
            physical.Play();
            Assert.Equal(new[] { "1000 10 2", "1000 10 7" }, Stubs.Lines("tones.log"));
        }

        [Fact]
        public void ADeviceErrorIsAResultOrAnException()
        {
            Stubs.Reset();
            // With tone_fault set the device call fails, and Play reports it through its return
            // value until exceptions are enabled.
            Stubs.Set("tone_fault", 1);
            var tone = new Tone(1000, 10, Tone.VOLUME.LOUD);
            int result = tone.Play();
            Assert.True(Tone.IsResultError(result));
            Assert.False(tone.IsResultSuccess());
            Assert.Equal("SDK function failed!", tone.ResultMessage());
            // EnableExceptions covers only this instance; static Play needs the separate
            // EnableStaticExceptions switch.
            tone.EnableExceptions = true;
            Assert.Throws<AudioToneException>(() => tone.Play());
            // The static switch and the fault are both cleared in the finally, so neither reaches
            // later tests.
            Tone.EnableStaticExceptions = true;
            try { Assert.Throws<AudioToneException>(() => Tone.Play(1000, 10, Tone.VOLUME.LOUD)); }
            finally { Tone.EnableStaticExceptions = false; Stubs.Reset(); }
        }
    }

    public class IntermecPolyToneTests
    {
        [Fact]
        public void PlaysASequenceOfTones()
        {
            Stubs.Reset();
            // Arguments are read in triples of pitch, duration and volume, so six numbers give
            // Count 2.
            var poly = new PolyTone(500, 10, 4, 700, 10, 7);
            Assert.Equal(2, poly.Count);
            Assert.True(poly.IsPlayable);
            poly.CurrentVolume = PolyTone.VOLUME.UNMUTE;    // never muted: the level stays
            Assert.Equal(0x01910000, poly.Play());
            Assert.Equal("SDK function succeeded.", poly.LastResultMessage);
            // The object list mixes VOLUME values with raw levels; here Tone.VOLUME.LOUD is logged
            // as 3 and the raw 5 as 5.
            var mixed = new PolyTone(new object[] { 800, 10, Tone.VOLUME.LOUD, 900, 10, 5 });
            Assert.Equal(2, mixed.Count);
            mixed.Play();
            // Both sequences append to the one log in play order.
            Assert.Equal(new[] { "500 10 4", "700 10 7", "800 10 3", "900 10 5" }, Stubs.Lines("tones.log"));
        }

        [Fact]
        public void AnEmptyOrBadListIsNotPlayable()
        {
            // Two arguments leave the triple one short, so no tone is kept and the constructor
            // records the problem in LastResultMessage instead of throwing.
            var bad = new PolyTone(500, 10);
            Assert.Equal(0, bad.Count);
            Assert.False(bad.IsPlayable);
            Assert.Contains("Missing 1 tone arguments", bad.LastResultMessage);
            // Playing the empty list returns -1047461887 and replaces the constructor's message.
            Assert.Equal(-1047461887, bad.Play());
            Assert.Contains("empty Tone list", bad.LastResultMessage);
            // With EnableCtorExceptions set, four arguments, which are not a whole number of
            // triples, make the constructor throw.
            PolyTone.EnableCtorExceptions = true;
            try { Assert.Throws<AudioToneException>(() => new PolyTone(1, 2, 3, 4)); }
            finally { PolyTone.EnableCtorExceptions = false; }
        }
    }

    public class IntermecRelayOpticalTests
    {
        [Fact]
        public void SetsAndReadsTheRelays()
        {
            Stubs.Reset();
            using (var relay = new RelayOptical())
            {
                // Relay3 and Relay15 set bits 3 and 15 of the relay mask: 8 + 32768 = 32776, the
                // single value recorded.
                relay.Relay3 = true;
                relay.Relay15 = true;
                Assert.True(relay.Relay3);
                Assert.False(relay.Relay2);
                Assert.Equal(new[] { "32776" }, Stubs.Lines("relays"));
                // SetAllRelays replaces the whole mask, so bit 15 is cleared and only bit 0 stays
                // set.
                relay.SetAllRelays(0x0001);
                Assert.True(relay.Relay0);
                Assert.False(relay.Relay15);
            }
        }

        [Fact]
        public void ReadsTheInputsAndRaisesChangeEvents()
        {
            Stubs.Reset();
            // Input mask 0x4 has only bit 2 set, so Opto2 reads true and Opto1 false.
            Stubs.Set("opto", 0x4);
            using (var relay = new RelayOptical(20))
            {
                Assert.True(relay.Opto2);
                Assert.False(relay.Opto1);
                var seen = new List<OptoChangeEventArgs>();
                relay.OptoChange += (s, e) => seen.Add(e);
                // Going from 0x4 to 0x8005 sets bits 0, 2 and 15; the changed bits are 0x4 XOR
                // 0x8005 = 0x8001, so bit 2 is set but not changed.
                Stubs.Set("opto", 0x8005);
                // The event arrives asynchronously, so the test pumps until it has been seen.
                Assert.True(Stubs.PumpUntil(() => seen.Count > 0));
                Assert.True(seen[0].State[15] && seen[0].State[0] && seen[0].State[2]);
                Assert.True(seen[0].Changed[15] && seen[0].Changed[0] && !seen[0].Changed[2]);
            }
        }

        [Fact]
        public void ReportsConnectAndDisconnect()
        {
            Stubs.Reset();
            var seen = new List<bool>();
            using (var relay = new RelayOptical())
            {
                relay.OptoConnection += (s, e) => seen.Add(e.Connected);
                Assert.True(relay.DeviceConnected);
                // The condition never holds, so this pumps for the whole 200-long wait while the
                // device is still connected.
                Stubs.PumpUntil(() => false, 200);
                Stubs.Set("opto_connected", 0);
                Assert.True(Stubs.PumpUntil(() => seen.Contains(false)));
                Assert.False(relay.DeviceConnected);
                Stubs.Set("opto_connected", 1);
                // Reconnecting is expected to raise an event whose latest entry is true.
                Assert.True(Stubs.PumpUntil(() => seen.Count > 0 && seen[seen.Count - 1]));
            }
            seen.Clear();
            Stubs.Set("opto_connected", 0);     // disposed: the connection thread has ended
            // After Dispose no event arrives within 500 even though the connection drops.
            Assert.False(Stubs.PumpUntil(() => seen.Count > 0, 500));
        }
    }
}
