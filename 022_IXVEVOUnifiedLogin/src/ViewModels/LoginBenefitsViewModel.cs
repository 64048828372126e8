/*
 * Picks the benefits text and which of two images to show, once, when the object is constructed.
 * The choice comes from a new CommonStore. An OASIS descriptor gets the OASIS launch text and
 * image. Any other descriptor gets the default image, with rewards or no-rewards text depending on
 * IsRewardsEnabled. All three properties are get-only, so they raise no change notifications.
 */
using System.Windows;
using Prism.Mvvm;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// LoginBenefitsViewModel
    /// </summary>
    public class LoginBenefitsViewModel : BindableBase
    {
        #region PublicProperties

        /// <summary>
        /// LoginBenefitsText
        /// </summary>
        public string LoginBenefitsText { get; }
        
        /// <summary>
        /// OasisImageVisibility
        /// </summary>
        public Visibility OasisImageVisibility { get; }

        /// <summary>
        /// DefaultImageVisibility
        /// </summary>
        public Visibility DefaultImageVisibility { get; }
        #endregion

        /// <summary>
        /// LoginBenefits viewmodel constructor
        /// </summary>
        internal LoginBenefitsViewModel()
        {
            CommonStore store = new CommonStore();
            // The two visibilities are always set opposite to each other, so exactly one image is
            // visible.
            if (store.Descriptor== ConstantsUnifiedLogin.AppDescriptor.OASIS)
            {
                LoginBenefitsText = Resources.LoginModalTextOasisLaunch;
                OasisImageVisibility = Visibility.Visible;
                DefaultImageVisibility = Visibility.Collapsed;
            }
            else
            {
                // For example, a non-OASIS app with rewards enabled shows SignInModalTextRewards
                // with the default image.
                LoginBenefitsText = (store.IsRewardsEnabled) ? Resources.SignInModalTextRewards : Resources.SignInModalTextNoRewards;
                OasisImageVisibility = Visibility.Collapsed;
                DefaultImageVisibility = Visibility.Visible;
            }
        }
    }
}
