/*
 * Contract for the multi-key recording part of the macro creator: read-only label strings, an
 * editable fixed delay, the chosen delay option and a record command.
 */
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IMacroCreatorMultiKeyControlViewModel
    {
        string NumOfLoops { get; }
        string InputSequence { get; }
        string RecordedDelay { get; }
        string FixedDelay { get; }
        string DelayUnit { get; }
        string NoDelay { get; }
        string RecordButtonText { get; }
        /// <summary>
        /// An int, whose unit is the one the DelayUnit label names.
        /// </summary>
        int FixedDelayInput { get; set; }
        Models.MultiKeyEventArgs.DelayOptions DelayOption { get; set; }
        DelegateCommand<string> MultiKeyRecordButtonCommand { get; }
    }
}
