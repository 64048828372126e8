/*
 * View model with no state, used as the notifications popup's data context.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.NotificationModule.ViewModels
{
    public class NotificationsPopupViewModel : BindableBase
    {
        public NotificationsPopupViewModel()
        {

        }


    }
}
