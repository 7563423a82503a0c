/*
 * Xunit tests that drive BarcodeReader through its whole public surface: opening and closing
 * readers by port name, events raised from scanner lines written with Feed.Scanner, configuration
 * and status round trips through the static handle-based calls, port enumeration and settings, and
 * behaviour after Dispose. Events are only observed after Stubs.PumpUntil has run until a
 * condition holds, and its result is asserted so that a timeout fails the test. xUnit builds a new
 * instance of the class for every test, so the constructor's Stubs.Reset runs before each one.
 * Tests that change port 2 set its state or device type back before they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.Mobility.DataCollection;
using Xunit;

namespace Tests
{
    public class BarcodeReaderTests
    {
        // The stand-in follows the feed in the tests' state folder from the start.
        public BarcodeReaderTests() { Stubs.Reset(); }

        [Fact]
        public void OpensAndClosesAScanner()
        {
            BarcodeReader all;
            // The variable is declared outside the using block so the handle can be checked after
            // the block. The default constructor opens both ports, while a reader opened on
            // "External" reports only one.
            using (all = new BarcodeReader())
            {
                Assert.NotEqual(0, all.CurrentBCHandle);
                Assert.Equal(2, all.NumgerOfPort);
                Assert.NotNull(all.Symbology);
                var external = new BarcodeReader("External", 512);
                Assert.Equal(1, external.NumgerOfPort);
                external.Dispose();
                // A zero handle is how a closed reader shows; Dispose sets it at once.
                Assert.Equal(0, external.CurrentBCHandle);
            }
            Assert.Equal(0, all.CurrentBCHandle);                   // the using block closed it
        }

        [Fact]
        public void RaisesReadsErrorsAndNoticesOnTheReadersThread()
        {
            var reads = new List<BarcodeReadEventArgs>();
            var errors = new List<BarcodeReadErrorEventArgs>();
            var notices = new List<ScannerNotifyEventArgs>();
            // The handler stores its thread so the test can check that BarcodeRead runs on the
            // test's own thread; seenOn stays -1 if no read ever arrives.
            int thread = Environment.CurrentManagedThreadId, seenOn = -1;
            var reader = new BarcodeReader("All", 200);
            try
            {
                reader.BarcodeRead += (s, e) => { reads.Add(e); seenOn = Environment.CurrentManagedThreadId; };
                reader.BarcodeReadError += (s, e) => errors.Add(e);
                reader.ScannerNotify += (s, e) => notices.Add(e);
                reader.PostRead = true;
                reader.ScannerEnable = true;
                // The first line is expected as a read on port 1 with symbology 2, seven bytes for
                // "ABC-123". The third line carries 300 characters against the 200 given to this
                // reader, and the test expects it as the second error, not a read. The last line
                // is expected to report port 2 in state 3.
                Feed.Scanner("READ 1 2 ABC-123", "ERROR 5", "READ 1 1 " + new string('9', 300), "NOTIFY 2 3");
                // The wait is on the last events the feed should produce; if it times out, the
                // assertions below would read incomplete lists.
                Assert.True(Stubs.PumpUntil(() => notices.Count == 1 && errors.Count == 2));
                Assert.Equal(thread, seenOn);
                var read = Assert.Single(reads);
                Assert.Equal(("ABC-123", 7, 2, "Code 128"), (read.StrBarcodeData, read.BytesInBuffer, read.SymbologyId, read.SymbologyName));
                Assert.Equal((1, "Internal", "Imager"), (read.PortId, read.PortName, read.PortDeviceType));
                Assert.Equal("Barcode read error. COM Error = 5", errors[0].ErrorMessage);
                Assert.Contains("insufficient response buffer size", errors[1].ErrorMessage);
                Assert.Equal((2, "External", 3, "Inoperative"), (notices[0].PortId, notices[0].PortName, notices[0].PortStateId, notices[0].PortStateName));
            }
            finally
            {
                // This runs even when an assertion fails, so port 2 is always disabled again and
                // the reader closed.
                reader.SetPortState(2, (int)BarcodeReader.PortState.Disabled);
                reader.Dispose();
            }
        }

        [Fact]
        public void ADisabledScannerReadsNothing()
        {
            var reads = new List<string>();
            int errors = 0;
            using (var reader = new BarcodeReader())
            {
                reader.BarcodeRead += (s, e) => reads.Add(e.StrBarcodeData);
                reader.BarcodeReadError += (s, e) => errors++;
                reader.ScannerEnable = false;
                Feed.Scanner("READ 1 2 OFF", "ERROR 5");
                // The error shows that the feed has been consumed past the "OFF" read, which the
                // disabled scanner dropped; enabling only after this wait keeps that read from
                // counting.
                Assert.True(Stubs.PumpUntil(() => errors == 1));   // the feed has been read up to here
                reader.ScannerEnable = true;
                Feed.Scanner("READ 1 2 ON");
                Assert.True(Stubs.PumpUntil(() => reads.Count == 1));
                Assert.Equal(new[] { "ON" }, reads);
            }
        }

        [Fact]
        public void WritesAndReadsConfigurationAndStatus()
        {
            using (var reader = new BarcodeReader("Internal"))
            {
                int h = reader.CurrentBCHandle;
                reader.ScannerEnable = true;
                Assert.True(reader.ScannerEnable);
                reader.ScannerEnable = false;
                Assert.False(reader.ScannerEnable);

                int value = 0;
                // The ref overload reads back one value under the same group and field bytes; the
                // two-byte and string writes to 0x11 and 0x12 are then read back raw below.
                BarcodeReader.WriteConfigInfo(h, 0x40, 0x10, 7);
                BarcodeReader.ReadConfigInfo(h, 0x40, 0x10, ref value);
                Assert.Equal(7, value);
                BarcodeReader.WriteConfigInfoTwoBytes(h, 0x40, 0x11, 1, 2);
                BarcodeReader.WriteConfigInfoString(h, 0x40, 0x12, "AB");
                string text = null;
                BarcodeReader.ReadConfigInfoString(h, 0x40, 0x12, ref text);
                Assert.Equal("AB", text);

                // The layouts on the wire: [GID, FID, value], [GID, FID, v1, v2], [GID, FID, 0, length, text].
                var reply = new byte[8];
                // size goes in as the buffer's room and comes back as the bytes written, so it is
                // reset before every raw read.
                int size = reply.Length;
                BarcodeReader.ReadConfigInfo(h, 0x40, 0x11, reply, ref size);
                Assert.Equal(new byte[] { 0x40, 0x11, 1, 2 }, reply.Take(size));
                size = reply.Length;
                // This overload takes the request bytes and their count, 2, and the reply echoes
                // them first.
                BarcodeReader.ReadConfigInfo(h, new byte[] { 0x40, 0x12 }, 2, reply, ref size);
                Assert.Equal(new byte[] { 0x40, 0x12, 0, 2, (byte)'A', (byte)'B' }, reply.Take(size));

                BarcodeReader.WriteStatusCommand(h, 0x50, 0x01, 9);
                size = reply.Length;
                // ReadStatus returns 0 on success; the status value follows the two echoed request
                // bytes, at reply[2].
                Assert.Equal(0, BarcodeReader.ReadStatus(h, new byte[] { 0x50, 0x01 }, 2, reply, ref size));
                Assert.Equal(9, reply[2]);
            }
        }

        [Fact]
        public void ManagesThePorts()
        {
            using (var reader = new BarcodeReader())
            {
                var info = new BarcodeReader.PortInfo[reader.NumgerOfPort];
                reader.GetPortInfo(info);
                Assert.Equal(new[] { "Internal", "External" }, new[] { info[0].PortName, info[1].PortName });
                Assert.Equal(("Imager", 2, "Enabled"), (info[0].PortDeviceType, info[0].PortStateId, info[0].PortStateName));
                var one = new BarcodeReader.PortInfo[1];
                reader.GetPortInfo(one);                            // room for the first port only
                Assert.Equal("Internal", one[0].PortName);

                // The two calls differ in their return codes: GetFirstPortID returns 0 when it
                // finds a port, while GetNextPortID returns 1 for a next port and 0 when there is
                // none.
                int port = 0;
                Assert.Equal(0, reader.GetFirstPortID(ref port));
                Assert.Equal(1, port);
                Assert.Equal(1, reader.GetNextPortID(ref port));
                Assert.Equal(2, port);
                Assert.Equal(0, reader.GetNextPortID(ref port));    // no third port

                Assert.Equal(0, reader.SetPortState(2, (int)BarcodeReader.PortState.Enabled));
                int state = 0;
                string stateName = null, name = null, type = null;
                reader.GetPortState(2, ref state, ref stateName);
                Assert.Equal((2, "Enabled"), (state, stateName));
                // 7 is not a PortState value, so the call is expected to return an error code.
                Assert.NotEqual(0, reader.SetPortState(2, 7));
                reader.SetPortState(2, (int)BarcodeReader.PortState.Disabled);

                Assert.Equal(0, reader.SetPortDeviceType(2, "Wand"));
                reader.GetPortDeviceType(2, ref type);
                reader.GetPortName(2, ref name);
                Assert.Equal(("Wand", "External"), (type, name));
                // This puts back the device type this test changed, along with port 2's state
                // above.
                reader.SetPortDeviceType(2, "Ring Scanner");
                // Port 5 does not exist, so the call is expected to return an error code.
                Assert.NotEqual(0, reader.GetPortName(5, ref name));
            }
        }

        [Fact]
        public void CallsAfterDisposeFail()
        {
            // After Dispose the reader is expected to give error codes, zero counts and false
            // instead of throwing, and setting PostRead must not throw either.
            var reader = new BarcodeReader("Internal");
            reader.Dispose();
            int port = 0;
            Assert.NotEqual(0, reader.GetFirstPortID(ref port));
            Assert.Equal(0, reader.NumgerOfPort);
            reader.PostRead = true;
            Assert.False(reader.ScannerEnable);
        }
    }
}
