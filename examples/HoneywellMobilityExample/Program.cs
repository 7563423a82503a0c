// Example for the Honeywell.Mobility library's device part: a tone, a PolyTone and the user LEDs.
using System;
using Honeywell.Mobility.Device.Audio;
using Honeywell.Mobility.Device.LED;

class Program
{
    static void Main()
    {
        var tone = new Tone(1200, 100, Tone.VOLUME.NORMAL);
        tone.Play();
        Console.WriteLine("Tone: " + tone.ResultMessage());
        var poly = new PolyTone(600, 80, 5, 900, 80, 5, 1200, 80, 5);
        poly.Play();
        Console.WriteLine("PolyTone of " + poly.Count + ": " + poly.LastResultMessage);

        LEDControl.SetLED((int)LEDControl.LedType.LED_VM3_USER_GREEN, 10, 2);
        LEDControl.SetLED((int)LEDControl.LedType.LED_VM3_USER_RED, 30, 5);
        foreach (LEDControl.LedType led in Enum.GetValues(typeof(LEDControl.LedType)))
        {
            int period = 0, blink = 0;
            LEDControl.GetLED((int)led, ref period, ref blink);
            Console.WriteLine(led + ": active period " + period + ", blink rate " + blink);
        }
    }
}
