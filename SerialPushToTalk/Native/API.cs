using System.Runtime.InteropServices;

namespace SerialPushToTalk.Native.API
{
    /// <summary>
    /// The talk key of the speaker phone, pressed and released through the device's key input.
    /// </summary>
    public static class SpeakerPhone
    {
        private const byte VK_TTALK = 0x72;
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("coredll.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

        public static void KeyDown()
        {
            keybd_event(VK_TTALK, 0, 0, 0);
        }

        public static void KeyUp()
        {
            keybd_event(VK_TTALK, 0, KEYEVENTF_KEYUP, 0);
        }
    }
}
