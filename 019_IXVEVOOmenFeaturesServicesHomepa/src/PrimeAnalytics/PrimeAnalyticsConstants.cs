/*
 * Action, category and label strings for PrimeAnalytics, exposed as read-only static properties.
 * Each getter returns a fixed literal, so reading one has no side effect and always gives the same
 * value. WELVAVELSignInPromptView begins with a slash like a path, unlike the action names.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics
{
    internal class PrimeAnalyticsConstants
    {
        internal static string WELVAVELSignInPromptView { get { return "/signin_prompt"; } }

        internal static string SignInPromptClicked { get { return "SignInPromptClicked"; } }

        internal static string SignOutAttempt { get { return "SignOutAttempt"; } }

        internal static string ManageAccount { get { return "ManageAccount"; } }

        internal static string HomeIconClicked { get { return "HomeIconClicked"; } }

        internal static string NotificationsIconClicked { get { return "NotificationsIconClicked"; } }

        internal static string Launch { get { return "Launch"; } }
        
        internal static string SharedSettings { get { return "SharedSettings"; } }
        
        internal static string SuccessEventLabel { get { return "success"; } }
    }
}
