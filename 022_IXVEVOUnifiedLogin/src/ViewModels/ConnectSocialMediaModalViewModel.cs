/*
 * Backs a yes/no dialog about connecting social media. No closes the dialog with ButtonResult.No.
 * Yes runs on a thread-pool task that sends a fixed three-entry contact list to the helper's
 * GetSocialContactListAsync. Then, on the UI thread, it closes with ButtonResult.Yes and publishes
 * either the bulk invite event carrying the results or the single invite event when the results
 * are empty. The dialog's Text is taken from the parameters it is opened with.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels
{
#pragma warning disable CS3009
    public class ConnectSocialMediaModalViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        private string _text;
        /// <summary>
        /// Overridden from the base; invoking it with a DialogResult is how this view model asks
        /// the Prism dialog host to close the window.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        public override string Title => Resources.ConnectSocialMediaWindowTitle;
        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper(false);
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get { return _friendsWidgetHelper; }
            set { _friendsWidgetHelper = value; }
        }

        public DelegateCommand YesCommand { get; set; }
        public DelegateCommand NoCommand { get; set; }

        public ConnectSocialMediaModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            YesCommand = new DelegateCommand(YesCommandExecute);
            NoCommand = new DelegateCommand(() =>
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.No));
            });
        }
        private void YesCommandExecute()
        {
            // Task.Run keeps the helper call off the UI thread; the command returns immediately
            // and nothing awaits this task.
            Task.Run(async () =>
            {
                // The list always holds exactly these three literal entries; no user data is read
                // here.
                var SocialContactsToEvaluateSample = new List<FriendsWidgetHelper.SocialContactObject>();

                SocialContactsToEvaluateSample.Add(new FriendsWidgetHelper.SocialContactObject("email1", "Fname1", "Lname1"));
                SocialContactsToEvaluateSample.Add(new FriendsWidgetHelper.SocialContactObject("email2", "Fname2", "Lname2"));
                SocialContactsToEvaluateSample.Add(new FriendsWidgetHelper.SocialContactObject("email3", "Fname3", "Lname3"));
                var result = await _friendsWidgetHelper.GetSocialContactListAsync(SocialContactsToEvaluateSample);

                var emailResults = result;
                // Closing the dialog and publishing events that open other modals touch WPF
                // objects, so they are marshalled back to the dispatcher thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                    // Any non-empty result goes to the bulk modal together with the list; an empty
                    // one opens the single-invite modal with no payload.
                    if (emailResults.Count > 0)
                    {
                        _eventAggregator.GetEvent<OpenBulkFriendSocialInviteModal>().Publish(emailResults);
                    }
                    else
                    {
                        _eventAggregator.GetEvent<OpenFriendSocialInviteModal>().Publish();
                    }
                });
            });
        }
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Uses the first key name, not its value, as the text; a null parameters object, null
            // Keys or no keys all yield null.
            Text = parameters?.Keys?.FirstOrDefault();
        }
    }
}
