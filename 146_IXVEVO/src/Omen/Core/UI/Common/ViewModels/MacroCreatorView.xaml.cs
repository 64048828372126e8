/*
 * Internal contract giving the macro creator's name label and the hint for its name text box.
 */
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    internal interface IMacroCreatorViewModel
    {
        string MacroNameLabelContent { get; }
        string MacroNameTextBoxHint { get; }
    }
}
