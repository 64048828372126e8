using IXVEVO.Omen.Features.Services.Login.Modal.Events;
using IXVEVO.Omen.Features.Services.Login.Modal.Utilities;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Login.Modal.ViewModels
{
    /// <summary>
    /// View model of the login modal dialog. It sizes the dialog for the requested view and
    /// navigates that view into the dialog's region.
    /// </summary>
    public class BaseModalViewModel : BindableBase, IDialogAware
    {
        private IRegionManager _regionManager;
        private IEventAggregator _eventAggregator;
        private int _defaultHeight;
        private int _defaultWidth;
        private Visibility _closeVisibility;

        public int DefaultHeight
        {
            get { return _defaultHeight; }
            set { SetProperty(ref _defaultHeight, value); }
        }

        public int DefaultWidth
        {
            get { return _defaultWidth; }
            set { SetProperty(ref _defaultWidth, value); }
        }

        public Visibility CloseVisibility
        {
            get { return _closeVisibility; }
            set { SetProperty(ref _closeVisibility, value); }
        }

        public string Title => string.Empty;

        public event Action<IDialogResult> RequestClose;

        public BaseModalViewModel(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<CloseCommonModalEvent>().Subscribe(CloseCommonModalEventHandler, ThreadOption.PublisherThread);
        }

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
            _eventAggregator.GetEvent<CloseCommonModalEvent>().Unsubscribe(CloseCommonModalEventHandler);
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            var navigationParameters = new NavigationParameters();
            switch (parameters.GetValue<LoginModalEnum>(Constants.ViewParamsKey))
            {
                case LoginModalEnum.ErrorModal:
                    DefaultHeight = Constants.ErrorModalHeight;
                    DefaultWidth = Constants.ErrorModalWidth;
                    CloseVisibility = Constants.ErrorModalCloseVisibility;
                    // ErrorModalViewModel reads the text under "message".
                    navigationParameters.Add("message", parameters.GetValue<string>(Constants.ModalErrorMessageKey));
                    _regionManager.RequestNavigate(Constants.BaseModalRegionName, "ErrorModalView", navigationParameters);
                    break;
                case LoginModalEnum.SignOutModal:
                    DefaultHeight = Constants.SignOutModalHeight;
                    DefaultWidth = Constants.SignOutModalWidth;
                    CloseVisibility = Constants.SignOutModalCloseVisibility;
                    _regionManager.RequestNavigate(Constants.BaseModalRegionName, "SignOutModalView", navigationParameters);
                    break;
                case LoginModalEnum.ChooseAvatarModal:
                    DefaultHeight = Constants.ChooseAvatarModalHeight;
                    DefaultWidth = Constants.ChooseAvatarModalWidth;
                    CloseVisibility = Constants.ChooseAvatarModalCloseVisibility;
                    _regionManager.RequestNavigate(Constants.BaseModalRegionName, "ChooseAvatarView", navigationParameters);
                    break;
            }
        }

        private void CloseCommonModalEventHandler()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.None, new DialogParameters()));
        }
    }
}
