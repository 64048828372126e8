/*
 * Shows a file-open dialog and returns the chosen path as a string.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public interface IFileDialogService
    {
        string ShowOpenFileDialog(string title, string filter, string initialDirectory);
    }
    
}
