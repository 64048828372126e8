using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Login.Modal.ViewModels
{
    /// <summary>
    /// View model of the avatar list shown under the choose-avatar dialog.
    /// </summary>
    public class AvatarSelectViewModel : BindableBase
    {
    }
}
