/*
 * Dialog view model that lists the social contacts passed in when it opens. The user ticks
 * contacts one by one or through a three-state select-all box, then sends friend requests to the
 * ticked ones. Items whose Status is SocialContactSuccess are left out of select-all and of
 * sending. The settingSelectAll and updatingSelectAll flags keep the SelectAll setter and the item
 * change handler from driving each other in a loop. If some requests fail, the list is rebuilt
 * with success or fail status and the dialog stays open for a retry. If no failures are reported,
 * it closes with OK and opens RequestSentModal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using static IXVEVO.UnifiedLogin.Utilities.FriendsWidgetHelper;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class SocialContactInviteModalViewModel : DialogAwareBindableBase
    {
        public override string Title => Properties.Resources.SocialConnectText;

        public override event Action<IDialogResult> RequestClose;

        private readonly CommonStore store = new CommonStore();

        /// <summary>
        /// null means some, but not all, eligible items are ticked.
        /// </summary>
        private bool? _selectAll = false;
        private bool settingSelectAll = false;
        private bool updatingSelectAll = false;

        public bool? SelectAll
        {
            get => _selectAll;

            set
            {
                // SetProperty returns false for an unchanged value, so the push to items runs only
                // on a real change.
                if (SetProperty(ref _selectAll, value))
                {
                    if (value.HasValue)
                    {
                        // While this is set, the IsActive changes below do not call
                        // UpdateSelectAllBox, which would recompute SelectAll in the middle of the
                        // loop.
                        settingSelectAll = true;
                        foreach (SocialListItem i in SocialContactList.Where(s => s.Status != FriendsListStatusEnum.SocialContactSuccess))
                        {
                            i.IsActive = (bool)value;
                        }
                        settingSelectAll = false;
                    }
                    else 
                    {
                        // Only UpdateSelectAllBox may leave the box in the indeterminate state. A
                        // null from anywhere else becomes false, which re-enters this setter and
                        // unticks every eligible item.
                        if (!updatingSelectAll)
                            SelectAll = false; 
                    }
                }
            }
        }

        private ObservableCollection<SocialListItem> _socialContactList;
        public ObservableCollection<SocialListItem> SocialContactList
        {
            get => _socialContactList;
            set { SetProperty(ref _socialContactList, value); }
        }

        public class SocialListItem : ObservableViewModelObject
        {
            public SocialListItem(object viewModel, string name, string userId) : base(viewModel)
            {
                Name = name;
                UserId = userId;
            }
            public string Name { get; set; }

            public string UserId { get; set; }

            /// <summary>
            /// Hides the base Status and reads it from the wrapped FriendsWidgetListItemViewModel's
            /// ListObject. It falls back to SocialContact when the view model is another type or
            /// has no list object.
            /// </summary>
            public new FriendsListStatusEnum Status
            {
                get
                {
                    FriendsListStatusEnum? s = (ViewModel as FriendsWidgetListItemViewModel)?.ListObject?.Status;
                    return s == null ? FriendsListStatusEnum.SocialContact : s.GetValueOrDefault();
                }
            }

            private bool _isActive = false;
            public bool IsActive
            {
                get => _isActive;
                set { SetProperty(ref _isActive, value); }
            }
        }

        private string _headerText;
        public string HeaderText
        {
            get => _headerText;
            set { SetProperty(ref _headerText, value); }
        }

        private string _mainText;
        public string MainText
        {
            get => _mainText;
            set { SetProperty(ref _mainText, value); }
        }

        private string _actionButtonText;
        public string ActionButtonText
        {
            get => _actionButtonText;
            set { SetProperty(ref _actionButtonText, value); }
        }

        public string CloseButtonText => Properties.Resources.LoginClose.ToUpper();

        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get { return _friendsWidgetHelper; }
            set { _friendsWidgetHelper = value; }
        }
        private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper();

        public DelegateCommand CloseModalCommand { get; set; }
        public DelegateCommand SendRequestsCommand { get; set; }

        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;

        public SocialContactInviteModalViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            SocialContactList = new ObservableCollection<SocialListItem>();
            HeaderText = Properties.Resources.Text_Hello_friends.ToUpper();
            MainText = string.Format(Properties.Resources.SocialContactInviteText, store.GetSignedInSocialMedia());
            ActionButtonText = Properties.Resources.SendRequest_CAPS;
            CloseModalCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
            SendRequestsCommand = new DelegateCommand(SendRequests);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // If the parameter is missing or has another type, the empty list made in the
            // constructor stays.
            if (parameters.TryGetValue("SocialContactResults", out ObservableCollection<FriendsListObject> results))
            {
                ObservableCollection<SocialListItem> tempList = new ObservableCollection<SocialListItem>();
                for (int i = 0; i < results.Count; i++)
                {
                    // Every incoming contact is reset to SocialContact before it is wrapped.
                    results[i].Status = FriendsListStatusEnum.SocialContact;
                    FriendsWidgetListItemViewModel fwlivm = new FriendsWidgetListItemViewModel(_eventAggregator, _dialogService,
                        results[i], FriendsWidgetDropDownEnums.SocialContact);
                    // FirstName "A" and LastName "B" give "A B"; an empty FirstName gives just
                    // "B".
                    string listItemName = results[i].FirstName.Length > 0 ? results[i].FirstName + " " + results[i].LastName : results[i].LastName;
                    SocialListItem sli = new SocialListItem(fwlivm, listItemName, results[i].UserId);
                    sli.PropertyChanged += UpdateSelectAllBoxFromListItemPropertyChanged;
                    tempList.Add(sli);
                }
                // The items are built in a separate collection and assigned once, so bindings see
                // a single list replacement.
                SocialContactList = tempList;
            }
        }

        private void UpdateSelectAllBoxFromListItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignored while SelectAll is pushing values to the items, and for any property other
            // than IsActive.
            if (!settingSelectAll && e.PropertyName == "IsActive")
                UpdateSelectAllBox();
        }

        private void UpdateSelectAllBox() 
        {
            // This flag lets the SelectAll setter keep the null set below.
            updatingSelectAll = true;
            // Only non-success items count. With three eligible items, one ticked gives null, all
            // three give true and none gives false; no eligible items at all also gives false.
            IEnumerable<SocialListItem> sf = SocialContactList.Where(sli => sli.Status != FriendsListStatusEnum.SocialContactSuccess);
            if (!sf.Any(s => s.IsActive)) 
            {
                SelectAll = false;
            } 
            else if (sf.All(s => s.IsActive)) 
            {
                SelectAll = true;
            } 
            else 
            {
                SelectAll = null;
            }
            updatingSelectAll = false;
        }

        private async void SendRequests()
        {
            // Collects ids that are ticked and not already sent successfully; nothing happens if
            // none are.
            List<string> userIds = SocialContactList.Where(sli => sli.IsActive && sli.Status != FriendsListStatusEnum.SocialContactSuccess).Select(sli => sli.UserId).ToList();
            if (userIds.Any()) 
            {
                // One call asks for the "sent" state for every selected id.
                UserStateUpdateErrorObject error = await FriendsWidgetHelperWrapper.UpdateRelationStateHttpCallAsync(
                    userIds, new List<string> { "sent" });
                // errorData is read as a bracketed, comma-separated id list. For example "[a, b]"
                // becomes "a, b", splits into "a" and " b", and trims to "a" and "b". Only ids
                // that were sent are kept. A null error or errorData gives null, which counts as
                // no failures.
                List<string> failedUserIds = error?.errorData?.Trim().TrimStart('[').TrimEnd(']').Split(new string[] { ",", ", " }, StringSplitOptions.RemoveEmptyEntries)?.Select(id => id.Trim())?.Where(userIds.Contains)?.ToList();
                if (failedUserIds?.Count > 0)
                {
                    HeaderText = Properties.Resources.SomethingWentWrong_CAPS;
                    MainText = Properties.Resources.SocialFriendRequestFailedSubText;
                    ActionButtonText = Properties.Resources.Avatar_Retry.ToUpper();
                    // A copy of the current list, so each sent item can be swapped in place at its
                    // original index.
                    ObservableCollection<SocialListItem> tempList = new ObservableCollection<SocialListItem>(SocialContactList);
                    foreach (string userId in userIds)
                    {
                        // Each sent item is replaced by a new item and view model carrying the
                        // updated status. The old item's handler is detached so it no longer
                        // affects the select-all box.
                        SocialListItem sli = SocialContactList.First(s => s.UserId == userId);
                        sli.PropertyChanged -= UpdateSelectAllBoxFromListItemPropertyChanged;
                        int index = SocialContactList.IndexOf(sli);
                        FriendsListObject flo = (sli.ViewModel as FriendsWidgetListItemViewModel).ListObject;
                        flo.Status = failedUserIds.Contains(userId) ? FriendsListStatusEnum.SocialContactFail : FriendsListStatusEnum.SocialContactSuccess;
                        SocialListItem newSli = new SocialListItem(
                            new FriendsWidgetListItemViewModel(_eventAggregator, _dialogService, flo, FriendsWidgetDropDownEnums.SocialContact), 
                            sli.Name, sli.UserId);
                        // Items that succeeded stay ticked but are excluded from later sends.
                        // Failed items start unticked, so they must be ticked again before a
                        // retry.
                        if (flo.Status == FriendsListStatusEnum.SocialContactSuccess)
                            newSli.IsActive = true;
                        newSli.PropertyChanged += UpdateSelectAllBoxFromListItemPropertyChanged;
                        tempList[index] = newSli;
                    }
                    // The new list is assigned on the WPF application dispatcher, and then the
                    // select-all box is recomputed from the new items.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        SocialContactList = tempList;
                        UpdateSelectAllBox();
                    });
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The dialog closes with OK before the confirmation dialog is shown.
                        RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
                        _dialogService.ShowDialog("RequestSentModal", new DialogParameters(), null);
                    });
                }
            }
        }
    }
}
