/*
 * Bindable state for a single notification entry, with data properties that outside code fills in
 * and commands that are wired up in the constructor. Expanding the entry flips IsExpanded and,
 * only when the entry opens, sends an analytics event. A click publishes the model itself through
 * the event aggregator. The three-dot button opens the action menu and mouse-leave closes it.
 * Mouse-enter measures the message TextBlock to decide whether the expand arrow is needed.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.Features.Services.Notifications.Module.Events;
using Prism.Commands;
using Prism.Mvvm;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using utilitiesConstant = IXVEVO.Omen.Features.Services.Notifications.Common.Utilities.NotificationConstants;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
    public enum ActionMenuType
    {
        Delete,
        TurnOffAlert
    }

    /// <summary>
    /// Only IsExpanded, IsExpandedArrow and ShowActionMenu raise PropertyChanged, so changing any
    /// other property after binding does not refresh the view.
    /// </summary>
    public class NotificationModel : BindableBase
    {
        private bool _showActionMenu;
        private bool _isExpanded;
        private bool _isExpandedArrow;

        public string ID { get; set; } = string.Empty;
        public string ToastTag { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public int State { get; set; }
        public string EventId { get; set; } = string.Empty;
        public string EventType { get; set; } = string.Empty;
        public long ToastTimeStamp { get; set; }
        public long ExpiryTimeStamp { get; set; }
        public long ActivationTimeStamp { get; set; }
        public string ElapsedDuration { get; set; }
        public string FriendlyId { get; set; }
        public string OriginatedBy { get; set; } = string.Empty;
        public string UserId { get; set; } = string.Empty;
        public string ScheduleAt { get; set; }
        public int ShownState { get; set; }
        public long CreatedAt { get; set; }
        public long UpdatedAt { get; set; }
        public string RequesterClientId { get; set; }
        public string ReceiverClientId { get; set; }
        public string Title { get; set; } = string.Empty;
        public string UrlDisplay { get; set; } = string.Empty;
        public string PromotedPage { get; set; } = string.Empty;
        public string PromotedPageSecondLevel { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public bool clientVisibility { get; set; }
        public string Level { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty; 
        public string NotificationType { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public string SubCategory { get; set; } = string.Empty;
        public string NotificationDisplayPicture { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to the shared full-opacity constant unless the caller sets a dimmer value.
        /// </summary>
        public double DisplayPictureOpacity { get; set; } = utilitiesConstant.OPACITY_1_0;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                // ShowActionMenu uses SetProperty, which raises it only on an actual change.
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
        public bool IsExpandedArrow
        {
            get { return _isExpandedArrow; }
            set
            {
                _isExpandedArrow = value;
                RaisePropertyChanged(nameof(IsExpandedArrow));
            }
        }
        public bool IsWarning { get; set; }
        /// <summary>
        /// The constructor does not initialise this collection, so it stays null until a caller
        /// assigns one.
        /// </summary>
        public ObservableCollection<ActionMenu> ActionMenuCollection { get; set; }
        public bool ShowActionMenu
        {
            get { return _showActionMenu; }
            set { SetProperty(ref _showActionMenu, value); }
        }
        public bool NotificationClickHandled { get; set; }
        public bool UrlCommand { get; set; }
        public bool RemoveCommand { get; set; }
        public DelegateCommand ExpandNotificationCommand { get; set; }
        public DelegateCommand NotificationClickCommand { get; set; }
        public DelegateCommand ThreeDotButtonMouseDownCommand { get; set; }
        public DelegateCommand ActionMenuControlMouseLeaveCommand { get; set; }
        public ICommand NotificationListMouseEnterCommand { get; }

        public NotificationModel()
        {
            ExpandNotificationCommand = new DelegateCommand(ExpandNotification);
            NotificationClickCommand = new DelegateCommand(NotificationClickCommandExecute);
            ThreeDotButtonMouseDownCommand = new DelegateCommand(ThreeDotButtonMouseDownCommandExecute);
            ActionMenuControlMouseLeaveCommand = new DelegateCommand(ActionMenuControlMouseLeaveCommandExecute);

            NotificationListMouseEnterCommand = new DelegateCommand<object>(NotificationListMouseEnterCommandExecute);
        }

        internal void ExpandNotification()
        {
            IsExpanded = !IsExpanded;
            if (IsExpanded)
            {
                // If floating notifications are enabled for this Category, the event is tagged
                // Floating; otherwise it is tagged Toast. The enum value is cast to long and sent
                // as the analytics value.
                ToastOrFloatingNotification toastValue = new NotificationSettingsUtility().IsNotificationSettingsEnabled(this.Category, "floating") ? ToastOrFloatingNotification.Floating : ToastOrFloatingNotification.Toast;
                // If AnaLibTrackEvent is null, the null-conditional operator skips the whole
                // chain, including SendAsync. The task is not awaited, so the toggle never waits
                // on the send.
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent
                    ?.SetEventAnalytics(AnalyticsEventCategoryNames.Notifications.ToString(), AnalyticsEventActionNames.NotificationExpanded.ToString(), this.Title,(long)toastValue)
                    .SendAsync().ConfigureAwait(false);
            }
        }

        internal void NotificationClickCommandExecute()
        {
            // The flag is cleared before publishing. Subscribers receive this same instance, so
            // they can read or change it.
            NotificationClickHandled = false;
            NotificationModel notificationModel = this;
            EventAggregator.GetEvent<NotificationClickEvent>().Publish(notificationModel);
        }

        internal void ThreeDotButtonMouseDownCommandExecute()
        {
            ShowActionMenu = true;
            // Falls back to ID when FriendlyId is null or empty. For example, Category "Battery"
            // with an empty FriendlyId and ID "42" gives "Battery - 42".
            string str = !string.IsNullOrEmpty(FriendlyId) ? FriendlyId : ID;
            string friendlyIdValue = $"{Category} - {str}";
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent
                ?.SetEventAnalytics(AnalyticsEventCategoryNames.Notifications.ToString(), AnalyticsEventActionNames.NotificationAction.ToString(),friendlyIdValue)
                .SendAsync().ConfigureAwait(false);
        }

        internal void ActionMenuControlMouseLeaveCommandExecute()
        {
            ShowActionMenu = false;
        }

        private void NotificationListMouseEnterCommandExecute(object param)
        {
            // The command parameter must be the message TextBlock. Any other type makes the cast
            // throw.
            TextBlock messageTextBlock = (TextBlock)param;
            // Once the arrow is on, it stays on, because later mouse-enters skip the measurement.
            if (!IsExpandedArrow)
                IsExpandedArrow = CalculateIsTextTrimmed(messageTextBlock);
        }

        /// <summary>
        /// Lays the text out again with the TextBlock's font, culture, flow direction and DPI,
        /// wrapping at its ActualWidth.
        /// </summary>
        private bool CalculateIsTextTrimmed(TextBlock textBlock)
        {
            var typeface = new Typeface(
                textBlock.FontFamily,
                textBlock.FontStyle,
                textBlock.FontWeight,
                textBlock.FontStretch);

            var pixelsPerDip = VisualTreeHelper.GetDpi(textBlock).PixelsPerDip;

            var formattedText = new FormattedText(
                textBlock.Text,
                Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground,
                pixelsPerDip)
            { MaxTextWidth = textBlock.ActualWidth };
            // The text counts as trimmed if the wrapped height exceeds the visible height, or if
            // its longest unbreakable run is wider than the wrap width. For example, three 16 px
            // lines give 48 > 40 in a 40 px tall block, so the result is true.
            return formattedText.Height > textBlock.ActualHeight || formattedText.MinWidth > formattedText.MaxTextWidth;
        }
    }
}
