namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

using System.IO.Abstractions;

public interface IExecutableFinder
{
    string GetProcessNames(IFileSystem fileSystem, string appName, string installLocation);

    string FindTargetExecutable(IFileSystem fileSystem, IRegistry registry, string appName, string installLocation, string searchPattern = ".exe");

    /// <summary>
    /// Picks the executable of a game inside its folder, empty when none matches.
    /// </summary>
    string GetExecutablePath(string gamePath, string friendlyName, IFileSystem fileSystem);
}
