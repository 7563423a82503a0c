// Replacement for the Compact Framework's System.Net.IrDA as 010's print engine calls it, over a
// stand-in infrared link. The devices in range are the lines of $DEVICE_STUB_DIR/irda, each
// "<device id, 8 hex digits> <name>". A connection to one writes to $DEVICE_STUB_DIR/irda-<id>: a
// file that collects what is written (what the printer would receive), or a symlink to a tty that a
// run reads and answers on. From a plain file, replies are read from irda-<id>.in.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.Net.Sockets
{
    public class IrDADeviceInfo
    {
        internal IrDADeviceInfo(uint id, string name)
        {
            DeviceID = BitConverter.GetBytes(id);
            DeviceName = name;
        }

        public byte[] DeviceID { get; private set; }

        public string DeviceName { get; private set; }
    }

    /// <summary>
    /// AddressFamily is not overridden in this stub, so reading it throws NotImplementedException
    /// as EndPoint's does. The Compact Framework's IrDAEndPoint gives AddressFamily.Irda.
    /// </summary>
    public class IrDAEndPoint : EndPoint
    {
        public IrDAEndPoint(byte[] irdaDeviceID, string serviceName)
        {
            DeviceID = irdaDeviceID;
            ServiceName = serviceName;
        }

        public byte[] DeviceID { get; set; }

        public string ServiceName { get; set; }
    }

    public class IrDAClient
    {
        private LinkStream link;

        public IrDADeviceInfo[] DiscoverDevices(int maxDevices)
        {
            List<IrDADeviceInfo> found = new List<IrDADeviceInfo>();
            string file = Path.Combine(LinkStream.Dir, "irda");
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                if (parts[0].Length > 0 && found.Count < maxDevices)
                    found.Add(new IrDADeviceInfo(Convert.ToUInt32(parts[0], 16), parts.Length > 1 ? parts[1] : ""));
            }
            return found.ToArray();
        }

        /// <summary>Fails as a timed-out connection when the device is no longer in range.</summary>
        public void Connect(IrDAEndPoint remoteEP)
        {
            // Only the device id picks the link, and the endpoint's ServiceName is ignored. The
            // Compact Framework instead connects to that named service on the device.
            uint id = BitConverter.ToUInt32(remoteEP.DeviceID, 0);
            if (!Array.Exists(DiscoverDevices(int.MaxValue), d => BitConverter.ToUInt32(d.DeviceID, 0) == id))
                throw new SocketException(10060);
            link = new LinkStream(Path.Combine(LinkStream.Dir, "irda-" + id.ToString("x8")));
        }

        public Stream GetStream()
        {
            if (link == null) throw new InvalidOperationException("The client is not connected.");
            return link;
        }

        public void Close()
        {
            if (link != null) link.Close();
            link = null;
        }
    }

    /// <summary>
    /// The link's data: writes go out at once; a read returns what has arrived, waiting up to
    /// ReadTimeout, and fails as a network stream does when nothing comes.
    /// </summary>
    internal class LinkStream : Stream
    {
        const int O_RDWR = 2, O_CREAT = 0x40, O_NOCTTY = 0x100, O_APPEND = 0x400, O_NONBLOCK = 0x800, EAGAIN = 11;

        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags, int mode);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern int isatty(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        private readonly string path;
        private readonly bool tty;
        private int fd;
        private long inOffset;

        internal static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR");
                return string.IsNullOrEmpty(dir) ? "/tmp/device-stubs" : dir;
            }
        }

        internal LinkStream(string path)
        {
            this.path = path;
            Directory.CreateDirectory(Dir);
            fd = open(path, O_RDWR | O_CREAT | O_NOCTTY | O_APPEND | O_NONBLOCK, Convert.ToInt32("666", 8));
            if (fd < 0) throw new SocketException(10061);
            tty = isatty(fd) == 1;
            ReadTimeout = Timeout.Infinite;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanTimeout { get { return true; } }
        public override int ReadTimeout { get; set; }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Flush() { }

        public override void Write(byte[] buffer, int offset, int count)
        {
            int done = 0;
            while (done < count)
            {
                byte[] rest = new byte[count - done];
                Array.Copy(buffer, offset + done, rest, 0, rest.Length);
                long n = (long)write(fd, rest, (IntPtr)rest.Length);
                if (n > 0) done += (int)n;
                else if (Marshal.GetLastWin32Error() == EAGAIN) Thread.Sleep(5);     // a full tty
                else throw new IOException("The infrared link failed.");
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] chunk = new byte[count];
            for (int waited = 0; ; waited += 10)
            {
                int n = 0;
                if (tty)
                {
                    n = Math.Max(0, (int)(long)read(fd, chunk, (IntPtr)count));
                }
                else if (File.Exists(path + ".in"))
                {
                    using (FileStream replies = new FileStream(path + ".in", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        replies.Position = Math.Min(inOffset, replies.Length);
                        n = replies.Read(chunk, 0, count);
                        inOffset += n;
                    }
                }
                if (n > 0)
                {
                    Array.Copy(chunk, 0, buffer, offset, n);
                    return n;
                }
                if (ReadTimeout != Timeout.Infinite && waited >= ReadTimeout) throw new IOException("No data within the read timeout.");
                Thread.Sleep(10);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (fd >= 0) close(fd);
            fd = -1;
            base.Dispose(disposing);
        }
    }
}
