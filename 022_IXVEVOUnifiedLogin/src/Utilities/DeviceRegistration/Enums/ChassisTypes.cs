namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Enums
{
    /// <summary>
    /// Chassis codes as Win32_SystemEnclosure.ChassisTypes reports them (SMBIOS values).
    /// </summary>
    public enum ChassisTypes
    {
        Unknown = 2,
        Desktop = 3,
        Laptop = 9,
        Notebook = 10
    }
}
