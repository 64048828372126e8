namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

using System;
using System.IO;
using System.Linq;

/// <summary>
/// The WildTangent Games app itself: its executable is the one named after the app, not an
/// uninstaller or updater beside it.
/// </summary>
internal class WildTangentSpecialExecutablePathLocator : ISpecialExecutablePathLocator
{
    public string GetSpecialExecutablePath(string friendlyName, string[] exes)
    {
        return exes.FirstOrDefault(exe => Path.GetFileNameWithoutExtension(exe).StartsWith("WildTangent", StringComparison.OrdinalIgnoreCase)
                                          && !Path.GetFileName(exe).Contains("uninst", StringComparison.OrdinalIgnoreCase))
               ?? string.Empty;
    }
}
