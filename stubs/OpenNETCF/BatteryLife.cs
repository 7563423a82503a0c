// Replacement for OpenNETCF.Windows.Forms.BatteryLife as 014 calls it: the device's power status
// from coredll's GetSystemPowerStatusEx. The charge status values are those of
// System.Windows.Forms.BatteryChargeStatus.
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class BatteryLife
    {
        public BatteryLife()
        {
            PowerStatus = new PowerStatus();
        }

        public PowerStatus PowerStatus { get; private set; }

        public void UpdateBatteryLife()
        {
            PowerStatus.Update();
        }
    }

    /// <summary>
    /// Gives only the charge status; OpenNETCF's PowerStatus also reports charge percent and AC
    /// line.
    /// </summary>
    public class PowerStatus
    {
        [StructLayout(LayoutKind.Sequential)]
        struct SYSTEM_POWER_STATUS_EX
        {
            public byte ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
            public uint BatteryLifeTime, BatteryFullLifeTime;
            public byte Reserved2, BackupBatteryFlag, BackupBatteryLifePercent, Reserved3;
            public uint BackupBatteryLifeTime, BackupBatteryFullLifeTime;
        }

        [DllImport("coredll.dll")]
        static extern int GetSystemPowerStatusEx(ref SYSTEM_POWER_STATUS_EX status, bool update);

        public BatteryChargeStatus BatteryChargeStatus { get; private set; } = BatteryChargeStatus.Unknown;

        internal void Update()
        {
            SYSTEM_POWER_STATUS_EX status = new SYSTEM_POWER_STATUS_EX();
            BatteryChargeStatus = GetSystemPowerStatusEx(ref status, true) != 0
                ? (BatteryChargeStatus)status.BatteryFlag : BatteryChargeStatus.Unknown;
        }
    }
}
