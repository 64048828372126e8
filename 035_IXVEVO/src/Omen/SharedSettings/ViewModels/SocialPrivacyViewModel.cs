/*
 * View model with only an empty constructor and no state.
 */
using IXVEVO.Omen.SharedSettings.Prism;

namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    internal class SocialPrivacyViewModel
    {
        public SocialPrivacyViewModel()
        {
        }
    }
}
