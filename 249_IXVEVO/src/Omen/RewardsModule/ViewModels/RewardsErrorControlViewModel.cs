/*
 * Backs an error dialog opened through the Prism dialog service. OnDialogOpened takes an
 * ErrorNotification from the dialog parameters and copies its text and button labels. It shows the
 * second button only when that button has both a label and an action, and points the
 * notification's dismiss command at the close path. Either button closes the dialog and returns
 * the same notification in the result, with ExecutableAction set to the pressed button's action.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.RewardsModule.Utilities;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    internal sealed class RewardsErrorControlViewModel : DialogAwareBindableBase
    {
        /// <summary>
        /// Raised by ExecuteButtonCommand; Prism's dialog service closes the dialog when it fires.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        private string _altButtonLabel = string.Empty;
        private string _buttonLabel = string.Empty;
        private string _errorText = string.Empty;
        private Visibility _altButtonVisibility;

        public RewardsErrorControlViewModel()
        {
            AltButtonCommand = new DelegateCommand(ExecuteAltButtonCommand);
            ButtonCommand = new DelegateCommand(ExecuteCloseCommand);
        }

        public DelegateCommand AltButtonCommand { get; }

        public string AltButtonLabel
        {
            get => _altButtonLabel;
            private set => SetProperty(ref _altButtonLabel, value);
        }

        public Visibility AltButtonVisibility
        {
            get => _altButtonVisibility;
            private set => SetProperty(ref _altButtonVisibility, value);
        }

        public DelegateCommand ButtonCommand { get; }

        public string ButtonLabel
        {
            get => _buttonLabel;
            private set => SetProperty(ref _buttonLabel, value);
        }

        public string ErrorText
        {
            get => _errorText;
            private set => SetProperty(ref _errorText, value);
        }

        public override string Title => string.Empty;

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Without a notification under this key nothing is set, and both buttons close the
            // dialog with an empty result.
            if (parameters.TryGetValue(RewardsUtility._errorNotificationString, out _errorNotification))
            {
                ErrorText = _errorNotification.Title;
                ButtonLabel = _errorNotification.ButtonLabel;

                // The alternate button appears only when it has both a non-empty label and an
                // action to hand back.
                if (_errorNotification.AltButtonLabel.IsNotNullOrEmpty() && _errorNotification.AltButtonAction != null)
                {
                    AltButtonVisibility = Visibility.Visible;
                    AltButtonLabel = _errorNotification.AltButtonLabel;
                }
                else
                {
                    AltButtonVisibility = Visibility.Collapsed;
                }

                // Lets the notification close this dialog through the same path as the main
                // button.
                _errorNotification.DismissErrorCommand = new DelegateCommand(ExecuteCloseCommand);
            }
        }

        private void ExecuteAltButtonCommand()
        {
            ExecuteButtonCommand(_errorNotification?.AltButtonAction);
        }

        /// <summary>
        /// The chosen action is stored on the notification rather than run here, and it travels
        /// back to the caller inside the dialog result.
        /// </summary>
        private void ExecuteButtonCommand(Action executableAction)
        {
            DialogResult dialogResult = new DialogResult();

            // Don't add parameter if it's null
            if (_errorNotification != null)
            {
                _errorNotification.ExecutableAction = executableAction;
                dialogResult.Parameters.Add(RewardsUtility._errorNotificationString, _errorNotification);
            }    

            RequestClose?.Invoke(dialogResult);
        }

        /// <summary>
        /// Set by OnDialogOpened and stays null when no notification was passed, which the button
        /// handlers allow for with ?.
        /// </summary>
        private ErrorNotification _errorNotification;

        private void ExecuteCloseCommand()
        {
            ExecuteButtonCommand(_errorNotification?.ButtonAction);
        }
    }
}
