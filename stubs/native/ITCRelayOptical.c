/* Stand-in for the device's ITCRelayOptical.dll: 16 relay outputs and 16 optical inputs.
   The relay mask is kept here (and written to relays for a run to see); the inputs are read from
   the file opto and the connection from opto_connected (1 = attached, the default). */
#include "stub.h"

static unsigned short relays, reported_opto;

unsigned int ITCOptoOpen(unsigned int refresh) { (void)refresh; reported_opto = (unsigned short)stub_read_int("opto", 0); return ITC_SUCCESS; }
unsigned int ITCOptoClose(void) { return ITC_SUCCESS; }
int ITCIsDeviceConnected(void) { return stub_read_int("opto_connected", 1) != 0; }

unsigned int ITCSetRelays(unsigned short mask)
{
    relays = mask;
    stub_write_int("relays", mask);
    return ITC_SUCCESS;
}

unsigned int ITCGetRelays(unsigned short *mask)
{
    *mask = relays;
    return ITC_SUCCESS;
}

/* Reports the inputs and the bits that changed since the previous call. */
unsigned int ITCGetAllOpto(unsigned short *mask, unsigned short *changed)
{
    unsigned short now = (unsigned short)stub_read_int("opto", 0);
    *mask = now;
    *changed = now ^ reported_opto;
    reported_opto = now;
    return ITC_SUCCESS;
}

/* Blocks until the device is attached or detached; 1 means attached. */
unsigned int ITCOptoConnectChange(void)
{
    int was = ITCIsDeviceConnected(), now;
    while ((now = ITCIsDeviceConnected()) == was && !stub_host_exiting())
        stub_sleep_ms(50);
    return now ? 1 : 0;
}
