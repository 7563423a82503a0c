/* Stand-in for the device's scanner DLL (ITCScan.dll). Two ports: 1 "Internal" (an imager,
   enabled) and 2 "External" (a ring scanner, disabled); a reader opened on "All" sees both.
   Barcodes arrive as lines appended to the state file scanner.in, which every open reader
   follows from the end it found at its open:
     READ <port> <symbology id> <data>    a barcode read on that port
     ERROR <code>                         a read error
     NOTIFY <port> <state>                a port notice (state 1 disabled, 2 enabled, 3 inoperative)
   Configuration values are kept by group and function id, as the commands [GID, FID, value...]
   that set them; status commands likewise. A disabled scanner (config 0x70/0x41 not 1) reads
   nothing: the scans fed to it are dropped. */
#include "stub.h"
#include <ctype.h>
#include <pthread.h>
#include <stdint.h>

#define MAXREADERS 16
#define MAXMSG 32
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERR_BAD_HANDLE (-2)
#define ERR_BAD_ARG (-3)
#define ERR_NO_DEVICE (-4)

typedef struct { int type, port, symbology, code, length; char data[4096]; } Message;
typedef struct { int open, closed, first_port, last_port; unsigned size; long offset; int next_port; Message msgs[MAXMSG]; int nmsg; } Reader;
typedef struct { unsigned char cmd[260]; int size; } Setting;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Reader readers[MAXREADERS + 1];
static Setting config[256], status[64];
static int nconfig, nstatus;
static struct { const char *name; char type[64]; int state; } ports[3] = { { 0 }, { "Internal", "Imager", 2 }, { "External", "Ring Scanner", 1 } };
static const char *STATES[] = { "", "Disabled", "Enabled", "Inoperative" };
static const char *SYMBOLOGIES[] = { "Unknown", "Code 39", "Code 128", "EAN-13", "UPC-A", "QR Code", "PDF417", "Data Matrix", "Interleaved 2 of 5" };

static Reader *reader(int h) { return h > 0 && h <= MAXREADERS && readers[h].open ? &readers[h] : NULL; }
static int has_port(Reader *r, int port) { return r && port >= r->first_port && port <= r->last_port; }

static long feed_size(void)
{
    char path[4096];
    struct stat st;
    return stat(stub_path("scanner.in", path, sizeof path), &st) ? 0 : st.st_size;
}

int ITCSCAN_Open(int *handle, const char *device, unsigned size)
{
    int h, first, last;
    if (!strcmp(device, "All")) { first = 1; last = 2; }
    else if (!strcmp(device, "Internal")) first = last = 1;
    else if (!strcmp(device, "External")) first = last = 2;
    else return ERR_NO_DEVICE;
    pthread_mutex_lock(&lock);
    for (h = 1; h <= MAXREADERS && readers[h].open; h++) ;
    if (h > MAXREADERS) { pthread_mutex_unlock(&lock); return ERR_NO_DEVICE; }
    memset(&readers[h], 0, sizeof readers[h]);
    readers[h] = (Reader){ 1, 0, first, last, size, feed_size(), 0, { { 0 } }, 0 };
    *handle = h;
    pthread_mutex_unlock(&lock);
    return 0;
}

int ITCSCAN_Close(int handle)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    r->closed = 1; /* the reader's message loop sees it and ends */
    return 0;
}

static int scanner_enabled(void)
{
    int i;
    for (i = 0; i < nconfig; i++)
        if (config[i].cmd[0] == 0x70 && config[i].cmd[1] == 0x41) return config[i].cmd[2] == 1;
    return 0;
}

/* Reads the lines added to the feed since the last look; returns the next message for r. */
static int next_message(Reader *r, Message *m)
{
    char path[4096], line[4200];
    FILE *f = fopen(stub_path("scanner.in", path, sizeof path), "r");
    int found = 0;
    if (!f) return 0;
    fseek(f, r->offset, SEEK_SET);
    while (!found && fgets(line, sizeof line, f)) {
        size_t n = strlen(line);
        if (n == 0 || line[n - 1] != '\n') break; /* not complete yet */
        r->offset = ftell(f);
        line[--n] = 0;
        memset(m, 0, sizeof *m);
        if (sscanf(line, "READ %d %d %n", &m->port, &m->symbology, &m->length) == 2 && has_port(r, m->port)
            && ports[m->port].state == 2 && scanner_enabled()) {
            const char *data = line + m->length;
            m->length = (int)strlen(data);
            if ((unsigned)m->length > r->size) { m->type = 2; m->code = ERROR_INSUFFICIENT_BUFFER; }
            else { m->type = 1; memcpy(m->data, data, m->length); }
            found = 1;
        } else if (sscanf(line, "ERROR %i", &m->code) == 1) {
            m->type = 2;
            found = 1;
        } else if (sscanf(line, "NOTIFY %d %d", &m->port, &m->code) == 2 && has_port(r, m->port) && m->code >= 1 && m->code <= 3) {
            ports[m->port].state = m->code;
            m->type = 3;
            found = 1;
        }
    }
    fclose(f);
    return found;
}

/* Blocks until a message comes: 0 with its type and a token (or the error code), non-zero once
   the reader is closed. */
int ITCSCAN_GetBarcodeMessage(int handle, int *type, int *data)
{
    Reader *r = reader(handle);
    Message m;
    if (!r) return ERR_BAD_HANDLE;
    for (;;) {
        pthread_mutex_lock(&lock);
        if (r->closed || stub_host_exiting()) { r->open = 0; pthread_mutex_unlock(&lock); return 1; }
        if (next_message(r, &m)) {
            int slot = r->nmsg++ % MAXMSG;
            r->msgs[slot] = m;
            *type = m.type;
            *data = m.type == 2 ? m.code : handle << 16 | slot;
            pthread_mutex_unlock(&lock);
            return 0;
        }
        pthread_mutex_unlock(&lock);
        stub_sleep_ms(20);
    }
}

static Message *message(intptr_t token)
{
    Reader *r = &readers[(token >> 16) & 0xFF];
    return r->nmsg ? &r->msgs[token & 0xFFFF] : NULL;
}

int ITCSCAN_GetScannedDataValues(intptr_t token, unsigned char *buf, int *length, int *type, int *symbology,
                                 char *symbology_name, int *port, char *port_name, char *device_type)
{
    Message *m = message(token);
    if (!m || m->type != 1) return ERR_BAD_ARG;
    memcpy(buf, m->data, m->length);
    *length = m->length;
    *type = 0;
    *symbology = m->symbology;
    strcpy(symbology_name, SYMBOLOGIES[m->symbology > 0 && m->symbology < 9 ? m->symbology : 0]);
    *port = m->port;
    strcpy(port_name, ports[m->port].name);
    strcpy(device_type, ports[m->port].type);
    return 0;
}

int ITCSCAN_GetNotificationValues(intptr_t token, int *port, char *port_name, char *device_type, int *state, char *state_name)
{
    Message *m = message(token);
    if (!m || m->type != 3) return ERR_BAD_ARG;
    *port = m->port;
    strcpy(port_name, ports[m->port].name);
    strcpy(device_type, ports[m->port].type);
    *state = m->code;
    strcpy(state_name, STATES[m->code]);
    return 0;
}

int ITCSCAN_SetPostRead(int handle, int post_read)
{
    (void)post_read;
    return reader(handle) ? 0 : ERR_BAD_HANDLE;
}

int ITCSCAN_GetNumPorts(int handle, int *n)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    *n = r->last_port - r->first_port + 1;
    return 0;
}

int ITCSCAN_GetFirstPortID(int handle, int *port)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    *port = r->next_port = r->first_port;
    return 0;
}

/* 1 when there is no further port. */
int ITCSCAN_GetNextPortID(int handle, int *port)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    if (r->next_port < r->first_port || r->next_port >= r->last_port) return 0;   /* the port was the last one */
    *port = ++r->next_port;
    return 1;
}

int ITCSCAN_GetPortDetail(int handle, int port, char *device_type, char *port_name, int *state, char *state_name)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    if (!has_port(r, port)) return ERR_BAD_ARG;
    strcpy(device_type, ports[port].type);
    strcpy(port_name, ports[port].name);
    *state = ports[port].state;
    strcpy(state_name, STATES[ports[port].state]);
    return 0;
}

int ITCSCAN_SetPortState(int handle, int port, int state)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    if (!has_port(r, port) || state < 1 || state > 3) return ERR_BAD_ARG;
    ports[port].state = state;
    return 0;
}

int ITCSCAN_GetPortStateString(int handle, int port, int *state, char *state_name)
{
    char type[64], name[64];
    return ITCSCAN_GetPortDetail(handle, port, type, name, state, state_name);
}

int ITCSCAN_GetPortDeviceType(int handle, int port, char *device_type)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    if (!has_port(r, port)) return ERR_BAD_ARG;
    strcpy(device_type, ports[port].type);
    return 0;
}

int ITCSCAN_GetPortName(int handle, int port, char *port_name)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    if (!has_port(r, port)) return ERR_BAD_ARG;
    strcpy(port_name, ports[port].name);
    return 0;
}

int ITCSCAN_SetPortDeviceType(int handle, int port, const char *device_type)
{
    Reader *r = reader(handle);
    if (!r) return ERR_BAD_HANDLE;
    if (!has_port(r, port) || !*device_type) return ERR_BAD_ARG;
    snprintf(ports[port].type, sizeof ports[port].type, "%s", device_type);
    return 0;
}

/* Stores the command [GID, FID, value...] under its GID and FID. */
static int store(Setting *table, int *n, int max, int handle, const unsigned char *cmd, int size)
{
    int i;
    if (!reader(handle)) return ERR_BAD_HANDLE;
    if (size < 3 || size > 260) return ERR_BAD_ARG;
    for (i = 0; i < *n && (table[i].cmd[0] != cmd[0] || table[i].cmd[1] != cmd[1]); i++) ;
    if (i == *n) { if (*n == max) return ERROR_INSUFFICIENT_BUFFER; (*n)++; }
    memcpy(table[i].cmd, cmd, size);
    table[i].size = size;
    return 0;
}

/* Answers [GID, FID] with the stored command (value 0 when it was never set), if it fits the
   caller's buffer. */
static int fetch(Setting *table, int n, int handle, const unsigned char *cmd, int size, unsigned char *reply, int *reply_size)
{
    int i;
    Setting none = { { cmd[0], cmd[1], 0 }, 3 }, *s = &none;
    if (!reader(handle)) return ERR_BAD_HANDLE;
    if (size < 2) return ERR_BAD_ARG;
    for (i = 0; i < n; i++) if (table[i].cmd[0] == cmd[0] && table[i].cmd[1] == cmd[1]) s = &table[i];
    if (*reply_size < s->size) { *reply_size = s->size; return ERROR_INSUFFICIENT_BUFFER; }
    memcpy(reply, s->cmd, s->size);
    *reply_size = s->size;
    return 0;
}

int ITCSCAN_SetConfigInfo(int handle, const unsigned char *cmd, int size) { return store(config, &nconfig, 256, handle, cmd, size); }
int ITCSCAN_GetConfigInfo(int handle, const unsigned char *cmd, int size, unsigned char *reply, int *reply_size)
{
    return fetch(config, nconfig, handle, cmd, size, reply, reply_size);
}
int ITCSCAN_ControlCommandSettings(int handle, const unsigned char *cmd, int size) { return store(status, &nstatus, 64, handle, cmd, size); }
int ITCSCAN_StatusReadCommand(int handle, const unsigned char *cmd, int size, unsigned char *reply, int *reply_size)
{
    return fetch(status, nstatus, handle, cmd, size, reply, reply_size);
}
