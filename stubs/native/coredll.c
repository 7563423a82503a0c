/* Stand-in for the device's coredll.dll (also reached as Coredll.dll): the system calls that the
   libraries and programs make. */
#include "stub.h"
#include <fcntl.h>
#include <stdint.h>
#include <sys/file.h>
#include <unistd.h>

static const struct { unsigned code; const char *text; } MESSAGES[] = {
    { 0, "The operation completed successfully." },
    { 2, "The system cannot find the file specified." },
    { 5, "Access is denied." },
    { 87, "The parameter is incorrect." },
    { 122, "The data area passed to a system call is too small." },
    { 183, "Cannot create a file when that file already exists." },
    { 1167, "The device is not connected." },
    { 1168, "Element not found." },
};

/* FORMAT_MESSAGE_FROM_SYSTEM: the text of a system error code; returns its length, 0 when the
   code is unknown or the buffer too small. */
unsigned FormatMessageW(unsigned flags, void *source, unsigned code, unsigned lang, char *buf, unsigned size, void *args)
{
    unsigned i, n;
    (void)flags; (void)source; (void)lang; (void)args;
    for (i = 0; i < sizeof MESSAGES / sizeof MESSAGES[0]; i++)
        if (MESSAGES[i].code == code) {
            n = (unsigned)strlen(MESSAGES[i].text);
            if (!buf || n >= size) { errno = 122; return 0; }
            memcpy(buf, MESSAGES[i].text, n + 1);
            errno = 0;
            return n;
        }
    errno = 317; /* ERROR_MR_MID_NOT_FOUND */
    return 0;
}

/* SPI_GETOEMINFO (0x102): the device's OEM text, from the state file oem_info, into a UTF-16
   buffer of size characters. */
int SystemParametersInfoW(unsigned action, unsigned size, unsigned short *buf, unsigned winini)
{
    char path[4096], oem[256] = "Handheld Device";
    unsigned i, n;
    FILE *f;
    (void)winini;
    if (action != 0x102 || !buf) { errno = 87; return 0; }
    if ((f = fopen(stub_path("oem_info", path, sizeof path), "r"))) {
        if (!fgets(oem, sizeof oem, f)) oem[0] = 0;
        fclose(f);
        oem[strcspn(oem, "\r\n")] = 0;
    }
    n = (unsigned)strlen(oem);
    if (n >= size) { errno = 122; return 0; }
    for (i = 0; i <= n; i++) buf[i] = (unsigned char)oem[i];
    errno = 0;
    return 1;
}

/* The window is the host's to show; the request is recorded in windows.log. */
int ShowWindow(void *hwnd, int cmd)
{
    stub_log("windows.log", "show %p %d", hwnd, cmd);
    return 1;
}

/* Key input: each press and release is recorded in keys.log as "down 0x72" / "up 0x72". */
void keybd_event(unsigned char vk, unsigned char scan, unsigned flags, unsigned extra)
{
    (void)scan; (void)extra;
    stub_log("keys.log", "%s 0x%02x", flags & 2 ? "up" : "down", vk);
}

typedef struct {
    unsigned char ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
    unsigned BatteryLifeTime, BatteryFullLifeTime;
    unsigned char Reserved2, BackupBatteryFlag, BackupBatteryLifePercent, Reserved3;
    unsigned BackupBatteryLifeTime, BackupBatteryFullLifeTime;
} SYSTEM_POWER_STATUS_EX;

/* Docked (the state file docked holds 1) means on AC power and charging; otherwise on a high
   battery. */
int GetSystemPowerStatusEx(SYSTEM_POWER_STATUS_EX *status, int update)
{
    int docked = stub_read_int("docked", 0) != 0;
    (void)update;
    memset(status, 0, sizeof *status);
    status->ACLineStatus = (unsigned char)docked;
    status->BatteryFlag = docked ? 8 : 1;
    status->BatteryLifeTime = status->BatteryFullLifeTime = 0xFFFFFFFF;
    status->BackupBatteryFlag = 1;
    status->BackupBatteryLifeTime = status->BackupBatteryFullLifeTime = 0xFFFFFFFF;
    errno = 0;
    return 1;
}

/* A named mutex that other processes see: a locked file in the state folder. While another
   holder has it, the handle comes back with ERROR_ALREADY_EXISTS (183). The name arrives as UTF-8
   (CharSet.Auto under Mono). */
void *CreateMutexW(void *attributes, int owner, const char *name)
{
    char file[300], path[4096], *p;
    int fd;
    (void)attributes; (void)owner;
    snprintf(file, sizeof file, "mutex-%s", name ? name : "");
    for (p = file; *p; p++) if (*p == '/' || *p == ' ') *p = '_';
    if ((fd = open(stub_path(file, path, sizeof path), O_CREAT | O_RDWR, 0666)) < 0) { errno = 5; return NULL; }
    errno = flock(fd, LOCK_EX | LOCK_NB) ? 183 : 0;
    return (void *)(intptr_t)(fd + 1);
}

int ReleaseMutex(void *handle)
{
    int fd = (int)(intptr_t)handle - 1;
    if (fd < 0 || flock(fd, LOCK_UN)) { errno = 6; return 0; }
    close(fd);
    errno = 0;
    return 1;
}
