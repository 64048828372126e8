namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Driver enumeration
    /// </summary>
    public enum DriverEnumeration
    {
        /// <summary>
        /// Device will enumerated when Fusion driver will detect system.
        /// </summary>
        Fusion,

        /// <summary>
        /// Device will enumerated when OMEN driver will detect a device.
        /// </summary>
        OMEN,

        /// <summary>
        /// CAP action package driver (CAP event support, checked by the games background system info).
        /// </summary>
        CapActionPackage,

        /// <summary>
        /// OMEN SDK package driver.
        /// </summary>
        SdkPackage
    }
}
