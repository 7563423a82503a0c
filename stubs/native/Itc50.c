/* Stand-in for the device's Itc50.dll (also reached as ITC50.DLL): tone generation and user LEDs.
   A played tone blocks for its duration and is appended to tones.log as "pitch duration volume". */
#include "stub.h"

#define PITCH_MIN 100
#define PITCH_MAX 6000
#define DURATION_MIN 10
#define DURATION_MAX 5000
#define VOLUME_MIN 0
#define VOLUME_LOW 2
#define VOLUME_NORMAL 5
#define VOLUME_LOUD 7
#define VOLUME_VERY_LOUD 10

int ITCIsAudioToneSupported(void) { return 1; }
int ITC_ToneVolumeCurrent(void) { return (int)stub_read_int("tone_volume", VOLUME_NORMAL); }
int ITC_GetTonePitchMin(void) { return PITCH_MIN; }
int ITC_GetTonePitchMax(void) { return PITCH_MAX; }
int ITC_GetToneDurationMin(void) { return DURATION_MIN; }
int ITC_GetToneDurationMax(void) { return DURATION_MAX; }
int ITC_GetToneVolumeMin(void) { return VOLUME_MIN; }
int ITC_GetToneVolumeMax(void) { return VOLUME_VERY_LOUD; }
int ITC_GetToneVolumeLow(void) { return VOLUME_LOW; }
int ITC_GetToneVolumeNormal(void) { return VOLUME_NORMAL; }
int ITC_GetToneVolumeLoud(void) { return VOLUME_LOUD; }
int ITC_GetToneVolumeVeryLoud(void) { return VOLUME_VERY_LOUD; }

int ITCAudioPlayTone(int pitch, int duration, int volume)
{
    if (pitch == 0 && duration == 0 && volume == 0)
        return ITC_SUCCESS; /* the library's start-up probe */
    if (stub_read_int("tone_fault", 0)) /* a run or a test makes the device fail */
        return ITC_ERROR;
    if (pitch < PITCH_MIN || pitch > PITCH_MAX || duration < DURATION_MIN || duration > DURATION_MAX
        || volume > VOLUME_VERY_LOUD)
        return ITC_ERROR;
    /* at or below the minimum volume the tone is silent, but still takes its time */
    stub_log("tones.log", "%d %d %d", pitch, duration, volume <= VOLUME_MIN ? 0 : volume);
    stub_sleep_ms(duration);
    return ITC_SUCCESS;
}

/* User LEDs: the device has the green (12) and the red (13) one; each keeps its active period and
   blink rate. */
static unsigned char led_period[2], led_blink[2];

int ITCLEDGetControl(int led, unsigned char *period, unsigned char *blink)
{
    if (led < 12 || led > 13) return ITC_ERROR;
    *period = led_period[led - 12];
    *blink = led_blink[led - 12];
    return ITC_SUCCESS;
}

int ITCLEDSetControl(int led, unsigned char period, unsigned char blink)
{
    if (led < 12 || led > 13) return ITC_ERROR;
    led_period[led - 12] = period;
    led_blink[led - 12] = blink;
    stub_log("leds.log", "%d %d %d", led, period, blink);
    return ITC_SUCCESS;
}
