namespace IXVEVO.Omen.DaisyChainFanModule.Models
{
    /// <summary>
    /// Model of the daisy-chained fan view. The module registers it as a singleton and the view
    /// model takes it in its constructor; fan groups themselves are read and written through
    /// DaisyChainFanStorageHelper, so the model carries no members.
    /// </summary>
    public interface IDaisyChainFanControlModel
    {
    }
}
