using IXVEVO.Omen.Core.Utilities;
using Microsoft.Win32;

namespace IXVEVO.Omen.Application.Foreground.App
{
    /// <summary>
    /// Open-file dialog of the foreground app.
    /// </summary>
    internal sealed class FileDialogService : IFileDialogService
    {
        /// <summary>
        /// Returns the chosen file's full path, or an empty string when the user cancels.
        /// </summary>
        public string ShowOpenFileDialog(string title, string filter, string initialDirectory)
        {
            var dialog = new OpenFileDialog
            {
                Title = title,
                Filter = filter,
                InitialDirectory = initialDirectory
            };

            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }
    }
}
