/*
 * Backs a dialog shown while the user's account is deleted. As soon as the dialog opens, it awaits
 * DeleteUserAccount on a client configuration. Then, on the UI thread, it either publishes
 * OpenDeleteAccountSuccess or shows the "BaseModal" dialog set to the error view, and in both
 * cases closes itself with ButtonResult.Cancel.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using static System.Net.WebRequestMethods;
using File = System.IO.File;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class DeleteAccounTransitionModalViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Built from CommonStore's current server stack with the fixed arguments "us", "en" and
        /// false; the internal wrapper lets code in the same assembly replace it before the dialog
        /// opens.
        /// </summary>
        private WELVAVELClientConfig _clientConfig = new WELVAVELClientConfig(new CommonStore().CurrentServerStack, "us", "en", false);
        internal WELVAVELClientConfig ClientConfigWrapper
        {
            get { return _clientConfig; }
            set { _clientConfig = value; }
        }

        public override event Action<IDialogResult> RequestClose;
        /// <summary>
        /// Expression-bodied, so a new DelegateCommand is created on every read of the property.
        /// </summary>
        public DelegateCommand CloseModalCommand => new DelegateCommand(CloseModalAction);

        public DeleteAccounTransitionModalViewModel(IEventAggregator eventAggregator,
                                                    IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
        }

        public override string Title => Properties.Resources.Text_Delete_Data;

        private void CloseModalAction()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// The base signature is void, so the override is async void and the dialog host does not
        /// wait for the deletion to finish.
        /// </summary>
        public override async void OnDialogOpened(IDialogParameters parameters)
        {
            await OnDialogOpenedHelper();
        }

        internal virtual async Task OnDialogOpenedHelper()
        {
            bool deletedAccount = await ClientConfigWrapper.DeleteUserAccount();
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (deletedAccount)
                {
                    _eventAggregator.GetEvent<OpenDeleteAccountSuccess>().Publish();
                }
                else
                {
                    DialogParameters errorModalParams = new DialogParameters();
                    errorModalParams.Add("ViewEnum", CommonModalViewEnum.ErrorModal);
                    // Prism's ShowDialog is modal, so this dialog closes only after the error
                    // dialog has been dismissed.
                    _dialogService.ShowDialog("BaseModal", errorModalParams, (r) => { });
                }
                CloseModalAction();
            });
        }
    }
}
