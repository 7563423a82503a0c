/* Stand-in for the device's coredll.dll (also reached as Coredll.dll): the system calls that the
   libraries and programs make. */
#include "stub.h"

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
