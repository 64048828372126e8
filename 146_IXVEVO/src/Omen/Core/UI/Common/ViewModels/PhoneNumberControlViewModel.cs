/*
 * Holds the raw text of a phone number field and the selected country dialing code. It reports a
 * PhoneNumber value through PhoneNumberChanged when the text becomes or stays a plausible number,
 * when it stops being one, or when the country changes while the text is plausible. The starting
 * country is fetched synchronously from the feature toggle in the constructor. Error display
 * follows UpdatePhoneNumberErrorEvent received through the event aggregator.
 */
using IXVEVO.Omen.Core;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    internal sealed class PhoneNumberControlViewModel : BindableBase
    {
        public DelegateCommand GotFocusCommand { get; }
        public DelegateCommand LostFocusCommand { get; }
        public DelegateCommand<string> TextChangedCommand { get; }

        private PhoneCode _selectedPhoneCode;
        public PhoneCode SelectedPhoneCode
        {
            get => _selectedPhoneCode;
            set
            {
                // Runs when nothing is selected yet or the value differs from the current one.
                // Only the newly selected code keeps IsSelected set to true.
                if (_selectedPhoneCode is null || _selectedPhoneCode != value)
                {
                    var oldPhoneCode = _selectedPhoneCode;

                    SetProperty(ref _selectedPhoneCode, value);
                    if (oldPhoneCode != null)
                    {
                        oldPhoneCode.IsSelected = false;
                    }

                    _selectedPhoneCode.IsSelected = true;

                    // A plausible number is reported again so listeners receive the new country
                    // code with it. Invalid text produces no event.
                    if (IsPhonePossiblyCorrect(_phoneNumberText))
                    {
                        this.RaisePhoneNumberChanged();
                    }
                }
            }
        }

        private const int MIN_PHONE_LENGTH = 7;
        private const int MAX_PHONE_LENGTH = 12;
        /// <summary>
        /// The pattern is built from the constants and accepts only 7 to 12 digits with nothing
        /// else. For example, "5551234" matches, while "555-1234" and "555123" do not.
        /// </summary>
        private static readonly Regex _simplePhoneNumberValidation = new Regex($@"^\d{{{MIN_PHONE_LENGTH},{MAX_PHONE_LENGTH}}}$", RegexOptions.Compiled);

        private readonly IFeatureToggle _featureToggle;

        public bool IsPhonePossiblyCorrect(string phoneNumber)
        {
            return _simplePhoneNumberValidation.IsMatch(phoneNumber);
        }

        private void RaisePhoneNumberChanged()
        {
            // When parsing fails, Number is 0. Twelve digits always fit in a long, so valid text
            // always parses.
            long.TryParse(_phoneNumberText, out var parsedPhoneNumber);

            this.PhoneNumberChanged?.Invoke(this, new PhoneNumber()
            {
                IsValid = IsPhonePossiblyCorrect(_phoneNumberText),
                CountryCode = SelectedPhoneCode.CountryCode,
                Number = parsedPhoneNumber
            });
        }

        private bool _hasError;
        public bool HasError
        {
            get => _hasError;
            private set => SetProperty(ref _hasError, value);
        }

        private Visibility _enterPromptVisibility;
        public Visibility EnterPromptVisibility
        {
            get => _enterPromptVisibility;
            private set => SetProperty(ref _enterPromptVisibility, value);
        }

        private bool _isInputFocused;
        public bool IsInputFocused
        {
            get => _isInputFocused;
            set => SetProperty(ref _isInputFocused, value);
        }

        public int MaxPhoneLength => MAX_PHONE_LENGTH;

        public ObservableCollection<PhoneCode> PhoneCodes { get; }

        private string _phoneNumberText = string.Empty;

        public PhoneNumberControlViewModel()
            : this(Mediator.EventAggregator, FeatureToggle.Instance)
        {
        }

        internal PhoneNumberControlViewModel(IEventAggregator eventAggregator, IFeatureToggle featureToggle)
        {
            // The aggregator is checked and used only in this constructor; no reference to it is
            // stored.
            _ = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));

            this.PhoneCodes = InternationalPhone.PhoneCodes;
            // The constructor blocks until the country code is available. With the text still
            // empty, the selection below raises no event.
            var country = _featureToggle.GetCountryCodeAsync().GetAwaiter().GetResult();
            this.SelectedPhoneCode = GetPhoneCode(country);

            GotFocusCommand = new DelegateCommand(() => this.GotFocusCommandExecute());
            LostFocusCommand = new DelegateCommand(() => this.LostFocusCommandExecute());
            TextChangedCommand = new DelegateCommand<string>((string updatedText) => this.TextChangedCommandExecute(updatedText));

            eventAggregator.GetEvent<UpdatePhoneNumberErrorEvent>().
                Subscribe((UpdatePhoneNumberErrorEventArgs updatePhoneNumberErrorEventArgs) => OnUpdatePhoneNumberError(updatePhoneNumberErrorEventArgs));
        }

        /// <summary>
        /// Only these four codes map to their own entries. Any other value, including null, falls
        /// back to the United States.
        /// </summary>
        private PhoneCode GetPhoneCode(string countryCode)
        {
            switch (countryCode)
            {
                case "GB":
                    return InternationalPhone.UnitedKingdom;
                case "IN":
                    return InternationalPhone.India;
                case "CN":
                    return InternationalPhone.China;
                case "MX":
                    return InternationalPhone.Mexico;
                default:
                    return InternationalPhone.UnitedStates;
            }
        }

        private void OnUpdatePhoneNumberError(UpdatePhoneNumberErrorEventArgs updatePhoneNumberErrorEventArgs)
        {
            this.HasError = updatePhoneNumberErrorEventArgs.HasError;
        }

        private void TextChangedCommandExecute(string updatedPhoneNumber)
        {
            // Null is treated as empty. Identical text returns early, so repeated notifications
            // raise no duplicate events.
            updatedPhoneNumber = updatedPhoneNumber ?? string.Empty;

            if (_phoneNumberText == updatedPhoneNumber)
            {
                return;
            }

            bool phonePossiblyCorrect = this.IsPhonePossiblyCorrect(updatedPhoneNumber);

            if (phonePossiblyCorrect)
            {
                // Reaching a plausible number clears IsInputFocused.
                this.IsInputFocused = false;
            }

            // Worked cases: "555123" to "5551234" reports valid; "5551234" to "55512345" reports
            // valid again; "5551234" to "555123" reports invalid; "555123" to "55512" reports
            // nothing. The previous text is read before it is overwritten below.
            bool phonePossiblyInCorrect = this.IsPhonePossiblyCorrect(_phoneNumberText) && !this.IsPhonePossiblyCorrect(updatedPhoneNumber);

            _phoneNumberText = updatedPhoneNumber;

            if (phonePossiblyCorrect || phonePossiblyInCorrect)
            {
                this.RaisePhoneNumberChanged();
            }
        }

        private void GotFocusCommandExecute()
        {
            this.EnterPromptVisibility = Visibility.Collapsed;
            this.IsInputFocused = true;
        }

        private void LostFocusCommandExecute()
        {
            // The prompt reappears only if the field was left empty. Gaining focus always hides
            // it.
            if (string.IsNullOrEmpty(_phoneNumberText))
            {
                this.EnterPromptVisibility = Visibility.Visible;
            }
        }

        internal event EventHandler<PhoneNumber> PhoneNumberChanged;
    }
}
