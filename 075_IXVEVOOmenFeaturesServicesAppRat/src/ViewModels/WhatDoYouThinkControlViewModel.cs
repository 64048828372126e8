using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.AppRating.Module.ViewModels
{
    /// <summary>
    /// What do you think control view model
    /// </summary>
    public class WhatDoYouThinkControlViewModel : BindableBase
    {
        /// <summary>
        /// Missing target command
        /// </summary>
        public DelegateCommand MissingTargetCommand { get; set; }

        /// <summary>
        /// On target command
        /// </summary>
        public DelegateCommand OnTargetCommand { get; set; }

        /// <summary>
        /// Command
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Command parameter
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// Command target
        /// </summary>
        public IInputElement CommandTarget { get; set; }

        private string _greatJobText = "testText";

        /// <summary>
        /// Great job text
        /// </summary>
        public string GreatJobText { get => _greatJobText; set => SetProperty(ref _greatJobText, value); }

        /// <summary>
        /// WhatDoYouThinkControlViewModel constructor
        /// </summary>
        public WhatDoYouThinkControlViewModel()
        {
            MissingTargetCommand = new DelegateCommand(MissingTargetCommandExecute);
            OnTargetCommand = new DelegateCommand(OnTargetCommandExecute);
        }

        /// <summary>
        /// "On target" answer; passes true to Command, while the "Missing the mark" path passes
        /// false.
        /// </summary>
        private void OnTargetCommandExecute()
        {
            // Not awaited, so Command is raised without waiting for the report.
            AppRatingAnalytics.AppRatingHowDoYouFeel(false).ConfigureAwait(false);

            CommandParameter = true;
            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }

        /// <summary>
        /// "Missing the mark" answer; the false parameter lets the receiver of Command tell it
        /// apart from "On target".
        /// </summary>
        private void MissingTargetCommandExecute()
        {
            AppRatingAnalytics.AppRatingHowDoYouFeel(true).ConfigureAwait(false);

            CommandParameter = false;
            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }
    }
}
