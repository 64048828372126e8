namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    using System;
    using System.Windows;
    using IXVEVO.Omen.SharedSettings.Prism;
    using global::Prism.Commands;
    using IXVEVO.Omen.SharedSettings.Registration;
    using IXVEVO.Omen.SharedSettings.Utilities;
    using global::Prism.Services.Dialogs;

    /// <summary>
    /// Default instance of a <see cref="MessageBoxViewModel"/> for binding.
    /// </summary>
    internal class MessageBoxViewModel : DialogAwareBindableBase
    {
        private string _message;
        /// <summary>
        /// Starts at Visible, the enum default, so the cancel button shows unless a parameter hides
        /// it.
        /// </summary>
        private Visibility _cancelButtonVisability;

        /// <summary>
        /// Fires when a close is requested.
        /// </summary>
        public override event Action<global::Prism.Services.Dialogs.IDialogResult> RequestClose;

        /// <summary>
        /// Gets or sets the message shown in the box.
        /// </summary>
        public string Message
        {
            get { return this._message; }
            set { this.SetProperty(ref _message, value); }
        }

        /// <summary>
        /// Gets or sets the visibility of the cancel button.
        /// </summary>
        public Visibility CancelButtonVisability
        {
            get { return this._cancelButtonVisability; }
            set { this.SetProperty(ref _cancelButtonVisability, value); }
        }

        /// <summary>
        /// Gets or sets the Ok command.
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// Gets or sets the Cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="MessageBoxViewModel"/>.
        /// </summary>
        public MessageBoxViewModel()
        {
            OkCommand = new DelegateCommand(OkCommandHandler);
            CancelCommand = new DelegateCommand(CancelCommandHandler);
        }

        /// <summary>
        /// Handles Ok command
        /// </summary>
        private void OkCommandHandler()
        {
            // With no subscriber the request is dropped and the dialog stays open.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }

        /// <summary>
        /// Handles Cancel command
        /// </summary>
        private void CancelCommandHandler()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <inheritdoc/>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Each parameter is optional; a missing key keeps the previous value instead of
            // clearing it.
            if (parameters.TryGetValue("Caption", out string recvCaption))
            {
                Title = recvCaption;
            }
            if (parameters.TryGetValue("Message", out string message))
            {
                Message = message;
            }
            // Only the text "true", in any case, hides the cancel button; any other value leaves
            // it untouched and never makes it visible again.
            if (parameters.TryGetValue(Constants.MessageBoxHideCancelKeyName, out string cancelButtonStr)
                && cancelButtonStr.ToLower().Equals("true"))
            {
                CancelButtonVisability = Visibility.Collapsed;
            }
        }
    }
}
