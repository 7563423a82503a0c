// Replacement for OpenNETCF.IO.Serial as 014 calls it: a serial port that reads and watches the
// device itself, because Mono's System.IO.Ports.SerialPort raises no events and cannot open a pty.
// The modem lines come from the device (TIOCMGET); a pty has none, so for a stand-in dock they come
// from the file $DEVICE_STUB_DIR/<port name>.lines, which names the lines that are high
// ("DSR", "CTS", "RLSD"). Opening applies the port settings to the tty; a port that cannot be
// opened or set throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;

namespace OpenNETCF.IO.Serial
{
    public enum BaudRates
    {
        CBR_110 = 110, CBR_300 = 300, CBR_600 = 600, CBR_1200 = 1200, CBR_2400 = 2400, CBR_4800 = 4800,
        CBR_9600 = 9600, CBR_14400 = 14400, CBR_19200 = 19200, CBR_38400 = 38400, CBR_57600 = 57600, CBR_115200 = 115200
    }

    public class BasicPortSettings
    {
        public BaudRates BaudRate = BaudRates.CBR_19200;
        public byte ByteSize = 8;
        public Parity Parity = Parity.None;
        public StopBits StopBits = StopBits.One;
    }

    public class Port : IDisposable
    {
        public delegate void CommEvent();
        public delegate void CommChangeEvent(bool NewState);
        public delegate void CommErrorEvent(string Description);

        public event CommEvent DataReceived;
        public event CommEvent TxDone;
        /// <summary>
        /// FlagCharReceived and PowerEvent are never raised in this stub. OpenNETCF's Port raises
        /// them on the EV_RXFLAG and EV_POWER comm events.
        /// </summary>
        public event CommEvent FlagCharReceived;
        public event CommEvent PowerEvent;
        public event CommChangeEvent DSRChange;
        public event CommChangeEvent CTSChange;
        public event CommChangeEvent RLSDChange;
        public event CommErrorEvent OnError;

        const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800, POLLIN = 1, TIOCMGET = 0x5415;
        const int TIOCM_CTS = 0x020, TIOCM_CAR = 0x040, TIOCM_DSR = 0x100, TCSANOW = 0;
        const uint CSIZE = 0x30, CSTOPB = 0x40, PARENB = 0x100, PARODD = 0x200, CMSPAR = 0x40000000;

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd { public int fd; public short events; public short revents; }

        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, uint nfds, int timeout);
        [DllImport("libc", SetLastError = true)] static extern int ioctl(int fd, int request, ref int bits);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int cfsetspeed(byte[] termios, uint speed);

        private readonly BasicPortSettings settings;
        private readonly List<byte> input = new List<byte>();
        private int fd = -1;
        private Thread watcher;
        private volatile bool watching;
        private int lines;

        public Port(string PortName, BasicPortSettings InitialSettings)
        {
            this.PortName = PortName;
            settings = InitialSettings;
        }

        public string PortName { get; private set; }

        public bool IsOpen { get { return fd >= 0; } }

        public bool Open()
        {
            if (IsOpen) return true;
            fd = open(PortName, O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (fd < 0) throw new IOException("Cannot open " + PortName + " (errno " + Marshal.GetLastWin32Error() + ")");
            ApplySettings();
            lines = ReadLines();
            watching = true;
            watcher = new Thread(Watch) { IsBackground = true, Name = "Port " + PortName };
            watcher.Start();
            return true;
        }

        public bool Close()
        {
            if (!IsOpen) return false;
            watching = false;
            if (watcher != null && watcher != Thread.CurrentThread) watcher.Join(1000);
            close(fd);
            fd = -1;
            return true;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>Sets the tty's speed, byte size, parity and stop bits (glibc's termios: c_cflag at byte 8).</summary>
        private void ApplySettings()
        {
            byte[] termios = new byte[64];
            if (tcgetattr(fd, termios) != 0) return;                // not a tty
            uint cflag = BitConverter.ToUInt32(termios, 8) & ~(CSIZE | CSTOPB | PARENB | PARODD | CMSPAR);
            cflag |= ((uint)(settings.ByteSize - 5) << 4) & CSIZE;   // CS5 to CS8
            if (settings.StopBits == StopBits.Two) cflag |= CSTOPB;
            if (settings.Parity != Parity.None) cflag |= PARENB;
            if (settings.Parity == Parity.Odd || settings.Parity == Parity.Mark) cflag |= PARODD;
            if (settings.Parity == Parity.Mark || settings.Parity == Parity.Space) cflag |= CMSPAR;
            Array.Copy(BitConverter.GetBytes(cflag), 0, termios, 8, 4);
            if (cfsetspeed(termios, (uint)settings.BaudRate) != 0 || tcsetattr(fd, TCSANOW, termios) != 0)
            {
                int error = Marshal.GetLastWin32Error();
                close(fd);
                fd = -1;
                throw new IOException("Cannot set " + PortName + " to " + settings.BaudRate + " (errno " + error + ")");
            }
        }

        /// <summary>The bytes received since the last read.</summary>
        public byte[] Input
        {
            get
            {
                lock (input)
                {
                    byte[] bytes = input.ToArray();
                    input.Clear();
                    return bytes;
                }
            }
        }

        public byte[] Output
        {
            set
            {
                if (!IsOpen) throw new InvalidOperationException(PortName + " is not open");
                int done = 0;
                while (done < value.Length)
                {
                    byte[] rest = new byte[value.Length - done];
                    Array.Copy(value, done, rest, 0, rest.Length);
                    long n = (long)write(fd, rest, (IntPtr)rest.Length);
                    if (n < 0)
                    {
                        Error("Write to " + PortName + " failed (errno " + Marshal.GetLastWin32Error() + ")");
                        return;
                    }
                    done += (int)n;
                }
                // TxDone fires here as soon as write has taken every byte. OpenNETCF raises it on
                // EV_TXEMPTY, once the transmit buffer has emptied.
                if (TxDone != null) TxDone();
            }
        }

        /// <summary>Waits for data and watches the modem lines until the port is closed.</summary>
        private void Watch()
        {
            byte[] buf = new byte[256];
            while (watching)
            {
                PollFd p = new PollFd { fd = fd, events = POLLIN };
                if (poll(ref p, 1, 50) > 0 && (p.revents & POLLIN) != 0)
                {
                    long n = (long)read(fd, buf, (IntPtr)buf.Length);
                    if (n > 0)
                    {
                        lock (input)
                        {
                            for (int i = 0; i < n; i++) input.Add(buf[i]);
                        }
                        if (DataReceived != null) DataReceived();
                    }
                    else
                    {
                        Thread.Sleep(50);   // the other side of a pty has closed
                    }
                }
                int now = ReadLines();
                int changed = now ^ lines;
                lines = now;
                if ((changed & TIOCM_DSR) != 0 && DSRChange != null) DSRChange((now & TIOCM_DSR) != 0);
                if ((changed & TIOCM_CTS) != 0 && CTSChange != null) CTSChange((now & TIOCM_CTS) != 0);
                if ((changed & TIOCM_CAR) != 0 && RLSDChange != null) RLSDChange((now & TIOCM_CAR) != 0);
            }
        }

        private int ReadLines()
        {
            int bits = 0;
            if (ioctl(fd, TIOCMGET, ref bits) == 0) return bits;
            string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR");
            string file = Path.Combine(string.IsNullOrEmpty(dir) ? "/tmp/device-stubs" : dir, Path.GetFileName(PortName) + ".lines");
            string text = File.Exists(file) ? File.ReadAllText(file).ToUpperInvariant() : "";
            return (text.Contains("DSR") ? TIOCM_DSR : 0) | (text.Contains("CTS") ? TIOCM_CTS : 0) | (text.Contains("RLSD") ? TIOCM_CAR : 0);
        }

        private void Error(string description)
        {
            if (OnError != null) OnError(description);
        }
    }
}
