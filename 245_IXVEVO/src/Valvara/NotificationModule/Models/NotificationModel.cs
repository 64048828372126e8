/*
 * Represents one notification entry for data binding: most fields are plain strings, numbers and
 * timestamps with no change notification, while the expand, arrow and action-menu flags notify
 * bound views when they change. The constructor wires four commands to internal handlers.
 * Expanding flips IsExpanded and reports analytics only when the item opens. A click resets
 * NotificationClickHandled and publishes the item itself through the shared EventAggregator as a
 * NotificationClickEvent. The three-dot button opens the action menu and reports analytics, and
 * leaving the menu control closes it again.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.NotificationModule.Events;
using NotificationCommonLib.Utilities;
using NotificationCommonLib.Utility;
using Prism.Commands;
using Prism.Mvvm;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.NotificationModule.Models
{
    /// <summary>
    /// NotificationModel
    /// </summary>
    public class NotificationModel : BindableBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// ToastTag
        /// </summary>
        public string ToastTag { get; set; } = string.Empty;

        /// <summary>
        /// Content
        /// </summary>
        public string Content { get; set; } = string.Empty;

        /// <summary>
        /// EventId
        /// </summary>
        public string EventId { get; set; } = string.Empty;

        /// <summary>
        /// EventType
        /// </summary>
        public string EventType { get; set; } = string.Empty;

        /// <summary>
        /// OriginatedBy
        /// </summary>
        public string OriginatedBy { get; set; } = string.Empty;

        /// <summary>
        /// UserId
        /// </summary>
        public string UserId { get; set; } = string.Empty;

        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// UrlDisplay
        /// </summary>
        public string UrlDisplay { get; set; } = string.Empty;

        /// <summary>
        /// PromotedPage
        /// </summary>
        public string PromotedPage { get; set; } = string.Empty;

        /// <summary>
        /// PromotedPageSecondLevel
        /// </summary>
        public string PromotedPageSecondLevel { get; set; } = string.Empty;

        /// <summary>
        /// Url
        /// </summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// Level
        /// </summary>
        public string Level { get; set; } = string.Empty;

        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// NotificationType
        /// </summary>
        public string NotificationType { get; set; } = string.Empty;

        /// <summary>
        /// Category
        /// </summary>
        public string Category { get; set; } = string.Empty;

        /// <summary>
        /// SubCategory
        /// </summary>
        public string SubCategory { get; set; } = string.Empty;

        /// <summary>
        /// NotificationPicture
        /// </summary>
        public string NotificationDisplayPicture { get; set; } = string.Empty;

        /// <summary>
        /// DisplayPictureOpacity
        /// </summary>
        public double DisplayPictureOpacity { get; set; } = NotificationConstants.OPACITY_1_0;

        /// <summary>
        /// State
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// ToastTimeStamp
        /// </summary>
        public long ToastTimeStamp { get; set; }

        /// <summary>
        /// ExpiryTimeStamp
        /// </summary>
        public long ExpiryTimeStamp { get; set; }

        /// <summary>
        /// ActivationTimeStamp
        /// </summary>
        public long ActivationTimeStamp { get; set; }

        /// <summary>
        /// ElapsedDuration
        /// </summary>
        public string ElapsedDuration { get; set; }

        /// <summary>
        /// FriendlyId
        /// </summary>
        public string FriendlyId { get; set; }

        /// <summary>
        /// ScheduleAt
        /// </summary>
        public string ScheduleAt { get; set; }

        /// <summary>
        /// ShownState
        /// </summary>
        public int ShownState { get; set; }

        /// <summary>
        /// CreatedAt
        /// </summary>
        public long CreatedAt { get; set; }

        /// <summary>
        /// UpdatedAt
        /// </summary>
        public long UpdatedAt { get; set; }

        /// <summary>
        /// RequesterClientId
        /// </summary>
        public string RequesterClientId { get; set; }

        /// <summary>
        /// ReceiverClientId
        /// </summary>
        public string ReceiverClientId { get; set; }

        /// <summary>
        /// clientVisibility
        /// </summary>
        public bool clientVisibility { get; set; }

        /// <summary>
        /// Backing field for IsExpanded; the constructor leaves it false, so every item starts
        /// collapsed.
        /// </summary>
        private bool _isExpanded;
        private bool _isExpandedArrow;

        /// <summary>
        /// IsExpanded
        /// </summary>
        public bool IsExpanded
        {
            // Reads the backing field directly, so reading the property has no side effects.
            get { return _isExpanded; }
            set
            {
                // Stores the value before raising the notification, so bound views that read back
                // during the event see the new state.
                _isExpanded = value;
                // Raised on every set, even when the value is unchanged, unlike ShowActionMenu,
                // which goes through SetProperty.
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// IsExpandedArrow
        /// </summary>
        public bool IsExpandedArrow
        {
            // Nothing in this class reads or writes this flag apart from its own getter and
            // setter.
            get { return _isExpandedArrow; }
            set
            {
                // Same pattern as IsExpanded: the field is assigned first, then the change is
                // announced.
                _isExpandedArrow = value;
                // Raised unconditionally, so assigning the same value twice notifies bindings
                // twice.
                RaisePropertyChanged(nameof(IsExpandedArrow));
            }
        }

        /// <summary>
        /// IsWarning
        /// </summary>
        public bool IsWarning { get; set; }

        /// <summary>
        /// ActionMenuCollection
        /// </summary>
        public ObservableCollection<ActionMenu> ActionMenuCollection { get; set; }

        /// <summary>
        /// Backing field for ShowActionMenu; it is set true by the three-dot command and false when
        /// the mouse leaves the menu control.
        /// </summary>
        private bool _showActionMenu;

        /// <summary>
        /// ShowActionMenu
        /// </summary>
        public bool ShowActionMenu
        {
            get => _showActionMenu;
            // Prism's SetProperty raises PropertyChanged only when the value actually differs, so
            // opening an already open menu notifies nothing.
            set => SetProperty(ref _showActionMenu, value);
        }

        /// <summary>
        /// NotificationClickHandled
        /// </summary>
        public bool NotificationClickHandled { get; set; }

        /// <summary>
        /// UrlCommand
        /// </summary>
        public bool UrlCommand { get; set; }

        /// <summary>
        /// RemoveCommand
        /// </summary>
        public bool RemoveCommand { get; set; }

        /// <summary>
        /// NotificationModel
        /// </summary>
        public NotificationModel()
        {
            // Each command wraps a parameterless handler and has no can-execute predicate, so
            // bound controls always see the command as enabled.
            ExpandNotificationCommand = new DelegateCommand(ExpandNotification);
            NotificationClickCommand = new DelegateCommand(NotificationClickCommandExecute);
            ThreeDotButtonMouseDownCommand = new DelegateCommand(ThreeDotButtonMouseDownCommandExecute);
            ActionMenuControlMouseLeaveCommand = new DelegateCommand(ActionMenuControlMouseLeaveCommandExecute);
        }

        /// <summary>
        /// ExpandNotificationCommand
        /// </summary>
        public DelegateCommand ExpandNotificationCommand { get; set; }

        /// <summary>
        /// NotificationClickCommand
        /// </summary>
        public DelegateCommand NotificationClickCommand { get; set; }

        /// <summary>
        /// ThreeDotButtonMouseDownCommand
        /// </summary>
        public DelegateCommand ThreeDotButtonMouseDownCommand { get; set; }

        /// <summary>
        /// ActionMenuControlMouseLeaveCommand
        /// </summary>
        public DelegateCommand ActionMenuControlMouseLeaveCommand { get; set; }

        /// <summary>
        /// ExpandNotification
        /// </summary>
        internal void ExpandNotification()
        {
            // Toggles rather than sets, so each execution alternates between expanded and
            // collapsed.
            IsExpanded = !IsExpanded;

            // Only the transition to expanded is reported; collapsing an item sends no analytics.
            if (IsExpanded)
            {
                // Chooses Floating when the settings utility reports the "floating" setting
                // enabled for this item's Category, and Toast otherwise. The choice is passed to
                // analytics as a long value.
                var isFloatNotificationSetting = new NotificationSettingsUtility().IsNotificationSettingsEnabled(Category, "floating") ? ToastOrFloatingNotification.Floating : ToastOrFloatingNotification.Toast;
                // If AnaLibTrackEvent is null, the null-conditional operator skips the whole
                // chain, including SendAsync. Otherwise the returned task is not awaited, so the
                // command returns without waiting for the send. The item's Title is used as the
                // event label.
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.Notifications.ToString(), AnalyticsEventActionNames.NotificationExpanded.ToString(), Title, (long)isFloatNotificationSetting).SendAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// NotificationClickCommandExecute
        /// </summary>
        internal void NotificationClickCommandExecute()
        {
            // Reset before publishing so the flag starts false for this click; a subscriber can
            // set it to record that the click was handled.
            NotificationClickHandled = false;
            // Publishes the model instance itself, not a copy, so subscribers can read and change
            // this item's properties directly.
            EventAggregator.GetEvent<NotificationClickEvent>().Publish(this);
        }

        /// <summary>
        /// ThreeDotButtonMouseDownCommandExecute
        /// </summary>
        internal void ThreeDotButtonMouseDownCommandExecute()
        {
            // Opens the menu before sending analytics, so the UI change does not depend on whether
            // the analytics service is available.
            ShowActionMenu = true;
            // Builds the label from Category and FriendlyId: for example, Category "Games" and
            // FriendlyId "x1" give "Games - x1". FriendlyId has no initializer, so if it was never
            // set the label ends in "Games - ".
            string eventLabel = $"{Category} - {FriendlyId}";
            // Sent on every press, even when the menu is already open. As with the expand event, a
            // null AnaLibTrackEvent skips the send, and the returned task is not awaited.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.Notifications.ToString(), AnalyticsEventActionNames.NotificationAction.ToString(), eventLabel).SendAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// ActionMenuControlMouseLeaveCommandExecute
        /// </summary>
        internal void ActionMenuControlMouseLeaveCommandExecute()
        {
            // The only code in this class that closes the menu; with SetProperty, leaving an
            // already closed menu raises no notification.
            ShowActionMenu = false;
        }
    }
}
