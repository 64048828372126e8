/*
 * Supplies the text, colour and image for the finish screen shown after feedback is sent, and lets
 * the user close the dialog. Setting IsSuccessView fills the other four display properties in one
 * step, choosing success or error content. On success, the thank-you text differs when the module
 * was initialised as Oasis. The close command publishes "navToClose" on NavEvent, which the
 * container view model turns into a dialog close request. The parameterless constructor pulls the
 * event aggregator from the service locator, so a locator must be set up before this constructor
 * runs.
 */
using System;
using System.Windows;

using OmenFeedback.Enums;
using OmenFeedback.Events;
using OmenFeedback.Models;
using OmenFeedback.Properties;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace OmenFeedback.ViewModels
{
    public class FeedbackFinishViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        private bool _isSuccessView;
        private string _finishHeaderColor;
        private string _finishMessageTitle;
        private string _finishMessage;
        private Uri _finishImagePath;

        public DelegateCommand CloseCommand { get; set; }
        public bool IsSuccessView
        {
            get => _isSuccessView;
            // OnSuccessChanged runs on every assignment, even when the value is unchanged, because
            // it ignores SetProperty's result.
            set { SetProperty(ref _isSuccessView, value); OnSuccessChanged(); }
        }
        public string FinishHeaderColor
        {
            get => _finishHeaderColor;
            set => SetProperty(ref _finishHeaderColor, value);
        }
        public string FinishMessageTitle
        {
            get => _finishMessageTitle;
            set => SetProperty(ref _finishMessageTitle, value);
        }
        public string FinishMessage
        {
            get => _finishMessage;
            set => SetProperty(ref _finishMessage, value);
        }
        public Uri FinishImagePath
        {
            get => _finishImagePath;
            set => SetProperty(ref _finishImagePath, value);
        }

        public static readonly string KEY_IS_SUCCESS = "IsSuccess";
        /// <summary>
        /// Pack URIs into the OmenFeedback assembly's resources; constructing the Uri checks only
        /// its format, not that the image exists.
        /// </summary>
        public static readonly string SUCCESS_IMAGE_URI = "pack://application:,,,/OmenFeedback;component/Resources/Images/icons-success@3x.png";
        public static readonly string FAILURE_IMAGE_URI = "pack://application:,,,/OmenFeedback;component/Resources/Images/icon-error@3x.png";

        /// <summary>
        /// Used by the XAML DataContext; takes the application's event aggregator.
        /// </summary>
        public FeedbackFinishViewModel()
            : this(CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>())
        {
        }

        public FeedbackFinishViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            CloseCommand = new DelegateCommand(CloseCommandExecute);
        }

        public void CloseCommandExecute()
        {
            // This string must match the "navToClose" case in the container view model exactly, or
            // nothing happens.
            _eventAggregator.GetEvent<NavEvent>().Publish("navToClose");
        }

        private void OnSuccessChanged()
        {
            if (IsSuccessView)
            {
                // INIT_TYPE is read at the moment IsSuccessView is set, so a later change to it
                // does not update the message.
                if (OmenFeedbackModule.INIT_TYPE == InitType.Oasis)
                {
                    FinishMessage = Resources.ThankYou_Oasis;
                }
                else
                {
                    FinishMessage = Resources.ThankYou;
                }
                // Colours are kept as six hex RGB digits without a leading '#'.
                FinishHeaderColor = "00d963";
                FinishMessageTitle = Resources.Status_Success;
                FinishImagePath = new Uri(SUCCESS_IMAGE_URI);
            }
            else
            {
                FinishHeaderColor = "EC1F2E";
                FinishMessageTitle = Resources.Status_Error;
                FinishMessage = Resources.Finish_Error;
                FinishImagePath = new Uri(FAILURE_IMAGE_URI);
            }
        }
    }
}
