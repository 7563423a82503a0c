/* Stand-in for the device's sensor library, ITCSensor.dll: compass, orientation, acceleration.
   The readings come from the state file sensors, "heading field pitch roll yaw gx gy gz" (a device
   at rest, lying flat, when it is missing). In asynchronous mode a producer thread reads them
   every update interval and queues an event for each enabled sensor whose reading moved by at
   least its minimum notify delta since the last one delivered. */
#include "stub.h"
#include <math.h>
#include <pthread.h>

enum { GSL_NO_ERROR = 0, GSL_ALREADY_RUNNING = -8, GSL_SENSOR_NOT_ENABLED = -11, GSL_SENSOR_NOT_INITIALIZED = -25 };
enum { COMPASS = 1, ORIENTATION = 2, ACCELEROMETER = 3, PEDOMETER = 4 };

typedef struct {
    int type, tick;
    float heading;
    int field;
    float roll, pitch, yaw, gx, gy, gz;
} SensorData;

typedef struct { float heading; int field; float pitch, roll, yaw, gx, gy, gz; } Reading;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static pthread_t producer;
static int initialized, running, enabled[5];
static unsigned interval = 100;
static float delta_heading = 1, delta_orientation = 1, delta_acceleration = 0.05f;
static SensorData queue[64];
static int queued;

static Reading read_sensors(void)
{
    char path[4096];
    Reading r = { 0, 50, 0, 0, 0, 0, 0, -1 };
    FILE *f = fopen(stub_path("sensors", path, sizeof path), "r");
    if (f) {
        if (fscanf(f, "%f %d %f %f %f %f %f %f", &r.heading, &r.field, &r.pitch, &r.roll, &r.yaw, &r.gx, &r.gy, &r.gz) != 8)
            r = (Reading){ 0, 50, 0, 0, 0, 0, 0, -1 };
        fclose(f);
    }
    return r;
}

static int ticks(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}

static float moved(float a, float b, float c, float x, float y, float z)
{
    return fmaxf(fabsf(a - x), fmaxf(fabsf(b - y), fabsf(c - z)));
}

static int due(float moved_by, float delta) { return moved_by > 0 && moved_by >= delta; }

static void post(SensorData d)
{
    if (queued < 64) queue[queued++] = d;
    pthread_cond_broadcast(&changed);
}

static void *produce(void *unused)
{
    Reading last = { 0 };
    int sent[4] = { 0 }; /* a reading of this sensor has been delivered */
    (void)unused;
    pthread_mutex_lock(&lock);
    while (running) {
        Reading r;
        pthread_mutex_unlock(&lock);
        r = read_sensors();
        pthread_mutex_lock(&lock);
        if (!running) break;
        /* An enabled sensor's reading is delivered, and becomes its last one, when it is the first or
           moved by at least the delta. */
        if (enabled[COMPASS] && (!sent[COMPASS] || due(fabsf(r.heading - last.heading), delta_heading))) {
            post((SensorData){ COMPASS, ticks(), r.heading, r.field, 0, 0, 0, 0, 0, 0 });
            last.heading = r.heading; last.field = r.field; sent[COMPASS] = 1;
        }
        if (enabled[ORIENTATION] && (!sent[ORIENTATION] || due(moved(r.pitch, r.roll, r.yaw, last.pitch, last.roll, last.yaw), delta_orientation))) {
            post((SensorData){ ORIENTATION, ticks(), 0, 0, r.roll, r.pitch, r.yaw, 0, 0, 0 });
            last.pitch = r.pitch; last.roll = r.roll; last.yaw = r.yaw; sent[ORIENTATION] = 1;
        }
        if (enabled[ACCELEROMETER] && (!sent[ACCELEROMETER] || due(moved(r.gx, r.gy, r.gz, last.gx, last.gy, last.gz), delta_acceleration))) {
            post((SensorData){ ACCELEROMETER, ticks(), 0, 0, 0, 0, 0, r.gx, r.gy, r.gz });
            last.gx = r.gx; last.gy = r.gy; last.gz = r.gz; sent[ACCELEROMETER] = 1;
        }
        pthread_mutex_unlock(&lock);
        stub_sleep_ms(interval);
        pthread_mutex_lock(&lock);
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

int InitSensorFunctions(int async)
{
    pthread_mutex_lock(&lock);
    if (initialized) { pthread_mutex_unlock(&lock); return GSL_ALREADY_RUNNING; }
    initialized = 1;
    queued = 0;
    running = async != 0;
    pthread_mutex_unlock(&lock);
    if (async) pthread_create(&producer, NULL, produce, NULL);
    return GSL_NO_ERROR;
}

void DeinitSensorFunctions(void)
{
    int was_running;
    pthread_mutex_lock(&lock);
    was_running = running;
    running = 0;
    initialized = 0;
    pthread_cond_broadcast(&changed);
    pthread_mutex_unlock(&lock);
    if (was_running) pthread_join(producer, NULL);
}

/* Non-zero while there is an event to collect; 0 once the library is stopped. */
int WaitForEventData(void)
{
    int result;
    pthread_mutex_lock(&lock);
    while (running && !queued && !stub_host_exiting()) {
        struct timespec ts;
        clock_gettime(CLOCK_REALTIME, &ts);
        ts.tv_nsec += 100000000;
        if (ts.tv_nsec >= 1000000000) { ts.tv_sec++; ts.tv_nsec -= 1000000000; }
        pthread_cond_timedwait(&changed, &lock, &ts);
    }
    result = running && queued;
    pthread_mutex_unlock(&lock);
    return result;
}

void GetSensorData(SensorData *data)
{
    pthread_mutex_lock(&lock);
    if (queued) *data = queue[0];
    pthread_mutex_unlock(&lock);
}

int NotifyDataReceived(void)
{
    int result;
    pthread_mutex_lock(&lock);
    if (queued) memmove(queue, queue + 1, --queued * sizeof queue[0]);
    result = running;
    pthread_mutex_unlock(&lock);
    return result;
}

void ITCSetHeadingMinimumNotifyDelta(float v) { delta_heading = v; }
float ITCGetHeadingMinimumNotifyDelta(void) { return delta_heading; }
void ITCGetHeadingMinimumNotifyDeltaInternalCSharp(float *v) { *v = delta_heading; }
void ITCSetOrientationMinimumNotifyDelta(float v) { delta_orientation = v; }
float ITCGetOrientationMinimumNotifyDelta(void) { return delta_orientation; }
void ITCGetOrientationMinimumNotifyDeltaInternalCSharp(float *v) { *v = delta_orientation; }
void ITCSetAccelerationMinimumNotifyDelta(float v) { delta_acceleration = v; }
float ITCGetAccelerationMinimumNotifyDelta(void) { return delta_acceleration; }
void ITCGetAccelerationMinimumNotifyDeltaInternalCSharp(float *v) { *v = delta_acceleration; }
unsigned ITCGetSensorDataUpdateInterval(void) { return interval; }
void ITCSetSensorDataUpdateInterval(unsigned v) { interval = v; }
void ITCSetSensorApplicationCorrection(int c) { stub_write_int("sensor_correction", c); }

/* The device has a compass, an orientation sensor and an accelerometer; no pedometer. */
void GetCapability(unsigned id, int *available, int *on)
{
    *available = id >= COMPASS && id <= ACCELEROMETER;
    *on = id < 5 && enabled[id];
}

void EnableSensor(unsigned id, unsigned on)
{
    if (id >= COMPASS && id <= ACCELEROMETER) enabled[id] = on != 0;
}

static int usable(int id)
{
    if (!initialized) return GSL_SENSOR_NOT_INITIALIZED;
    return enabled[id] ? GSL_NO_ERROR : GSL_SENSOR_NOT_ENABLED;
}

int ITCGetCompass(float *heading, int *field)
{
    int r = usable(COMPASS);
    Reading s = read_sensors();
    if (r == GSL_NO_ERROR) { *heading = s.heading; *field = s.field; }
    return r;
}

int ITCGetOrientation(float *pitch, float *roll, float *yaw)
{
    int r = usable(ORIENTATION);
    Reading s = read_sensors();
    if (r == GSL_NO_ERROR) { *pitch = s.pitch; *roll = s.roll; *yaw = s.yaw; }
    return r;
}

int ITCGetAcceleration(float *gx, float *gy, float *gz)
{
    int r = usable(ACCELEROMETER);
    Reading s = read_sensors();
    if (r == GSL_NO_ERROR) { *gx = s.gx; *gy = s.gy; *gz = s.gz; }
    return r;
}
