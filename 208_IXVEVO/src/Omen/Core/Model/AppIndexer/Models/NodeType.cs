namespace IXVEVO.Omen.Core.Model.AppIndexer.Models
{
    /// <summary>
    /// How an app is started: uwp apps through the shell apps folder, win32 and cloud games as a
    /// process or launch string.
    /// </summary>
    public enum NodeType
    {
        uwp,
        win32,
        game,
        cloudGame,
        root,
        // A folder node that groups apps; game-list filters (087) skip it.
        Folder
    }
}
