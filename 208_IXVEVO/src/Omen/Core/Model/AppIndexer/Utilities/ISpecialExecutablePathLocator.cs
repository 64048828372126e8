namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

/// <summary>
/// Game-specific executable choice for games whose executable name does not follow their title.
/// </summary>
internal interface ISpecialExecutablePathLocator
{
    string GetSpecialExecutablePath(string friendlyName, string[] exes);
}
