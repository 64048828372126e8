/*
 * Internal contract for the text part of the macro creator: labels, a hint, a read-only
 * key-modifier text, and commands run when that text box gains or loses focus.
 */
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    internal interface IMacroCreatorTextControlViewModel
    {
        string KeyModifierLabelContent { get; }
        string KeyModifierTextBoxHint { get; }
        string CustomTextLabelContent { get; }
        string KeyModifierTextboxText { get; }
        DelegateCommand<string> KeyModifierTextGotfocusCommand { get; }
        DelegateCommand<string> KeyModifierTextLostfocusCommand { get; }
    }
}
