/*
 * Contract for the shortcut part of the macro creator: label and hint strings, an editable
 * key-combination text, and commands for focus gained, focus lost and clearing.
 */
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IMacroCreatorShortCutControlViewModel
    {
        string KeyCombinationLabelContent { get; }
        string KeyCombinationTextboxHint { get; }
        string ClearTextBoxText { get; }
        string KeyCombinationTextboxText { get; set; }
        DelegateCommand<string> GotfocusCommand { get; }
        DelegateCommand<string> LostfocusCommand { get; }
        DelegateCommand<string> ClearButtonCommand { get; }
    }
}
