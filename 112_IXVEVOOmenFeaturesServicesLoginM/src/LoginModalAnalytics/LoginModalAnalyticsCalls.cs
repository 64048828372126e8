/*
 * Sends analytics for sign-out and avatar editing, all filed under the Authentication category.
 * Each method gets a builder from ModuleAnalyticsBase, sets any custom dimensions and returns the
 * send task, so callers may await it.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.LoginModalAnalytics
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Analytics.Infrastructure;
    using System;
    using System.Threading.Tasks;

    internal class LoginModalAnalyticsCalls : ModuleAnalyticsBase
    {
        private static string SignOut => "SignOut";
        private static string EditAvatar => "EditAvatar";
        private static string SaveAvatar => "SaveAvatar";
        private static string AvatarEditScreenView => "/editavatar";

        internal static Task TrackSignOut(string analyticsData)
        {
            var analyticsBuilderSignOut = GetOrCreateBuilder(SharedEventCategoryNames.Authentication.ToString(), SignOut, analyticsData);
            // The substring match is case-sensitive, so "Success" leaves dimension 91 unset; a
            // null analyticsData would throw here.
            if (analyticsData.Contains("success"))
            {
                analyticsBuilderSignOut.SetCustomDimension(91, SharedAnalyticsConstants.False);
            }
            return analyticsBuilderSignOut.SendAsync();            
        }

        internal static Task EditAvatarClicked()
        {
            // The screen view is sent first and its task is dropped, so callers can await only the
            // event sent below.
            SetViewAnalytics(AvatarEditScreenView).SetModuleCustomDimension(SharedAnalyticsConstants.StepLabel).SendAsync();
            return GetOrCreateBuilder(SharedEventCategoryNames.Authentication.ToString(), EditAvatar, SharedAnalyticsConstants.StepLabel)
                                .SetModuleCustomDimension(SharedAnalyticsConstants.StepLabel)
                                .SendAsync();
        }

        internal static Task EditAvatarSave(string label)
        {
            return GetOrCreateBuilder(SharedEventCategoryNames.Authentication.ToString(), SaveAvatar, label).SendAsync();
        }
    }
}
