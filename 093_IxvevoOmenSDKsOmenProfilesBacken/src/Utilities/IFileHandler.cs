namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    /// <summary>
    /// The profiles file store. No caller goes through the interface; FileHandler is used directly.
    /// </summary>
    internal interface IFileHandler
    {
    }
}
