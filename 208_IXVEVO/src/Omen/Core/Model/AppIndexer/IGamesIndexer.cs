using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    /// <summary>
    /// One launcher's indexer: where the launcher is installed and which of its games are on the PC.
    /// </summary>
    public interface IGamesIndexer<T>
    {
        string InstallPath { get; }

        IList<T> GetInstalledGames();

        bool IsPlatformInstalled();
    }
}
