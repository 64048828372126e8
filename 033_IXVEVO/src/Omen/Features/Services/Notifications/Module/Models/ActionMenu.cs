/*
 * Holds one entry of a notification's action menu, with bindable name, image, hover image, enabled
 * and toggle state, and a command that acts on a notification id according to MenuType. When run,
 * the command publishes an event on the shared EventAggregator. Delete sends only the id.
 * TurnOffAlert sends the id paired with the current IsEnabled value, and that same value picks
 * between the turn-on and turn-off events.
 */
using IXVEVO.Omen.Features.Services.Notifications.Module.Events;
using Prism.Commands;
using Prism.Mvvm;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using System;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
    public class ActionMenu : BindableBase
    {
        private string _menuName;
        private string _menuImage;
        private string _menuImageHover;
        private bool _isEnabled;
        private bool _isToggleOn;
        public DelegateCommand<string> ActionMenuCommand { get; set; }

        public ActionMenu()
        {
            // The command is created in the constructor, so a view can bind and invoke it as soon
            // as the object exists; its string parameter is the notification id passed on to the
            // publish methods.
            ActionMenuCommand = new DelegateCommand<string>(ActionMenuCommandExecute);
        }

        public string MenuName
        {
            get { return _menuName; }
            set { SetProperty(ref _menuName, value); }
        }
        public ActionMenuType MenuType { get; set; }
        public string MenuDescription { get; set; }

        public string MenuImage
        {
            get { return _menuImage; }
            set { SetProperty(ref _menuImage, value); }
        }

        public string MenuImageHover
        {
            get { return _menuImageHover; }
            set { SetProperty(ref _menuImageHover, value); }
        }

        public string MenuImageDisabled { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        public bool IsToggleOn
        {
            get { return _isToggleOn; }
            set { SetProperty(ref _isToggleOn, value); }
        }

        public bool IsVisible { get; set; }

        internal void ActionMenuCommandExecute(string notificationId)
        {
            // MenuType values other than Delete and TurnOffAlert fall through the switch, so the
            // command does nothing for them.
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

        internal void DeleteActionMenuCommandExecute(string notificationId)
        {
            EventAggregator.GetEvent<DeleteNotificationEvent>().Publish(notificationId);
        }

        public void TurnOffActionMenuCommandExecute(string notificationId)
        {
            // The tuple's flag always equals the branch taken: an enabled entry publishes
            // TurnONAlertsEvent with (id, true), a disabled one publishes TurnOffAlertsEvent with
            // (id, false).
            Tuple<string, bool> turnOnOffData = new Tuple<string, bool>(notificationId, IsEnabled);
            if (IsEnabled)
            {
                EventAggregator.GetEvent<TurnONAlertsEvent>().Publish(turnOnOffData);
            }
            else
            {
                EventAggregator.GetEvent<TurnOffAlertsEvent>().Publish(turnOnOffData);
            }
        }
    }
}
