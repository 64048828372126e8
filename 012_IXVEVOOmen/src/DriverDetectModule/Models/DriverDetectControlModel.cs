namespace IXVEVO.Omen.DriverDetectModule.Models
{
    /// <summary>
    /// Model of the driver-detection panel, shared by every resolve.
    /// </summary>
    public class DriverDetectControlModel : IDriverDetectControlModel
    {
    }
}
