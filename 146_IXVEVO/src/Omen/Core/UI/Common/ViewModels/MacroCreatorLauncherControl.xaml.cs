/*
 * Contract for the launcher part of the macro creator: a read-only label, the text box string, and
 * a browse command taking a string.
 */
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IMacroCreatorLauncherControlViewModel
    {
        string ApplicationLabelContent { get; }
        string BrowserTextBoxText { get; }
        DelegateCommand<string> BrowserButtonCommand { get; }
    }

}
