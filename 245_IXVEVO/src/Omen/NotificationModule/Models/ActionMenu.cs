using static IXVEVO.Omen.Core.Common.Events.Mediator;
namespace IXVEVO.Omen.NotificationModule.Models
{
    using IXVEVO.Omen.NotificationModule.Events;
    using Prism.Commands;
    using Prism.Mvvm;
    using System;

    /// <summary>
    /// ActionMenu is inherited from BindableBase. For binding properties on applied event.
    /// </summary>
    public class ActionMenu : BindableBase
    {
        private string _menuName;
        private string _menuImage;
        private string _menuImageHover;
        private bool _isEnabled;
        private bool _isToggleOn;

        /// <summary>
        /// Gets or sets the ActionMenuCommand.
        /// </summary>
        public DelegateCommand<string> ActionMenuCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionMenu"/> class.
        /// </summary>
        public ActionMenu()
        {
            // The command is created once per instance; what it does is decided by MenuType at
            // execution time, so MenuType can be set after construction.
            ActionMenuCommand = new DelegateCommand<string>(ActionMenuCommandExecute);
        }

        /// <summary>
        /// Gets or sets the MenuName.
        /// </summary>
        public string MenuName
        {
            get { return _menuName; }
            set { SetProperty(ref _menuName, value); }
        }

        /// <summary>
        /// Gets or sets the MenuType.
        /// </summary>
        public ActionMenuType MenuType { get; set; }

        /// <summary>
        /// Gets or sets the MenuDescription.
        /// </summary>
        public string MenuDescription { get; set; }

        /// <summary>
        /// Gets or sets the MenuImage.
        /// </summary>
        public string MenuImage
        {
            get { return _menuImage; }
            set { SetProperty(ref _menuImage, value); }
        }

        /// <summary>
        /// Gets or sets the MenuImageHover.
        /// </summary>
        public string MenuImageHover
        {
            get { return _menuImageHover; }
            set { SetProperty(ref _menuImageHover, value); }
        }

        /// <summary>
        /// Gets or sets the MenuImageDisabled.
        /// </summary>
        public string MenuImageDisabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the IsEnabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the IsToggleOn.
        /// </summary>
        public bool IsToggleOn
        {
            get { return _isToggleOn; }
            set { SetProperty(ref _isToggleOn, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the IsVisible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Action Menu CommandExecute.
        /// </summary>
        /// <param name="notificationId">notification Id.</param>
        internal void ActionMenuCommandExecute(string notificationId)
        {
            // Only Delete and TurnOffAlert are handled; any other menu type makes the command do
            // nothing.
            switch (MenuType)
            {
                case ActionMenuType.Delete:
                    DeleteActionMenuCommandExecute(notificationId);
                    break;
                case ActionMenuType.TurnOffAlert:
                    TurnOffActionMenuCommandExecute(notificationId);
                    break;
            }
        }

        /// <summary>
        /// Delete Action Menu Command Execute.
        /// </summary>
        /// <param name="notificationId">notification Id.</param>
        internal void DeleteActionMenuCommandExecute(string notificationId)
        {
            // The menu only publishes the id; subscribers of DeleteNotificationEvent remove the
            // notification.
            EventAggregator.GetEvent<DeleteNotificationEvent>().Publish(notificationId);
        }

        /// <summary>
        /// TurnOffActionMenu Command To Execute.
        /// </summary>
        /// <param name="notificationId">notification Id.</param>
        public void TurnOffActionMenuCommandExecute(string notificationId)
        {
            // The published tuple carries the notification id and the IsEnabled value that chose
            // the event, so subscribers can log both.
            Tuple<string, bool> dataToLog = new (notificationId, IsEnabled);

            // IsEnabled decides the direction: true publishes TurnONAlertsEvent and false
            // publishes TurnOffAlertsEvent, even though both go through the TurnOffAlert menu
            // type.
            if (IsEnabled)
            {
                EventAggregator.GetEvent<TurnONAlertsEvent>().Publish(dataToLog);
            }
            else
            {
                EventAggregator.GetEvent<TurnOffAlertsEvent>().Publish(dataToLog);
            }
        }
    }
}
