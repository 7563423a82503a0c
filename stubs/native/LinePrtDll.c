/* Stand-in for the device's LinePrtDll.dll: the serial port calls of 010's SerialPort.
   A device port name such as "COM1:" maps to $DEVICE_STUB_DIR/com1: a file that collects what is
   written (what the printer would receive), or a symlink to a tty (a pty) that a run or a test
   reads and answers on. From a plain file, replies are read from com1.in. DCB and timeouts are
   kept per handle. The device-manager calls keep a table of registered devices: a registered
   driver, such as NPCP's "NPC1:", is opened like a port ($DEVICE_STUB_DIR/npc1 takes its writes),
   and its DeviceIoControl answers with the status code in npc1.status (none or 0: no error). */
#include "stub.h"
#include <ctype.h>
#include <fcntl.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_DEVICE_IN_USE 2404
#define MAXHANDLES 16

typedef struct { int timeouts[5]; } COMMTIMEOUTS;
typedef struct {
    int DCBlength, BaudRate;
    unsigned char Flags1, Flags2;
    unsigned short fdummy2, wReserved, XonLim, XoffLim;
    unsigned char ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    unsigned short wReserved1;
} DCB;

static struct { int open, fd, tty; long in_offset; char in[4200]; DCB dcb; COMMTIMEOUTS timeouts; } ports[MAXHANDLES];
static struct { int used; char type[16], module[256]; int index; } devices[MAXHANDLES];

static int fail(int code) { errno = code; return 0; }
static int ok(int value) { errno = 0; return value; }
static int valid(int h) { return h > 0 && h < MAXHANDLES && ports[h].open; }

/* The name of a registered device, "NPC1", lower-cased: its state files' name. */
static void device_name(int h, char *out, size_t size)
{
    snprintf(out, size, "%s%d", devices[h].type, devices[h].index);
    for (; *out; out++) *out = (char)tolower((unsigned char)*out);
}

static int registered(const char *name)
{
    char dev[32];
    int h;
    for (h = 1; h < MAXHANDLES; h++) {
        device_name(h, dev, sizeof dev - 1);
        if (devices[h].used && !strcasecmp(strcat(dev, ":"), name)) return 1;
    }
    return 0;
}

/* "COM1:" or a registered "NPC1:" -> $DEVICE_STUB_DIR/com1; any other name is a path (backslashes
   become slashes). */
static void device_path(const char *name, char *path, size_t size)
{
    char port[16];
    int n = 0;
    if ((!strncasecmp(name, "COM", 3) && isdigit((unsigned char)name[3])) || registered(name)) {
        while (name[n] && name[n] != ':' && n < 15) { port[n] = (char)tolower((unsigned char)name[n]); n++; }
        port[n] = 0;
        stub_path(port, path, size);
    } else {
        char *p;
        snprintf(path, size, "%s", name);
        for (p = path; *p; p++) if (*p == '\\') *p = '/';
    }
}

int CreateFile_Interop(const char *name, int access, int share, int security, int disposition, int flags, int templ)
{
    char path[4096];
    int h, fd;
    (void)access; (void)share; (void)security; (void)disposition; (void)flags; (void)templ;
    for (h = 1; h < MAXHANDLES && ports[h].open; h++) ;
    if (h == MAXHANDLES) { errno = 4; return -1; } /* ERROR_TOO_MANY_OPEN_FILES */
    device_path(name, path, sizeof path);
    if ((fd = open(path, O_RDWR | O_CREAT | O_NOCTTY, 0666)) < 0) { errno = ERROR_FILE_NOT_FOUND; return -1; }
    memset(&ports[h], 0, sizeof ports[h]);
    ports[h].open = 1;
    ports[h].fd = fd;
    ports[h].tty = isatty(fd);
    if (ports[h].tty) fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) | O_NONBLOCK);
    else lseek(fd, 0, SEEK_END);
    snprintf(ports[h].in, sizeof ports[h].in, "%s.in", path);
    ports[h].dcb.BaudRate = 9600;
    ports[h].dcb.ByteSize = 8;
    ports[h].dcb.DCBlength = sizeof(DCB);
    errno = 0;
    return h;
}

int CloseHandle_Interop(int h)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    close(ports[h].fd);
    ports[h].open = 0;
    return ok(1);
}

int SetCommState_Interop(int h, DCB *dcb)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    if (dcb->BaudRate <= 0 || dcb->ByteSize < 5 || dcb->ByteSize > 8 || dcb->Parity > 4 || dcb->StopBits > 2)
        return fail(ERROR_INVALID_PARAMETER);
    ports[h].dcb = *dcb;
    return ok(1);
}

int GetCommState_Interop(int h, DCB *dcb)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    *dcb = ports[h].dcb;
    return ok(1);
}

int SetCommTimeouts_Interop(int h, COMMTIMEOUTS *t)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    ports[h].timeouts = *t;
    return ok(1);
}

int GetCommTimeouts_Interop(int h, COMMTIMEOUTS *t)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    *t = ports[h].timeouts;
    return ok(1);
}

/* Functions 1 to 9 (SETRTS 3, CLRRTS 4, SETDTR 5, CLRDTR 6, ...) are accepted; nothing reads the lines. */
int EscapeCommFunction_Interop(int h, int function)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    if (function < 1 || function > 9) return fail(ERROR_INVALID_PARAMETER);
    return ok(1);
}

int WriteFile_Interop(int h, const unsigned char *buf, int n, int *written, int overlapped)
{
    int done = 0, r;
    (void)overlapped;
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    while (done < n) {
        r = (int)write(ports[h].fd, buf + done, n - done);
        if (r < 0 && errno == EAGAIN) { stub_sleep_ms(5); continue; }
        if (r < 0) { *written = done; return fail(errno); }
        done += r;
    }
    *written = done;
    return ok(1);
}

/* Returns what the printer has sent, without waiting beyond the port's read timeouts. */
int ReadFile_Interop(int h, unsigned char *buf, int n, int *nread, int overlapped)
{
    long waited = 0, limit;
    int r = 0;
    (void)overlapped;
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    limit = ports[h].timeouts.timeouts[2] + (long)ports[h].timeouts.timeouts[1] * n;
    if (ports[h].tty) {
        while ((r = (int)read(ports[h].fd, buf, n)) < 0 && errno == EAGAIN && waited < limit) { stub_sleep_ms(10); waited += 10; }
        if (r < 0) r = 0;
    } else {
        FILE *f = fopen(ports[h].in, "rb");
        if (f) {
            fseek(f, ports[h].in_offset, SEEK_SET);
            r = (int)fread(buf, 1, n, f);
            ports[h].in_offset += r;
            fclose(f);
        }
    }
    *nread = r;
    return ok(1);
}

int GetRawCommResponse_Interop(int h, unsigned char *buf, int *size)
{
    int n = 0;
    if (!ReadFile_Interop(h, buf, *size, &n, 0)) return 0;
    *size = n;
    return ok(1);
}

/* Device manager: strings are UTF-16 (the imports declare CharSet.Unicode). */
static void narrow(const unsigned short *w, char *out, size_t size)
{
    size_t n = 0;
    for (; w && *w && n + 1 < size; w++) out[n++] = *w < 0x80 ? (char)*w : '?';
    out[n] = 0;
}

int RegisterDevice_Interop(const unsigned short *type, int index, const unsigned short *module, int info)
{
    char name[32];
    int h;
    (void)info;
    if (!type || !module || index < 0 || index > 9) return fail(ERROR_INVALID_PARAMETER);
    for (h = 1; h < MAXHANDLES && devices[h].used; h++) ;
    if (h == MAXHANDLES) return fail(ERROR_INVALID_PARAMETER);
    narrow(type, devices[h].type, sizeof devices[h].type);
    snprintf(name, sizeof name, "%s%d:", devices[h].type, index);
    if (registered(name)) return fail(ERROR_DEVICE_IN_USE);
    devices[h].used = 1;
    devices[h].index = index;
    narrow(module, devices[h].module, sizeof devices[h].module);
    stub_log("devices.log", "register %d %s%d %s", h, devices[h].type, index, devices[h].module);
    return ok(h);
}

int DeviceIoControl_Interop(int h, int code, const unsigned short *in, int in_size, int *out, int out_size, int *returned, void *overlapped)
{
    char text[256], status[64];
    (void)out_size; (void)overlapped;
    if (h <= 0 || h >= MAXHANDLES || !devices[h].used) return fail(ERROR_INVALID_HANDLE);
    narrow(in, text, sizeof text);
    stub_log("devices.log", "ioctl %d 0x%x %d %s", h, code, in_size, text);
    device_name(h, status, sizeof status - 8);
    *out = (int)stub_read_int(strcat(status, ".status"), 0);
    *returned = sizeof(int);
    return ok(1);
}

int DeregisterDevice_Interop(int h)
{
    if (h <= 0 || h >= MAXHANDLES || !devices[h].used) return fail(ERROR_INVALID_HANDLE);
    devices[h].used = 0;
    stub_log("devices.log", "deregister %d", h);
    return ok(1);
}
