/*
 * Feedback form view that fills its view model from Prism navigation parameters and picks the type
 * list and title by init type. It relays UI changes through the shared event aggregator. A send
 * hit moves focus to the status header. A focus request moves it to the title. The comment box
 * publishes CommentChanged only when it turns non-empty or empty. Validation errors are set as
 * automation item status so assistive tools can announce them.
 */
using Microsoft.Win32;
using OmenFeedback.Enums;
using OmenFeedback.Events;
using OmenFeedback.Properties;
using OmenFeedback.ViewModels;
using Prism.Regions;
using System;
using System.Collections;
using System.IO.Compression;
using System.Net.Http;
using System.Management;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using OmenFeedback.Views;
using OmenFeedback.Validators;


namespace OmenFeedback.Views
{
    /// <summary>
    /// Interaction logic for FeedbackFormControl.xaml
    /// </summary>
    public partial class FeedbackFormControl : UserControl
    {
        private FeedbackFormControlViewModel _vm;
        private string _lastText;
        public FeedbackFormControl(NavigationParameters navParams)
             
        {
            this.InitializeComponent();
            Mediator.Instance.GetEventAggregator().GetEvent<SendButtomHit>().Subscribe(SendButtonHandler);
            // UIThread makes the handler run on the UI thread, where Focus must be called,
            // whatever thread publishes.
            Mediator.Instance.GetEventAggregator().GetEvent<SetFeedbackFormControlFocus>().Subscribe(SetFocusHandler, Prism.Events.ThreadOption.UIThread);
            _vm = DataContext as FeedbackFormControlViewModel;
            string name = navParams.GetValue<string>("name");
            string email = navParams.GetValue<string>("email");
            string stack = navParams.GetValue<string>("stack");
            string version = navParams.GetValue<string>("version");
            string feedbackType = navParams.GetValue<string>("feedbacktype");
            string initType = navParams.GetValue<string>("inittype");
            // A missing or empty parameter keeps the view model's own default.
            if (!String.IsNullOrEmpty(name))
            {
                _vm.Name = name;
            }
            if (!String.IsNullOrEmpty(email))
            {
                _vm.Email = email;
            }
            if (!String.IsNullOrEmpty(stack))
            {
                _vm.FeedbackForm.Stack = stack;
            }
            if (!String.IsNullOrEmpty(version))
            {
                _vm.FeedbackForm.Version = version;
            }
            // With no type given, "issue" is parsed. TryParse matches enum names case-sensitively,
            // so "report" selects FeedbackType.report, while an unmatched value such as "Issue"
            // leaves the form's type unchanged.
            if (String.IsNullOrEmpty(feedbackType))
            {
                feedbackType = "issue";
            }
            FeedbackType fbType ;
            if (Enum.TryParse<FeedbackType>(feedbackType, out fbType)) {
                _vm.FeedbackForm.Type = fbType;
                _vm.SelectedFeedbackType = _vm.GetDescription(fbType);
            }
            // "Oasis" drops the gamerhandle option and uses the Oasis title. Any other non-empty
            // value changes neither the list, the title nor INIT_TYPE. A missing value drops the
            // report option and sets OGH.
            if (!String.IsNullOrEmpty(initType))
            {
                if (initType == "Oasis")
                {
                    _vm.FeedbackTypes.Remove(_vm.GetDescription(FeedbackType.gamerhandle));
                    _vm.Feedback_Title = Properties.Resources.Feedback_Title_Oasis;
                    OmenFeedbackModule.INIT_TYPE = InitType.Oasis;
                }
            }
            else
            {
                _vm.FeedbackTypes.Remove(_vm.GetDescription(FeedbackType.report));
                _vm.Feedback_Title = Properties.Resources.Feedback_Title;
                OmenFeedbackModule.INIT_TYPE = InitType.OGH;
            }
        }

        private void SetFocusHandler()
        {
            FeedbackTitleTextBlock.Focus();
        }
      

        private void SendButtonHandler()
        {
            StatusHeader.Focus();
        }

        private void FeedbackFormControl_Loaded(object sender, RoutedEventArgs e)
        {
            
                FeedbackType_ComboBox.IsDropDownOpen = true;
                FeedbackType_ComboBox.IsDropDownOpen = false;
        
        }

        private void TextChangedEventHandler(object sender, TextChangedEventArgs args)
        {

            // Publishes only on transitions: null to "a" publishes true, "a" to "ab" publishes
            // nothing, and "ab" to "" publishes false.
            if ((_lastText == null || string.IsNullOrEmpty(_lastText)) &&
                    !(string.IsNullOrEmpty(CommentInputTextBox.Text)))
            {
                Mediator.Instance.GetEventAggregator().GetEvent<CommentChanged>().Publish(true);
            }
            else
            {
                //Text is becoming empty
                if (_lastText != null && _lastText.Length > 0 && string.IsNullOrEmpty(CommentInputTextBox.Text))
                {
                    Mediator.Instance.GetEventAggregator().GetEvent<CommentChanged>().Publish(false);
                }
            }

            _lastText = CommentInputTextBox.Text;
        }

        private void CloseButtonLostFocusHandler(object sender, RoutedEventArgs e)
        {
            // Focus wraps to the title after the close button loses it. The automation event lets
            // screen readers announce the move, and it is skipped when no peer exists.
            FeedbackTitleTextBlock.Focus();
            var peer = UIElementAutomationPeer.FromElement(FeedbackTitleTextBlock);
            if (peer != null)
            {
                peer.RaiseAutomationEvent(AutomationEvents.AutomationFocusChanged);
            }
        }

        private void NameInputTextBox_Error(object sender, ValidationErrorEventArgs e)
        {  
            string errorMessage = e.Error.ErrorContent.ToString();
            // Acts only when an error is added; a removed error changes nothing here.
            if (e.Action == ValidationErrorEventAction.Added && sender is UIElement element)
            {
                // Sets the error text as item status, raises the matching property change for
                // automation clients, then focuses the invalid box.
                AutomationProperties.SetItemStatus(element, errorMessage);
                AutomationPeer peer = UIElementAutomationPeer.FromElement(element);
                peer?.RaisePropertyChangedEvent(AutomationElementIdentifiers.ItemStatusProperty, "", errorMessage);
                element.Focus();
            }

        }
     
        /// <summary>
        /// Runs on any text change of its sender and copies EmailInput's current validation state
        /// into IsValidEmail; false means the email box has an error.
        /// </summary>
        private void NameInputTextBox_TextChanged(object sender,TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                (this.DataContext as FeedbackFormControlViewModel).IsValidEmail = !Validation.GetHasError(EmailInput);
            }
        }
    }
    }
