/*
 * Hosts a common modal dialog. When the dialog opens, it reads a view enum from the dialog
 * parameters, sets the modal's size and navigates "BaseModalRegion" to the matching view with the
 * parameters that view needs. Closing runs through one handler, reached both from CloseCommand and
 * from any ModalCloseEvent published on the event aggregator. That handler raises RequestClose for
 * the Prism dialog service.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// The view model of the common modal dialog.
    /// </summary>
    internal class BaseModalViewModel : DialogAwareBindableBase
    {
        /// <summary>
        /// The region manager
        /// </summary>
        private IRegionManager _regionManager;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The modal height
        /// </summary>
        private int _defaultHeight;

        /// <summary>
        /// The modal width
        /// </summary>
        private int _defaultWidth;

        /// <summary>
        /// Bound modal height, and DefaultWidth below is the bound width; OnDialogOpened sets both
        /// for each view, and both start at zero.
        /// </summary>
        public int DefaultHeight
        {
            get { return this._defaultHeight; }

            set { this.SetProperty(ref this._defaultHeight, value); }
        }

        public int DefaultWidth
        {
            get { return this._defaultWidth; }

            set { this.SetProperty(ref this._defaultWidth, value); }
        }

        /// <summary>
        /// Occurs when [request close].
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>The close command.</value>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseModalViewModel" /> class.
        /// </summary>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public BaseModalViewModel(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            this._regionManager = regionManager;
            this._eventAggregator = eventAggregator;
            // Subscribing in the constructor lets the close event work as soon as the instance
            // exists, before any dialog is opened.
            this.ManageSubscriptions();
            this.CloseCommand = new DelegateCommand(this.CloseCommonModalEventHandler);
        }

        /// <summary>
        /// Manages the event subscriptions.
        /// </summary>
        private void ManageSubscriptions()
        {
            // Unsubscribing first keeps this instance registered only once even if this method
            // runs again; removing a handler that was never added does nothing.
            this._eventAggregator.GetEvent<ModalCloseEvent>().Unsubscribe(this.CloseCommonModalEventHandler);
            // PublisherThread runs the handler synchronously on the publishing thread, so
            // RequestClose is raised before Publish returns.
            this._eventAggregator.GetEvent<ModalCloseEvent>().Subscribe(this.CloseCommonModalEventHandler, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Loads the modal view.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // "ViewEnum" picks the view, and each case sets the modal size before requesting
            // navigation into the region.
            CommonModalViewEnum view = parameters.GetValue<CommonModalViewEnum>("ViewEnum");

            switch (view)
            {
                case CommonModalViewEnum.ErrorModal:
                    this.DefaultHeight = 550;
                    this.DefaultWidth = 448;
                    NavigationParameters parameterErrorModal = new NavigationParameters();
                    // The error and network views receive the caller's "ErrorMessage" under the
                    // key "message". The block and confirmation views get a friends-list object
                    // under their own keys, and the sign-out view gets empty parameters.
                    parameterErrorModal.Add("message", parameters.GetValue<string>("ErrorMessage"));
                    this._regionManager.RequestNavigate("BaseModalRegion", "ErrorModal", parameterErrorModal);
                    break;
                case CommonModalViewEnum.SignOutModal:
                    this.DefaultHeight = 288;
                    this.DefaultWidth = 488;
                    NavigationParameters parameterSignOutModal = new NavigationParameters();
                    this._regionManager.RequestNavigate("BaseModalRegion", "SignOutModal", parameterSignOutModal);
                    break;
                case CommonModalViewEnum.UnavailableNetworkModal:
                    this.DefaultHeight = 550;
                    this.DefaultWidth = 448;
                    NavigationParameters parameterUnavailableModal = new NavigationParameters();
                    parameterUnavailableModal.Add("message", parameters.GetValue<string>("ErrorMessage"));
                    this._regionManager.RequestNavigate("BaseModalRegion", "UnavailableNetworkModal", parameterUnavailableModal);
                    break;
                case CommonModalViewEnum.BlockUserModal:
                    {
                        this.DefaultHeight = 349;
                        this.DefaultWidth = 447;
                        NavigationParameters parameterBlockUserModal = new NavigationParameters();
                        parameterBlockUserModal.Add("BlockedUser", parameters.GetValue<FriendsWidgetHelper.FriendsListObject>("BlockedUser"));
                        this._regionManager.RequestNavigate("BaseModalRegion", "BlockUserModal", parameterBlockUserModal);
                        break;
                    }

                case CommonModalViewEnum.ActionConfirmationModal:
                    {
                        this.DefaultHeight = 249;
                        this.DefaultWidth = 447;
                        NavigationParameters parameterUserConfirmationModal = new NavigationParameters();
                        parameterUserConfirmationModal.Add("TargetUser", parameters.GetValue<FriendsWidgetHelper.FriendsListObject>("TargetUser"));
                        this._regionManager.RequestNavigate("BaseModalRegion", "FriendsActionConfirmationModal", parameterUserConfirmationModal);
                        break;

                    }

                default:
                    // An unknown value only writes to the console: no view is loaded, and the size
                    // keeps its previous values, which are zero on a new instance.
                    Console.WriteLine("Invalid modal option passed in.");
                    break;
            }
        }

        /// <summary>
        /// Closes the modal.
        /// </summary>
        private void CloseCommonModalEventHandler()
        {
            // The result carries ButtonResult.None and no parameters, and the null-conditional
            // call does nothing when nothing is subscribed to RequestClose.
            DialogResult res = new DialogResult(ButtonResult.None, new DialogParameters());
            this.RequestClose?.Invoke(res);
        }
    }
}
