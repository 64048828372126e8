/*
 * Code-behind for a verification code entry control that accepts only ASCII digits from typing and
 * pasting and blocks Space. It relays the view model's verification code change notifications
 * through its own VerificationCodeChanged event. The view model is read from the DataContext once,
 * after the XAML loads. Loaded subscribes to it and Unloaded removes that subscription, so
 * relaying happens only while the control is loaded.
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
    public sealed partial class PhoneValidationControl : UserControl
    {
        public event EventHandler<VerificationCode> VerificationCodeChanged;

        /// <summary>
        /// Finds any run of characters outside ASCII 0-9; any match means the text is not a number.
        /// </summary>
        private static readonly Regex _isNumberRegex =
            new Regex(@"[^0-9]+", RegexOptions.Compiled);

        private readonly PhoneValidationControlViewModel _viewModel;

        public PhoneValidationControl()
        {
            InitializeComponent();

            // Read once; a DataContext that is not a PhoneValidationControlViewModel here, or that
            // is set later, leaves the event unrelayed.
            _viewModel = DataContext as PhoneValidationControlViewModel;
        }

        private void OnUserControlLoaded(object d, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            if (_viewModel != null)
            {
                _viewModel.VerificationCodeChanged += OnVerificationCodeChanged;
            }
        }

        private void OnUserControlUnloaded(object d, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            if (_viewModel != null)
            {
                _viewModel.VerificationCodeChanged -= OnVerificationCodeChanged;
            }
        }

        private void OnVerificationCodeChanged(object sender, VerificationCode verificationCode)
        {
            // The view model stays the sender, so handlers do not receive this control.
            VerificationCodeChanged?.Invoke(sender, verificationCode);
        }

        private void OnVerificationCodeInputPreviewTextInput(object _,
            TextCompositionEventArgs textCompositionEventArgs)
        {
            // Handled rejects the keystroke; "7" passes, while "x" or a full-width digit is
            // dropped.
            textCompositionEventArgs.Handled = !IsNumber(textCompositionEventArgs.Text);
        }

        private void OnVerificationCodePreviewKeyDown(object _, KeyEventArgs keyEventArgs)
        {
            // Space does not reach PreviewTextInput in a TextBox, so it is blocked at the key
            // level instead.
            keyEventArgs.Handled = keyEventArgs.Key == Key.Space;
        }

        private void OnVerificationCodeInputPasting(object _, DataObjectPastingEventArgs dataObjectPastingEventArgs)
        {
            // Do not allow the OS native logic to handle paste text into the textbox
            dataObjectPastingEventArgs.Handled = true;

            // The paste proceeds only when string data is present and IsNumber accepts it; every
            // other case falls through to the cancel below.
            if (dataObjectPastingEventArgs.DataObject.GetDataPresent(DataFormats.StringFormat) &&
                IsNumber(dataObjectPastingEventArgs.DataObject.GetData(DataFormats.StringFormat) as string))
            {
                // Allowed to paste numbers
                return;
            }

            // Handle paste manually but cancel pasting
            dataObjectPastingEventArgs.CancelCommand();
        }

        /// <summary>
        /// Returns false for null and true for the empty string, since an empty string has nothing
        /// to match; for example "0427" gives true and "04 27" gives false.
        /// </summary>
        private static bool IsNumber(string verificationCodeText)
        {
            return verificationCodeText != null && !_isNumberRegex.IsMatch(verificationCodeText);
        }
    }
}
