/*
 * Exercises the LinePrinter job engine and the SerialPort wrappers through each port type in the
 * configuration: file, serial, network, NPCP and IrDA. Config writes a copy of ITC_CONFIG.XML into
 * Stubs.Dir with the file printer redirected there, Printed reads a port's output back as Latin-1
 * text, and Printer serves one loopback TCP connection that records every request and answers with
 * a fixed reply. A typical test builds a LinePrinter from the config and a printer name, opens it,
 * writes text and attribute calls, closes it and compares the exact bytes, or the status, warning
 * and error codes raised on the way. Because the engine is shared until Close, failed opens are
 * followed by a Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Honeywell.Mobility.Communication.Serial;
using Honeywell.Mobility.Print;
using Xunit;

namespace Tests
{
    public class LinePrinterTests
    {
        const string Esc = "\x1b";

        // The engine is shared by all LinePrinters until a Close; a test starts with none.
        public LinePrinterTests() { new LinePrinter().Close(); }

        /// <summary>The shipped configuration, with the file printer writing into the stand-ins' folder.</summary>
        static string Config(string printableLines = "60")
        {
            // Each call overwrites the same config.xml; PrintableLines is changed only where the
            // shipped file says 60, which lets the page test shrink pages to four lines.
            string text = File.ReadAllText("ITC_CONFIG.XML")
                .Replace("/tmp/lineprinter.prn", Path.Combine(Stubs.Dir, "printer.prn"))
                .Replace("PrintableLines=\"60\"", "PrintableLines=\"" + printableLines + "\"");
            string file = Path.Combine(Stubs.Dir, "config.xml");
            File.WriteAllText(file, text);
            return file;
        }

        static string Printed(string name = "printer.prn") =>
            Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(Path.Combine(Stubs.Dir, name)));

        [Fact]
        public void ListsThePrintersOfAConfiguration()
        {
            var printers = LinePrinter.EnumeratePrinters(Config());
            // One row per printer, with the name in column 0 and its description in column 1.
            Assert.Equal(5, printers.GetLength(0));
            Assert.Equal(("SerialPrinter", "Serial printer on COM1"), (printers[0, 0], printers[0, 1]));
            Assert.Equal("FilePrinter", LinePrinter.EnumeratePrinters()[1, 0]);     // the one beside the library
        }

        [Fact]
        public void PrintsAJobWithItsStatusMessages()
        {
            Stubs.Reset();
            var lp = new LinePrinter(Config(), "FilePrinter");
            var status = new List<LinePrinter.StatusMessageTypes>();
            lp.StatusMessageEventEx += (s, e) => status.Add(e.MessageType);
            lp.Open();
            lp.Write("Hello");
            lp.WriteLn(" world");
            lp.NewLine();
            lp.Write(new byte[] { 0x41, 0x42 });
            lp.FlushBuffer();
            lp.Close();
            // Each run of Esc F, Esc ! NUL, Esc F, Esc F is folded to one Esc F before comparing;
            // what is left is the opening reset, both text calls on one line, the blank NewLine
            // line and the two raw bytes AB.
            Assert.Equal(Esc + "F" + Esc + "!\0" + Esc + "F" + "Hello world\r\n\r\nAB", Printed().Replace(Esc + "F" + Esc + "!\0" + Esc + "F" + Esc + "F", Esc + "F"));
            // One job raises start document and start page, then end document, finished and
            // complete, in that order, between Open and Close.
            Assert.Equal(new[] { LinePrinter.StatusMessageTypes.SM_STARTDOC, LinePrinter.StatusMessageTypes.SM_STARTPAGE,
                LinePrinter.StatusMessageTypes.SM_ENDDOC, LinePrinter.StatusMessageTypes.SM_FINISHED, LinePrinter.StatusMessageTypes.SM_COMPLETE }, status.ToArray());
        }

        [Fact]
        public void SendsTheConfiguredTextAttributes()
        {
            Stubs.Reset();
            var lp = new LinePrinter(Config(), "SerialPrinter");
            lp.Open();
            // Output up to here is kept aside so that only the job's own bytes are compared; it
            // begins with the printer's init sequence.
            string start = Printed("com1");
            lp.BoldOn(); lp.Write("B"); lp.BoldOff();
            lp.ItalicOn(); lp.UnderlineOn(); lp.Write("I"); lp.ResetFont();
            lp.DoubleWideOn(); lp.CompressOn();
            Assert.Equal(0, lp.StrikeOutOn());                  // no sequence configured: not capable
            lp.Normal();
            lp.NewLine();
            lp.Close();
            // Traced: BoldOn sends Esc E and BoldOff Esc F; italic is Esc 4 and underline Esc - 1;
            // ResetFont undoes them with Esc F, Esc 5, Esc - NUL; double wide and compressed each
            // send their own Esc ! byte, 0x20 and 0x04; Normal repeats the reset and adds Esc !
            // NUL.
            Assert.Equal(Esc + "E" + "B" + Esc + "F" + Esc + "4" + Esc + "-\x01" + "I" + Esc + "F" + Esc + "5" + Esc + "-\0"
                + Esc + "!\x20" + Esc + "!\x04" + Esc + "F" + Esc + "5" + Esc + "-\0" + Esc + "!\0" + "\r\n", Printed("com1").Substring(start.Length));
            Assert.StartsWith(Esc + "@", start);                // the printer's init sequence
        }

        [Fact]
        public void BreaksPagesWithFooterAndHeader()
        {
            Stubs.Reset();
            // Four printable lines give each page a header, two body lines and a footer.
            var lp = new LinePrinter(Config("4"), "FilePrinter");
            lp.HeaderEventEx += (s, e) => lp.WriteLn("H" + lp.PageNumber);
            lp.FooterEventEx += (s, e) => lp.WriteLn("F");
            lp.Open();
            lp.BoldOn();                                        // still on after each header
            // L1 and L2 fill page 1 and L3 and L4 page 2, so PageNumber is 2 after the loop.
            for (int i = 1; i <= 4; i++) lp.WriteLn("L" + i);
            Assert.Equal(2u, lp.PageNumber);
            Assert.False(lp.LineWillFit());                    // the page is full
            lp.NoOrphan(3, LinePrinter.OrphanMode.OM_CURRENT);   // two lines left on page 2: next page
            Assert.Equal(3u, lp.PageNumber);
            lp.WriteLn("L5");
            // FormFeed pads the short last page with one blank line before the footer, as the
            // expected text shows.
            lp.FormFeed();
            lp.Close();
            // Stripping Esc ! NUL and Esc F leaves only the bold starts, which show bold sent
            // again after each header and before each form feed.
            string text = Printed().Replace(Esc + "!\0", "").Replace(Esc + "F", "");
            string b = Esc + "E";
            Assert.Equal("H1\r\n" + b + b + "L1\r\nL2\r\nF\r\n" + b + "\f" + "H2\r\n" + b + "L3\r\nL4\r\nF\r\n" + b + "\f"
                + "H3\r\n" + b + "L5\r\n\r\nF\r\n" + b + "\f", text);
        }

        [Fact]
        public void PrintsABitmapAndAFile()
        {
            Stubs.Reset();
            string image = Path.Combine(Stubs.Dir, "mark.bmp");
            using (var bmp = new System.Drawing.Bitmap(2, 8))
            {
                // Column 0 is black and column 1 white on all eight rows.
                for (int y = 0; y < 8; y++) { bmp.SetPixel(0, y, System.Drawing.Color.Black); bmp.SetPixel(1, y, System.Drawing.Color.White); }
                bmp.Save(image, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            string raw = Path.Combine(Stubs.Dir, "raw.bin");
            File.WriteAllBytes(raw, new byte[] { 1, 2, 3 });
            var lp = new LinePrinter(Config(), "SerialPrinter");
            lp.Open();
            string start = Printed("com1");
            Assert.Equal(1, lp.Bitmap(1, 1, 1, image));        // one line high, one character wide, from column 1
            // WriteFile returns the 3 bytes it sent, which follow the image unchanged.
            Assert.Equal(3, lp.WriteFile(raw));
            lp.Close();
            // The expected image data is 16 bytes, eight NULs then four 0xff bytes and four NULs,
            // sent after Esc 3 NUL and Esc K and followed by CRLF and Esc 2.
            string columns = new string('\0', 8) + "\xff\xff\xff\xff\0\0\0\0";
            Assert.Equal(Esc + "3\0" + Esc + "K" + columns + "\r\n" + Esc + "2" + "\x01\x02\x03", Printed("com1").Substring(start.Length));
        }

        /// <summary>A network printer on loopback that answers every request with reply.</summary>
        static TcpListener Printer(string reply, List<byte> received)
        {
            // Port 0 lets the system choose a free port; tests read it back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // A background thread serves a single connection, so it never keeps the test process
            // alive.
            new Thread(() =>
            {
                try
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        var buf = new byte[256];
                        int n;
                        // Every read, not only the first, is recorded under the list's lock and
                        // answered with the same reply.
                        while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                        {
                            lock (received) received.AddRange(buf.Take(n));
                            var bytes = Encoding.ASCII.GetBytes(reply);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void QueriesThePrinter()
        {
            var received = new List<byte>();
            var listener = Printer("PAPER OUT", received);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var lp = new LinePrinter(Config(), "NetworkPrinter");
            // A PAPER OUT reply is reported as status 1, after the query sends the two bytes 27,
            // 118.
            Assert.Equal(new[] { 1 }, lp.GetStatus("127.0.0.1", port));
            lock (received) Assert.Equal(new byte[] { 27, 118 }, received);
            listener.Stop();

            listener = Printer("V1.2 64K", received = new List<byte>());
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.Equal("V1.2 64K", new LinePrinter(Config(), "NetworkPrinter").GetConfiguration("", port));    // the configured address
            // The configuration query sends 27, 99 and returns the reply text as it came.
            lock (received) Assert.Equal(new byte[] { 27, 99 }, received);
            listener.Stop();
        }

        [Fact]
        public void APrinterReplyRaisesAWarningOrCancels()
        {
            var received = new List<byte>();
            // Both conditions in one reply give two warnings: 1 for PAPER OUT and 2 for LOW
            // BATTERY, the code the IrDA test sees for LOW BATTERY alone.
            var listener = Printer("LOW BATTERY PAPER OUT", received);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var lp = new LinePrinter(Config(), "NetworkPrinter");
            var warnings = new List<int>();
            lp.WarningMessageEventEx += (s, e) => warnings.Add(e.ErrorCode);
            lp.Open("127.0.0.1", port);
            lp.WriteLn("x");
            // The reply arrives asynchronously, so the buffer is flushed again and again until a
            // warning has been raised or three seconds pass.
            Assert.True(SpinWait.SpinUntil(() => { lp.FlushBuffer(); return warnings.Count > 0; }, 3000));
            Assert.Contains(1, warnings);
            Assert.Contains(2, warnings);
            lp.Cancel();
            // After Cancel the job refuses further writes with -1.
            Assert.Equal(-1, lp.Write("y"));
            lp.Close();
            listener.Stop();
        }

        [Fact]
        public void PortOverridesFollowThePortType()
        {
            Stubs.Reset();
            var lp = new LinePrinter(Config(), "SerialPrinter");
            lp.Open("COM2:");                                    // a COM port takes another COM port
            lp.WriteLn("two");
            lp.Close();
            // The COM2: override sends output to com2 instead of the configured port.
            Assert.EndsWith("two\r\n", Printed("com2"));
            // A second override argument of 10 or 70000 makes Open throw, each with its own error
            // code.
            var e = Assert.Throws<LinePrinterException>(() => new LinePrinter(Config(), "SerialPrinter").Open("COM2:", 10));
            Assert.Equal(-2147221417, e.ErrorCode);
            e = Assert.Throws<LinePrinterException>(() => new LinePrinter(Config(), "SerialPrinter").Open("COM2:", 70000));
            Assert.Equal(-2147221454, e.ErrorCode);
            // Closes the shared engine, since the two failed opens were never closed.
            new LinePrinter().Close();
            lp = new LinePrinter(Config(), "FilePrinter");
            lp.Open("COM2:", 10);                                // a file printer ignores overrides
            lp.Close();
            Assert.True(File.Exists(Path.Combine(Stubs.Dir, "printer.prn")));
        }

        [Fact]
        public void AConfiguredAddressNamesThePort()
        {
            Stubs.Reset();
            var received = new List<byte>();
            var listener = Printer("", received);
            string config = Config();
            // The serial entry gains ADDRESS="COM4:" and the network entry's address and port
            // become one ADDRESS of host:port pointing at the loopback listener.
            File.WriteAllText(config, File.ReadAllText(config).Replace("<Serial ", "<Serial ADDRESS=\"COM4:\" ")
                .Replace("IPADDRESS=\"127.0.0.1\" IPPORT=\"9100\"", "ADDRESS=\"127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "\""));
            var lp = new LinePrinter(config, "SerialPrinter");
            lp.Open();
            lp.WriteLn("four");
            lp.Close();
            Assert.EndsWith("four\r\n", Printed("com4"));
            lp = new LinePrinter(config, "NetworkPrinter");
            lp.Open();
            lp.Write("net");
            lp.Close();
            // The listener records on its own thread, so the test waits for the bytes to arrive.
            Assert.True(SpinWait.SpinUntil(() => { lock (received) return Encoding.ASCII.GetString(received.ToArray()).Contains("net"); }, 3000));
            listener.Stop();
        }

        /// <summary>A job with bold and a form feed; returns what a printer with no init sequence receives.</summary>
        static string PrintBoldAndFormFeed(LinePrinter lp)
        {
            lp.Open();
            lp.BoldOn(); lp.Write("B"); lp.BoldOff();
            lp.NewLine();
            lp.FormFeed();
            lp.Close();
            // The expected text opens with the reset run Esc F, Esc ! NUL, Esc F and repeats it
            // before the form feed.
            return Esc + "F" + Esc + "!\0" + Esc + "F" + Esc + "E" + "B" + Esc + "F" + "\r\n" + Esc + "F" + Esc + "!\0" + Esc + "F" + "\f";
        }

        [Fact]
        public void PrintsThroughTheNPCPDriverAndReleasesIt()
        {
            Stubs.Reset();
            var lp = new LinePrinter(Config(), "NpcpPrinter");
            // The NPCP printer's output is read from npc1.
            Assert.Equal(PrintBoldAndFormFeed(lp), Printed("npc1"));
            int other = SerialPort.RegisterDevice("NPC", 1, "other.dll", 0);     // the job released the driver's name
            lp = new LinePrinter(Config(), "NpcpPrinter");
            // With NPC 1 now held by other.dll, Open fails with a configuration error rather than
            // a printer error.
            var e = Assert.Throws<LinePrinterException>(() => lp.Open());
            Assert.Equal((LinePrinterException.ErrorTypes.CONFIG_ERROR, -2147220221), (e.ErrorType, e.ErrorCode));
            lp.Close();
            // Deregistering frees the name again for the next NPCP test.
            SerialPort.DeregisterDevice(other);
        }

        [Fact]
        public void AnNPCPStatusWarnsOrEndsTheJob()
        {
            Stubs.Reset();
            var lp = new LinePrinter(Config(), "NpcpPrinter");
            var warnings = new List<int>();
            lp.WarningMessageEventEx += (s, e) => warnings.Add(e.ErrorCode);
            lp.Open();
            Stubs.Set("npc1.status", 223);                        // paper out, non-fatal
            lp.WriteLn("x");
            // Writes while status 223 is set raise only this warning code.
            Assert.Equal(new[] { 223 }, warnings.Distinct());
            // After ChangeWarning2Error the same non-fatal status makes the next write throw, with
            // the status name and the failing call in the message.
            NPCPPrint.ChangeWarning2Error();
            var error = Assert.Throws<LinePrinterException>(() => lp.WriteLn("y"));
            Assert.StartsWith("NPCP ERROR: 223 (Paper Out, non-fatal) in ", error.Message);
            lp.Close();

            Stubs.Set("npc1.status", 222);                        // head jam, fatal
            lp = new LinePrinter(Config(), "NpcpPrinter");
            // A fatal status fails Open itself with a PRINTER_ERROR carrying the status code.
            error = Assert.Throws<LinePrinterException>(() => lp.Open());
            Assert.Equal((LinePrinterException.ErrorTypes.PRINTER_ERROR, 222, "NPCP ERROR: 222 (Head Jam, fatal) in Open"), (error.ErrorType, error.ErrorCode, error.Message));
            lp.Close();
        }

        [Fact]
        public void PrintsToAnInfraredPrinterInRange()
        {
            Stubs.Reset();
            var lp = new LinePrinter(Config(), "IrDAPrinter");
            var e = Assert.Throws<LinePrinterException>(() => lp.Open());
            // With no infrared device listed, Open fails with an IRDA ERROR naming the failing
            // call.
            Assert.Equal("IRDA ERROR: -2147220223 in Open", e.Message);
            Assert.False(LinePrinter.StillPrinting);            // no job is left running
            lp.Close();

            // The irda value lists one device, 0000abcd, whose replies come from its .in file and
            // whose output is read from irda-0000abcd.
            Stubs.Set("irda", "0000abcd Printer");
            File.WriteAllText(Path.Combine(Stubs.Dir, "irda-0000abcd.in"), "LOW BATTERY");
            lp = new LinePrinter(Config(), "IrDAPrinter");
            var warnings = new List<int>();
            lp.WarningMessageEventEx += (s, a) => warnings.Add(a.ErrorCode);
            Assert.Equal(PrintBoldAndFormFeed(lp), Printed("irda-0000abcd"));
            Assert.Equal(new[] { 2 }, warnings);                 // the printer's reply
        }

        [Fact]
        public void AConfigurationErrorIsALinePrinterException()
        {
            // An unknown printer name fails at Open with code -2147220222.
            var e = Assert.Throws<LinePrinterException>(() => new LinePrinter(Config(), "NoSuchPrinter").Open());
            Assert.Equal((LinePrinterException.ErrorTypes.CONFIG_ERROR, -2147220222), (e.ErrorType, e.ErrorCode));
            e = Assert.Throws<LinePrinterException>(() => LinePrinter.EnumeratePrinters(Path.Combine(Stubs.Dir, "missing.xml")));
            Assert.Equal(LinePrinterException.ErrorTypes.CONFIG_ERROR, e.ErrorType);
            string config = Config();
            // Removing the format version makes the file fail with the same code as an unknown
            // printer.
            File.WriteAllText(config, File.ReadAllText(config).Replace("FormatVersion = 1.0", ""));
            e = Assert.Throws<LinePrinterException>(() => new LinePrinter(config, "FilePrinter").Open());
            Assert.Equal((LinePrinterException.ErrorTypes.CONFIG_ERROR, -2147220222), (e.ErrorType, e.ErrorCode));
        }
    }

    public class SerialPortTests
    {
        [Fact]
        public void TheWrappersDriveTheDevicePort()
        {
            Stubs.Reset();
            File.WriteAllText(Path.Combine(Stubs.Dir, "com3.in"), "OK");
            // COM3: output lands in com3 in Stubs.Dir and reads come from com3.in, here the text
            // OK.
            int h = SerialPort.CreateFile("COM3:", SerialPort.DWDESIREDACCESS_VALUES.GENERIC_READ | SerialPort.DWDESIREDACCESS_VALUES.GENERIC_WRITE,
                0, 0, SerialPort.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, 0, 0);
            var dcb = new SerialPort.DCB();
            SerialPort.GetCommState(h, ref dcb);
            dcb.BaudRate = 19200;
            // The setter returns the flag's previous value, Off.
            Assert.Equal(SerialPort.DCBFlagsOnOffValues.Off, SerialPort.SetDCBFlagsfOutxCtsFlow(ref dcb, SerialPort.DCBFlagsOnOffValues.On));
            SerialPort.SetDCBFlagsfRTSControl(ref dcb, SerialPort.DCBFlagsRTSValues.RTS_CONTROL_HANDSHAKE);
            SerialPort.SetCommState(h, ref dcb);
            var back = new SerialPort.DCB();
            SerialPort.GetCommState(h, ref back);
            // In the Win32 DCB layout fOutxCtsFlow is bit 0x04 of the first flags byte, and
            // fRtsControl is the two-bit field 0x30 of the second, where handshake reads 0x20.
            Assert.Equal((19200, (byte)0x04, (byte)0x20), (back.BaudRate, (byte)(back.Flags1 & 0x04), (byte)(back.Flags2 & 0x30)));
            var timeouts = new SerialPort.COMMTIMEOUTS { ReadTotalTimeoutConstant = 25 };
            SerialPort.SetCommTimeouts(h, ref timeouts);
            SerialPort.GetCommTimeouts(h, ref timeouts);
            Assert.Equal(25, timeouts.ReadTotalTimeoutConstant);
            SerialPort.EscapeCommFunction(h, SerialPort.EscapeCommFunctionFlags.SETDTR);
            int n = 0;
            // Both bytes are written, giving the PQ found in com3 after the close.
            SerialPort.WriteFile(h, new byte[] { 0x50, 0x51 }, 2, ref n, 0);
            Assert.Equal(2, n);
            var buf = new byte[8];
            // Reading one byte takes the O of OK, so GetRawCommResponse then returns the one byte
            // left, K.
            SerialPort.ReadFile(h, buf, 1, ref n, 0);
            int size = buf.Length;
            SerialPort.GetRawCommResponse(h, buf, ref size);
            Assert.Equal((1, 1, (byte)'K'), (n, size, buf[0]));
            SerialPort.CloseHandle(h);
            Assert.Equal("PQ", File.ReadAllText(Path.Combine(Stubs.Dir, "com3")));
            // A second close of the same handle fails with error 6 and names CloseHandle as the
            // failing method.
            var e = Assert.Throws<SerialPortException>(() => SerialPort.CloseHandle(h));
            Assert.Equal((6, SerialPort.MethodIdentification.CloseHandle), (e.ErrorCode, e.MethodId));
        }
    }
}
