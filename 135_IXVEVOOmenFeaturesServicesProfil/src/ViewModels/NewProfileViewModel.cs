using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.ViewModels
{
    /// <summary>
    /// View model of the create/edit profile page.
    /// </summary>
    public class NewProfileViewModel : BindableBase
    {
        private bool _isProfileNameErrorVisible;

        public bool IsProfileNameErrorVisible
        {
            get => _isProfileNameErrorVisible;
            set => SetProperty(ref _isProfileNameErrorVisible, value);
        }

        public void DismissAllErrorMessages()
        {
            IsProfileNameErrorVisible = false;
        }
    }
}
