namespace IXVEVO.Omen.DaisyChainFanModule.Models
{
    /// <summary>
    /// The one model instance shared by every resolver of IDaisyChainFanControlModel.
    /// </summary>
    public class DaisyChainFanControlModel : IDaisyChainFanControlModel
    {
    }
}
