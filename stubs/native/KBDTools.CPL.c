/* Stand-in for the device's key-remapping driver, KBDTools.CPL.
   Keeps a current and a default key table for each keyboard (0-9) and plane (0 Normal, 1 Orange,
   2 Green, 3): entries (type, attributes, modifiers, value) by HID page and usage. The current tables
   last across processes in the state file kbdtools.keys; the keyboards present are the bits of
   the state file keyboards (default 1: keyboard 0 only). Exports write, and imports read, the XML
   form that 013 annotates: a Plane group per plane with Key elements (Page, Usage, Value and the
   flag attributes). Strings arrive as UTF-8; the ...W entry points take the UTF-16 strings of
   callers that declare CharSet.Unicode (013's .config maps its calls to them). */
#include "stub.h"
#include <ctype.h>
#include <fcntl.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_DATA 13
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NOT_FOUND 1168
#define ERROR_DEVICE_NOT_CONNECTED 1167
#define MAXKEYS 8192

typedef struct { int kbd, plane, page, usage, type, attr, mod, value; } KEY;

static KEY defaults[256], keys[MAXKEYS];
static int ndefaults, nkeys, lockfd = -1;

static const struct { const char *name; int field, bit; } FLAGS[] = {
    { "PlaneShift", 0, 0x01 }, { "NamedEvent", 0, 0x02 }, { "MultiKey", 0, 0x04 }, { "Modifier", 0, 0x08 },
    { "AppLaunch", 0, 0x10 }, { "DLLFunc", 0, 0x20 }, { "Rotate", 0, 0x40 }, { "Unicode", 0, 0x80 },
    { "Extended", 1, 0x01 }, { "NoRepeat", 1, 0x02 }, { "Silent", 1, 0x04 }, { "VKEY", 1, 0x08 },
    { "NOOP", 1, 0x10 }, { "Shifted", 1, 0x20 }, { "NoChord", 1, 0x40 },
    { "StickyOnce", 2, 0x01 }, { "StickyPersist", 2, 0x02 }, { "StickyLock", 2, 0x04 },
    { "LED1", 2, 0x10 }, { "LED2", 2, 0x20 }, { "LED3", 2, 0x40 },
};
static const char *PLANE_NAMES[] = { "Normal", "Orange", "Green", "Plane4" };

static int *flag_field(KEY *k, int field) { return field == 0 ? &k->type : field == 1 ? &k->attr : &k->mod; }

/* Every entry point returns 0 on success or the error code, which errno (Mono's last Win32 error)
   also holds. */
static int fail(int code) { errno = code; return code; }
static int ok(void) { errno = 0; return 0; }

/* The small default table: on page 7 (keyboard) the letters, digits, Enter, Escape, Backspace,
   Tab and Space send their virtual keys; on the orange plane the digits send F1-F10. */
static void make_defaults(void)
{
    static const int specials[][2] = { { 0x28, 0x0D }, { 0x29, 0x1B }, { 0x2A, 0x08 }, { 0x2B, 0x09 }, { 0x2C, 0x20 } };
    int u;
    if (ndefaults) return;
    for (u = 0x04; u <= 0x1D; u++) defaults[ndefaults++] = (KEY){ 0, 0, 7, u, 0, 0x08, 0, 'A' + u - 0x04 };
    for (u = 0x1E; u <= 0x27; u++) defaults[ndefaults++] = (KEY){ 0, 0, 7, u, 0, 0x08, 0, u == 0x27 ? '0' : '1' + u - 0x1E };
    for (u = 0; u < 5; u++) defaults[ndefaults++] = (KEY){ 0, 0, 7, specials[u][0], 0, 0x08, 0, specials[u][1] };
    for (u = 0x1E; u <= 0x27; u++) defaults[ndefaults++] = (KEY){ 0, 1, 7, u, 0, 0x08, 0, 0x70 + u - 0x1E };
}

static KEY *find(KEY *table, int n, int kbd, int plane, int page, int usage)
{
    int i;
    for (i = 0; i < n; i++)
        if (table[i].kbd == kbd && table[i].plane == plane && table[i].page == page && table[i].usage == usage)
            return &table[i];
    return NULL;
}

static KEY *find_default(int plane, int page, int usage) { return find(defaults, ndefaults, 0, plane, page, usage); }

static void reset_keyboard(int kbd)
{
    int i, j = 0;
    for (i = 0; i < nkeys; i++) if (keys[i].kbd != kbd) keys[j++] = keys[i];
    nkeys = j;
    for (i = 0; i < ndefaults && nkeys < MAXKEYS; i++) { keys[nkeys] = defaults[i]; keys[nkeys++].kbd = kbd; }
}

/* Every call loads the tables under a lock and saves them if it changed them. */
static void load(void)
{
    char path[4096];
    FILE *f;
    KEY k;
    int kbd;
    make_defaults();
    lockfd = open(stub_path("kbdtools.lock", path, sizeof path), O_CREAT | O_RDWR, 0666);
    if (lockfd >= 0) flock(lockfd, LOCK_EX);
    nkeys = 0;
    f = fopen(stub_path("kbdtools.keys", path, sizeof path), "r");
    if (!f) {
        for (kbd = 0; kbd < 10; kbd++) reset_keyboard(kbd);
        return;
    }
    while (nkeys < MAXKEYS && fscanf(f, "%d %d %d %d %d %d %d %d", &k.kbd, &k.plane, &k.page, &k.usage,
                                     &k.type, &k.attr, &k.mod, &k.value) == 8)
        keys[nkeys++] = k;
    fclose(f);
}

static void save(void)
{
    char path[4096], tmp[4200];
    FILE *f;
    int i;
    stub_path("kbdtools.keys", path, sizeof path);
    snprintf(tmp, sizeof tmp, "%s.new", path);
    if ((f = fopen(tmp, "w"))) {
        for (i = 0; i < nkeys; i++)
            fprintf(f, "%d %d %d %d %d %d %d %d\n", keys[i].kbd, keys[i].plane, keys[i].page, keys[i].usage,
                    keys[i].type, keys[i].attr, keys[i].mod, keys[i].value);
        fclose(f);
        rename(tmp, path);
    }
}

static int done(int code, int changed)
{
    if (changed) save();
    if (lockfd >= 0) { close(lockfd); lockfd = -1; }
    errno = code;
    return code;
}

static int present(int kbd) { return kbd >= 0 && kbd < 10 && (stub_read_int("keyboards", 1) >> kbd & 1); }

/* Checks keyboard and plane after load(); returns the error code, or 0. */
static int check(int kbd, int plane)
{
    if (!present(kbd)) return ERROR_DEVICE_NOT_CONNECTED;
    if (plane < 0 || plane > 3) return ERROR_INVALID_PARAMETER;
    return 0;
}

int SetKeyEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage,
             unsigned char type, unsigned char attr, unsigned char mod, unsigned char value)
{
    KEY *k;
    int err;
    load();
    if ((err = check(kbd, plane))) return done(err, 0);
    if (!(k = find(keys, nkeys, kbd, plane, page, usage))) {
        if (nkeys >= MAXKEYS) return done(ERROR_INSUFFICIENT_BUFFER, 0);
        k = &keys[nkeys++];
    }
    *k = (KEY){ kbd, plane, page, usage, type, attr, mod, value };
    return done(0, 1);
}

static int get_key(KEY *k, int err, unsigned char *type, unsigned char *attr, unsigned char *mod, unsigned char *value)
{
    if (!err && !k) err = ERROR_NOT_FOUND;
    if (err) return done(err, 0);
    *type = k->type; *attr = k->attr; *mod = k->mod; *value = k->value;
    return done(0, 0);
}

int GetKeyEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage,
             unsigned char *type, unsigned char *attr, unsigned char *mod, unsigned char *value)
{
    load();
    return get_key(find(keys, nkeys, kbd, plane, page, usage), check(kbd, plane), type, attr, mod, value);
}

int GetDefaultKeyEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage,
                    unsigned char *type, unsigned char *attr, unsigned char *mod, unsigned char *value)
{
    load();
    return get_key(find_default(plane, page, usage), check(kbd, plane), type, attr, mod, value);
}

static int exists(unsigned char kbd, unsigned char plane, KEY *k, int *result)
{
    int err = check(kbd, plane);
    if (!err) *result = k != NULL;
    return done(err, 0);
}

int KeyExistsEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage, int *result)
{
    load();
    return exists(kbd, plane, find(keys, nkeys, kbd, plane, page, usage), result);
}

int KeyDefaultExistsEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage, int *result)
{
    load();
    return exists(kbd, plane, find_default(plane, page, usage), result);
}

/* A disabled key sends nothing: no value, with the NOOP attribute. */
int DisableKeyEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage)
{
    KEY *k;
    int err;
    load();
    if ((err = check(kbd, plane))) return done(err, 0);
    if (!(k = find(keys, nkeys, kbd, plane, page, usage))) return done(ERROR_NOT_FOUND, 0);
    k->type = 0; k->attr = 0x10; k->mod = 0; k->value = 0;
    return done(0, 1);
}

int ResetKeyEx(unsigned char kbd, unsigned char plane, unsigned char page, unsigned char usage)
{
    KEY *k, *d;
    int err;
    load();
    if ((err = check(kbd, plane))) return done(err, 0);
    k = find(keys, nkeys, kbd, plane, page, usage);
    d = find_default(plane, page, usage);
    if (k && d) { *k = *d; k->kbd = kbd; }
    else if (k) *k = keys[--nkeys]; /* a key the defaults do not have goes */
    return done(0, 1);
}

int ResetAll(void)
{
    int kbd;
    load();
    for (kbd = 0; kbd < 10; kbd++) reset_keyboard(kbd);
    return done(0, 1);
}

/* Writes the XML of one keyboard's table (only the keys that differ from the defaults, unless
   all is set) into a new string; an empty string when there is none. */
static char *export_xml(int kbd, int all)
{
    size_t size = 65536, used = 0;
    char *out = malloc(size);
    int plane, i, f, any = 0;
    KEY *table = all ? defaults : keys;
    int n = all ? ndefaults : nkeys;
    out[0] = 0;
#define PUT(...) do { if (size - used < 512) out = realloc(out, size *= 2); used += snprintf(out + used, size - used, __VA_ARGS__); } while (0)
    for (plane = 0; plane < 4; plane++) {
        int opened = 0;
        for (i = 0; i < n; i++) {
            KEY *k = &table[i], *d;
            if ((!all && k->kbd != kbd) || k->plane != plane) continue;
            d = find_default(k->plane, k->page, k->usage);
            if (!all && d && d->type == k->type && d->attr == k->attr && d->mod == k->mod && d->value == k->value) continue;
            if (!any) { PUT("<?xml version=\"1.0\"?>\r\n<KeyMap Keyboard=\"%d\">\r\n", kbd); any = 1; }
            if (!opened) { PUT("  <Plane Number=\"%d\" Name=\"%s\">\r\n", plane, PLANE_NAMES[plane]); opened = 1; }
            PUT("    <Key Page=\"%d\" Usage=\"%d\" Value=\"%d\"", k->page, k->usage, k->value);
            for (f = 0; f < (int)(sizeof FLAGS / sizeof FLAGS[0]); f++)
                if (*flag_field(k, FLAGS[f].field) & FLAGS[f].bit) PUT(" %s=\"1\"", FLAGS[f].name);
            PUT(" />\r\n");
        }
        if (opened) PUT("  </Plane>\r\n");
    }
    if (any) PUT("</KeyMap>\r\n");
#undef PUT
    return out;
}

/* Device paths use backslashes. */
static void to_path(const char *name, char *path, size_t size)
{
    char *p;
    snprintf(path, size, "%s", name);
    for (p = path; *p; p++) if (*p == '\\') *p = '/';
}

static int export_keys(int kbd, const char *file, char *buf, int *len, int all)
{
    char *xml, path[4096];
    int n, err;
    FILE *f;
    load();
    if ((err = check(kbd, 0))) return done(err, 0);
    xml = export_xml(kbd, all);
    n = (int)strlen(xml);
    if (file) {
        to_path(file, path, sizeof path);
        if (!(f = fopen(path, "w"))) { free(xml); return done(ERROR_FILE_NOT_FOUND, 0); }
        fputs(xml, f);
        fclose(f);
    } else if (buf) {
        if (*len <= n) { free(xml); *len = n; return done(ERROR_INSUFFICIENT_BUFFER, 0); }
        memcpy(buf, xml, n + 1);
    }
    *len = n;
    free(xml);
    return done(0, 0);
}

int ExportKeysEx(unsigned char kbd, const char *file, char *buf, int *len) { return export_keys(kbd, file, buf, len, 0); }
int ExportDefaultKeysEx(unsigned char kbd, const char *file, char *buf, int *len) { return export_keys(kbd, file, buf, len, 1); }

/* Reads the value of attribute name in the tag [tag, end); -1 when it is not there. */
static int attribute(const char *tag, const char *end, const char *name)
{
    size_t n = strlen(name);
    const char *p;
    for (p = tag; p && p < end; p++) {
        p = strstr(p, name);
        if (!p || p >= end) return -1;
        if (isspace((unsigned char)p[-1]) && p[n] == '=' && (p[n + 1] == '"' || p[n + 1] == '\''))
            return (int)strtol(p + n + 2, NULL, 0);
    }
    return -1;
}

/* Checks (apply 0) or applies the Key elements of the XML, each on the plane of its enclosing
   Plane group. Text that is not a key map (no KeyMap element, or a tag cut short) is an error. */
static int import_xml(int kbd, const char *xml, int apply)
{
    int plane = 0, f, keymap = 0;
    const char *p = xml, *end;
    while ((p = strchr(p, '<'))) {
        if (!(end = strchr(p, '>'))) return ERROR_INVALID_DATA;
        if (!strncmp(p, "<KeyMap", 7)) keymap = 1;
        else if (!strncmp(p, "<Plane", 6)) {
            plane = attribute(p, end, "Number");
            if (plane < 0 || plane > 3) return ERROR_INVALID_PARAMETER;
        } else if (!strncmp(p, "<Key", 4) && isspace((unsigned char)p[4])) {
            KEY k = { kbd, plane, attribute(p, end, "Page"), attribute(p, end, "Usage"), 0, 0, 0, attribute(p, end, "Value") };
            KEY *slot;
            if (k.page < 0 || k.usage < 0 || k.value < 0) return ERROR_INVALID_PARAMETER;
            for (f = 0; f < (int)(sizeof FLAGS / sizeof FLAGS[0]); f++)
                if (attribute(p, end, FLAGS[f].name) == 1) *flag_field(&k, FLAGS[f].field) |= FLAGS[f].bit;
            if (!apply) { p = end; continue; }
            if (!(slot = find(keys, nkeys, kbd, plane, k.page, k.usage))) {
                if (nkeys >= MAXKEYS) return ERROR_INSUFFICIENT_BUFFER;
                slot = &keys[nkeys++];
            }
            *slot = k;
        }
        p = end;
    }
    return keymap ? 0 : ERROR_INVALID_DATA;
}

/* str is the mapping text itself, or the name of a file that holds it; null or "" with additive
   false resets the keyboard. Anything else is checked whole before the tables change. */
int ImportKeysEx(unsigned char kbd, const char *str, int additive)
{
    char *text = NULL, path[4096];
    const char *s = str ? str : "";
    int err;
    FILE *f;
    load();
    if ((err = check(kbd, 0))) return done(err, 0);
    while (isspace((unsigned char)*s)) s++;
    if (*s && *s != '<') {
        long size;
        to_path(s, path, sizeof path);
        if (!(f = fopen(path, "r"))) return done(ERROR_FILE_NOT_FOUND, 0);
        fseek(f, 0, SEEK_END);
        size = ftell(f);
        rewind(f);
        text = calloc(1, size + 1);
        if (fread(text, 1, size, f) != (size_t)size) size = 0;
        fclose(f);
        s = text;
    }
    while (isspace((unsigned char)*s)) s++;
    if (*s && (err = import_xml(kbd, s, 0))) { free(text); return done(err, 0); }
    if (!additive) reset_keyboard(kbd);
    err = *s ? import_xml(kbd, s, 1) : 0;
    free(text);
    if (err) return done(err, 0);
    return done(0, 1);
}

int GetKeyboardNotify(int *enabled) { *enabled = stub_read_int("kbd_notify", 0) != 0; return ok(); }
int SetKeyboardNotify(int enable) { stub_write_int("kbd_notify", enable != 0); return ok(); }

int GetVersion(unsigned short *major, unsigned short *minor, unsigned short *build, unsigned short *revision)
{
    *major = 2; *minor = 1; *build = 0; *revision = 7;
    return ok();
}

/* The ID length counts its terminator; an absent keyboard has an empty ID (length 1). */
int GetKeyboardIDEx(unsigned char kbd, char *buf, unsigned int *len)
{
    char id[32] = "";
    unsigned int n;
    if (kbd > 9) return fail(ERROR_INVALID_PARAMETER);
    if (present(kbd)) snprintf(id, sizeof id, "KBD\\HID\\%d", kbd);
    n = (unsigned int)strlen(id) + 1;
    if (buf) {
        if (*len < n) { *len = n; return fail(ERROR_INSUFFICIENT_BUFFER); }
        memcpy(buf, id, n);
    }
    *len = n;
    return ok();
}

/* The UTF-16 entry points. */
static void to_utf8(const unsigned short *w, char *out, size_t size)
{
    size_t n = 0;
    for (; w && *w && n + 4 < size; w++) {
        unsigned c = *w;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = (char)(0xC0 | c >> 6); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else { out[n++] = (char)(0xE0 | c >> 12); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[n] = 0;
}

int ImportKeysExW(unsigned char kbd, const unsigned short *str, int additive)
{
    size_t n = 0;
    char *s;
    int r;
    while (str && str[n]) n++;
    s = malloc(3 * n + 1);
    to_utf8(str, s, 3 * n + 1);
    r = ImportKeysEx(kbd, str ? s : NULL, additive);
    free(s);
    return r;
}

int GetKeyboardIDExW(unsigned char kbd, unsigned short *buf, unsigned int *len)
{
    char id[32];
    unsigned int i, n = sizeof id;
    int r = GetKeyboardIDEx(kbd, id, &n);
    if (r) return r;
    if (buf) {
        if (*len < n) { *len = n; return fail(ERROR_INSUFFICIENT_BUFFER); }
        for (i = 0; i < n; i++) buf[i] = (unsigned char)id[i];
    }
    *len = n;
    return ok();
}

/* Tells the driver to take up the changed mappings; it counts the signals in kbd_signals. */
int SignalDriver(void)
{
    stub_write_int("kbd_signals", stub_read_int("kbd_signals", 0) + 1);
    return ok();
}

/* The device's Windows folder, as a UTF-16 string (its callers declare CharSet.Unicode). */
int GetWinDir(unsigned short *path)
{
    const char *dir = "\\windows";
    int i;
    for (i = 0; dir[i]; i++) path[i] = (unsigned char)dir[i];
    path[i] = 0;
    return ok();
}
