namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

using System;
using System.IO;
using System.Linq;

/// <summary>
/// Utomik's "Filament" ships its game as an Unreal build: the shipping executable under Binaries is
/// the game, the top-level exe only a bootstrapper.
/// </summary>
internal class UtomikSpecialExecutablePathLocator : ISpecialExecutablePathLocator
{
    public string GetSpecialExecutablePath(string friendlyName, string[] exes)
    {
        return exes.FirstOrDefault(exe => Path.GetFileNameWithoutExtension(exe).EndsWith("-Shipping", StringComparison.OrdinalIgnoreCase))
               ?? string.Empty;
    }
}
