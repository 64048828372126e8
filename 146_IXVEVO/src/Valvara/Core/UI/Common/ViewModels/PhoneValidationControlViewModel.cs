using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Represents a bindable view model for handling phone number verification in a user interface. This class extends
    /// <see cref="BindableBase"/> to facilitate property change notifications, which is essential for data binding in
    /// WPF applications. It integrates with other components via events and commands, allowing for dynamic updates based
    /// on user input and external verification events.
    /// </summary>
    /// <remarks>
    /// The <see cref="PhoneValidationControlViewModel"/> class manages the state of verification code
    /// input, including visibility, focus handling, and validation feedback. It interacts with the UI through
    /// properties such as <see cref="EnterPromptVisibility"/> and commands like <see cref="GotFocusCommand"/>,
    /// <see cref="LostFocusCommand"/>, and <see cref="TextChangedCommand"/>, which respond to user interactions. The
    /// class also subscribes to <see cref="UpdateVerificationCodeErrorEvent"/> to update the
    /// validation state based on external changes.
    /// </remarks>
    public sealed class PhoneValidationControlViewModel : BindableBase
    {
        /// <summary>
        /// Represents a constant value that defines the length of a verification code.
        /// </summary>
        private const int VERIFICATION_CODE_LENGTH = 6;

        /// <summary>
        /// The default field value is Visibility.Visible, the enum's zero value, so the prompt
        /// shows until the input first gets focus.
        /// </summary>
        private Visibility _enterPromptVisibility;

        private bool _hasError;

        private bool _isInputFocused;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneValidationControlViewModel"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is public and utilizes the event aggregator for handling events.
        /// </remarks>
        public PhoneValidationControlViewModel() : this(Mediator.EventAggregator)
        {
        }


        /// <summary>
        /// Represents the text content of a verification code. The initial value is set to an empty string.
        /// </summary>
        private string _verificationCodeText = string.Empty;


        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneValidationControlViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">
        /// The event aggregator used to manage events. This parameter cannot be null.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="eventAggregator"/> is null.
        /// </exception>
        internal PhoneValidationControlViewModel(IEventAggregator eventAggregator)
        {
            // The null check runs before any command or subscription is created, so a null
            // aggregator leaves no partial instance behind.
            _ = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));

            GotFocusCommand = new DelegateCommand(GotFocusCommandExecute);
            LostFocusCommand = new DelegateCommand(() => { LostFocusCommandExecute(); });
            TextChangedCommand = new DelegateCommand<string>((string updatedText) => { TextChangedCommandExecute(updatedText); });

            // Only this event changes HasError. Typing a valid or invalid code never sets or
            // clears it locally.
            eventAggregator.GetEvent<UpdateVerificationCodeErrorEvent>().Subscribe(
                updateVerificationCodeErrorEvent =>
                {
                    OnUpdateVerificationCodeError(updateVerificationCodeErrorEvent);
                }
            );

        }


        /// <summary>
        /// Occurs when the verification code changes. 
        /// Represents an event handler that is triggered to notify subscribers about updates to the verification code.
        /// This event handler provides a reference to the object that raised the event and includes information
        /// about the updated verification code through the <c>VerificationCode</c> model.
        /// </summary>
        internal event EventHandler<VerificationCode> VerificationCodeChanged;

        /// <summary>
        /// Gets the visibility state of the "Enter Prompt" element.
        /// </summary>
        public Visibility EnterPromptVisibility
        {
            get => _enterPromptVisibility;

            private set => SetProperty(ref _enterPromptVisibility, value);
        }


        /// <summary>
        /// Gets the command that is invoked when the input receives focus.
        /// </summary>
        /// <value>The got focus command.</value>
        public DelegateCommand GotFocusCommand { get; }


        /// <summary>
        /// Gets a value indicating whether the verification code was reported as erroneous.
        /// </summary>
        public bool HasError
        {
            get => _hasError;

            private set => SetProperty(ref _hasError, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the input has keyboard focus.
        /// </summary>
        public bool IsInputFocused
        {
            get => _isInputFocused;

            set => SetProperty(ref _isInputFocused, value);
        }


        /// <summary>
        /// Gets the command that is invoked when the input loses focus.
        /// </summary>
        /// <value>The lost focus command.</value>
        public DelegateCommand LostFocusCommand { get; }


        /// <summary>
        /// Gets the maximum length of the verification code.
        /// </summary>
        public int MaxCodeLength => VERIFICATION_CODE_LENGTH;


        /// <summary>
        /// Gets the command that is invoked when the verification code text changes.
        /// </summary>
        public DelegateCommand<string> TextChangedCommand { get; }


        /// <summary>
        /// Check if a number is acceptable.
        /// </summary>
        public bool IsAcceptableNumber(string number)
        {
           return _codeValidation.IsMatch(number);
        }


        /// <summary>
        /// Called when an update is received to the verification code.
        /// </summary>
        internal void OnUpdateVerificationCodeError(UpdateVerificationCodeErrorEventArgs updateVerificationCodeEventArgs)
        {
            HasError = updateVerificationCodeEventArgs.HasError;
        }


        /// <summary>
        /// Executes the command to handle text changes in the verification code input.
        /// </summary>
        /// <param name="updatedVerificationCode">The updated verification code entered by the user.</param>
        internal void TextChangedCommandExecute(string updatedVerificationCode)
        {
            // A null argument is treated like an empty box. This matters because Regex.IsMatch
            // throws on null and the equality check below needs a string.
            updatedVerificationCode ??= string.Empty;

            // Identical text returns early, so repeated notifications for the same text never
            // raise VerificationCodeChanged twice.
            if (_verificationCodeText == updatedVerificationCode)
            {
                return;
            }

            bool isUpdatedValueValid = IsAcceptableNumber(updatedVerificationCode);

            // A complete code drops the focus flag so the view can leave the box.
            if (isUpdatedValueValid)
            {
                IsInputFocused = false;
            }

            // This must be computed before the field is overwritten below. It is true only when
            // the old text was a full code and the new text is not. With the second flag, the
            // event fires on entering or leaving the valid state. For example, "12345" to "123456"
            // gives IsValid true, Number 123456. "123456" to "12345" gives IsValid false, Number
            // 12345. "1234" to "12345" raises nothing.
            bool currentValueValid = IsAcceptableNumber(_verificationCodeText) && !isUpdatedValueValid;

            _verificationCodeText = updatedVerificationCode;

            if (isUpdatedValueValid || currentValueValid)
            {
                // Number loses leading zeros ("012345" gives 12345). Text that long.TryParse
                // rejects gives 0.
                VerificationCodeChanged?.Invoke(this, new VerificationCode
                {
                    IsValid = isUpdatedValueValid,
                    Number = long.TryParse(_verificationCodeText, out long number) ? number : 0
                });
            }
        }


        /// <summary>
        /// Executes logic when the control gets focus.
        /// </summary>
        private void GotFocusCommandExecute()
        {
            EnterPromptVisibility = Visibility.Collapsed;

            IsInputFocused = true;
        }


        /// <summary>
        /// Executes logic when the control doesn't have keyboard focus anymore.
        /// </summary>
        private void LostFocusCommandExecute()
        {
            // The prompt comes back only when the box is still empty. Partial text keeps it
            // hidden.
            if (string.IsNullOrEmpty(_verificationCodeText))
            {
                EnterPromptVisibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// The pattern becomes ^\d{6,6}$, so exactly six digits with nothing around them. It is
        /// static and compiled once for all instances. The constant is inlined, so declaring it
        /// after its use is fine.
        /// </summary>
        private static readonly Regex _codeValidation = new Regex(@"^\d{" + VERIFICATION_CODE_LENGTH + "," + VERIFICATION_CODE_LENGTH + "}$", RegexOptions.Compiled);
    }
}
