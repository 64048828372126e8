namespace IXVEVO.Omen.DriverDetectModule.Models
{
    /// <summary>
    /// Model of the driver-detection panel; DriverDetectModule registers it as a singleton.
    /// </summary>
    public interface IDriverDetectControlModel
    {
    }
}
