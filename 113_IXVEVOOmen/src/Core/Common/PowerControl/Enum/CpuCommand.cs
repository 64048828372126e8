namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// CPU sub-commands of the BIOS WMI command 0x20008 that have no WmiCommandSystemSetting name.
    /// CPU_ADVANCE_SETTINGS takes a 128-byte request whose bytes 0 and 1 hold the two-byte setting
    /// ID and whose payload starts at byte 2: the BIOS OC_Poke set request (55) that
    /// IntelSDK.Models.HPIntelOCHelperBIOS sends.
    /// </summary>
    public enum CpuCommand
    {
        CPU_ADVANCE_SETTINGS = 55
    }
}
