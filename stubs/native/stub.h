/* Shared helpers of the device stand-ins: state that a run, a test or a second process must see
   lives as small files in one folder, $DEVICE_STUB_DIR (default /tmp/device-stubs). */
#ifndef STUB_H
#define STUB_H
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

static inline const char *stub_path(const char *name, char *buf, size_t size)
{
    const char *dir = getenv("DEVICE_STUB_DIR");
    if (!dir || !*dir) dir = "/tmp/device-stubs";
    mkdir(dir, 0777);
    snprintf(buf, size, "%s/%s", dir, name);
    return buf;
}

static inline long stub_read_int(const char *name, long fallback)
{
    char path[4096];
    FILE *f = fopen(stub_path(name, path, sizeof path), "r");
    long value = fallback;
    if (f) {
        if (fscanf(f, "%li", &value) != 1) value = fallback;
        fclose(f);
    }
    return value;
}

static inline void stub_write_int(const char *name, long value)
{
    char path[4096];
    FILE *f = fopen(stub_path(name, path, sizeof path), "w");
    if (f) { fprintf(f, "%ld\n", value); fclose(f); }
}

static inline void stub_log(const char *name, const char *fmt, ...)
{
    char path[4096];
    FILE *f = fopen(stub_path(name, path, sizeof path), "a");
    va_list ap;
    if (!f) return;
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

static inline void stub_sleep_ms(long ms)
{
    struct timespec ts = { ms / 1000, (ms % 1000) * 1000000L };
    if (ms > 0) nanosleep(&ts, NULL);
}

/* Mono waits at exit for threads blocked in native code, so a blocking wait of a stand-in also
   ends when the runtime shuts down. */
static inline int stub_host_exiting(void)
{
    static int (*down)(void);
    static int looked;
    if (!looked) { down = (int (*)(void))dlsym(RTLD_DEFAULT, "mono_runtime_is_shutting_down"); looked = 1; }
    return down && down();
}

#define ITC_SUCCESS 0x01910000
#define ITC_ERROR ((int)0xC1910000)
#endif
