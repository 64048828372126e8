namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    public interface IWin32LnkParser
    {
        string GetTargetPath(string file, bool findFinalTarget = false);
    }
}
