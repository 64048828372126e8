/*
 * Code-behind for a phone number entry control that keeps typed and pasted input to digits and
 * relays the view model's phone number change notifications through its own PhoneNumberChanged
 * event. The view model is taken from the DataContext once, right after the XAML loads. Loaded
 * subscribes to its event and Unloaded removes that subscription, so changes are relayed only
 * while the control is in the visual tree.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public sealed partial class PhoneNumberControl : UserControl
    {
        public event EventHandler<PhoneNumber> PhoneNumberChanged;

        /// <summary>
        /// Matches text made only of digits, including the empty string; in .NET, \d also accepts
        /// non-ASCII Unicode digits.
        /// </summary>
        private static readonly Regex _simpleNumberValidation =
            new Regex(@"^\d*$", RegexOptions.Compiled);

        private readonly PhoneNumberControlViewModel _viewModel;

        public PhoneNumberControl()
        {
            InitializeComponent();

            // Read once: if the DataContext is not a PhoneNumberControlViewModel at this point, or
            // is replaced later, no change events are relayed.
            _viewModel = DataContext as PhoneNumberControlViewModel;
        }

        private void OnUserControlLoaded(object d, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            if (_viewModel != null)
            {
                _viewModel.PhoneNumberChanged += OnPhoneNumberChanged;
            }
        }

        private void OnUserControlUnloaded(object d, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            if (_viewModel != null)
            {
                _viewModel.PhoneNumberChanged -= OnPhoneNumberChanged;
            }
        }

        private void OnPhoneNumberChanged(object sender, PhoneNumber phoneNumber)
        {
            // Passes the view model's sender through unchanged, so listeners see the view model,
            // not this control, as the sender.
            PhoneNumberChanged?.Invoke(sender, phoneNumber);
        }

        private bool HasOnlyDigits(string phoneAsText)
        {
            return _simpleNumberValidation.IsMatch(phoneAsText);
        }

        private void OnPhoneNumberPreviewTextInput(object d,
            TextCompositionEventArgs textCompositionEventArgs)
        {
            // Marking the input handled rejects it, so typed text such as "5a" never reaches the
            // box.
            textCompositionEventArgs.Handled = !HasOnlyDigits(textCompositionEventArgs.Text);
        }

        private void OnPhoneNumberPreviewKeyDown(object d, KeyEventArgs keyEventArgs)
        {
            // Space is filtered here because a TextBox does not report Space through
            // PreviewTextInput, so the digit check never sees it.
            keyEventArgs.Handled = keyEventArgs.Key == Key.Space;
        }

        private void OnPhoneNumberInputPasting(object d, DataObjectPastingEventArgs dataObjectPastingEventArgs)
        {
            // Do not allow the OS native logic to handle paste text into the textbox
            dataObjectPastingEventArgs.Handled = true;

            // Only string data made entirely of digits goes through; anything else, including data
            // with no string format, is cancelled.
            if (dataObjectPastingEventArgs.DataObject.GetDataPresent(DataFormats.StringFormat) &&
                HasOnlyDigits(dataObjectPastingEventArgs.DataObject.GetData(DataFormats.StringFormat) as string))
            {
                // Allowed to paste numbers
                return;
            }

            // Handle paste manually but cancel pasting
            dataObjectPastingEventArgs.CancelCommand();
        }
    }
}
