/*
 * Reads and writes account info for the signed-in user. Reads take the session tokens from
 * AppSettingsHelper and, when both tokens are present, ask the remote user-management service
 * through a WELVAVELClientConfig built for the current server stack. If that gives nothing, they
 * fall back to the account info kept in local storage. Writes go to the same service only when an
 * access token exists. Every member is virtual, and AppSettingsHelper can be replaced through its
 * setter.
 */
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class AccountInfoHelper
    {
        public virtual AppSettingsHelper AppSettingsHelper { get; set; } = new AppSettingsHelper();
        public virtual AccountInfo GetAccountInfoFromLocalStorage() { return AppSettingsHelper.GetAccountInfo(); }

        //calls the network to acquire Account Info and returns an object of type AccountInfo
        public virtual async Task<AccountInfo> GetAccountInfo()
        {
            return await GetAccountInfoFromNetwork();
        }

        //Calls the network to acquire and, if enabled, save Account Info and returns the most up to date account info
        public virtual async Task<AccountInfo> GetUserManagementInfo(Storage.SessionTokens sessionTokens, bool enableSave)
        {
            // A new client config is built on every call from a fresh CommonStore's
            // CurrentServerStack; both tokens and enableSave are passed through unchanged.
            return await new OAuth.WELVAVELClientConfig(new CommonStore().CurrentServerStack).GetUserManagementInfo(sessionTokens.AccessToken, sessionTokens.RefreshToken, enableSave);
        }

        public virtual Storage.SessionTokens GetSessionTokens() { return AppSettingsHelper.GetSessionTokens(); }

        public virtual async Task<AccountInfo> GetAccountInfoFromNetwork(bool enableSave = false)
        {
            AccountInfo accountInfo = null;
            Storage.SessionTokens sessionTokens = GetSessionTokens();
            // The network is tried only when neither token is an empty string; otherwise
            // accountInfo stays null and control falls through to local storage.
            if ((sessionTokens.AccessToken != string.Empty) && (sessionTokens.RefreshToken != string.Empty))
            {
                accountInfo = await GetUserManagementInfo(sessionTokens, enableSave);
            }

            // Also reached when the service returned null; the stored copy then gets the current
            // access token written onto its Token.
            if (accountInfo == null)
            {
                accountInfo = GetAccountInfoFromLocalStorage();
                if (accountInfo != null)
                    accountInfo.Token = sessionTokens.AccessToken;
            }
            return accountInfo;
        }

        public virtual bool SetAccountInfoToLocalStorage(AccountInfo accountInfo) { return AppSettingsHelper.SetAccountInfoWrapper(accountInfo); }

        public virtual async Task<OAuth.SetUserInfoResponse> SetAccountInfo(AccountInfo accountInfo)
        {
            return await SetAccountInfoToNetwork(accountInfo);
        }

        public virtual async Task<OAuth.SetUserInfoResponse> SetUserManagementInfo(Storage.SessionTokens sessionTokens, AccountInfo info)
        {
            return await new OAuth.WELVAVELClientConfig(new CommonStore().CurrentServerStack).SetUserManagementInfo(sessionTokens.AccessToken, sessionTokens.RefreshToken,
                    info.FirstName, info.LastName, info.UserName, info.GamerHandle, info.AvatarId, info.ShowFriendWidgetToolTip, info.ShowFirstFriendAnimation);
        }

        public virtual async Task<OAuth.SetUserInfoResponse> SetAccountInfoToNetwork(AccountInfo info)
        {
            Storage.SessionTokens sessionTokens = GetSessionTokens();
            OAuth.SetUserInfoResponse response = new OAuth.SetUserInfoResponse();
            // Without an access token no request is sent, and a default-constructed
            // SetUserInfoResponse is returned.
            if (sessionTokens.AccessToken != "")
            {
                response = await SetUserManagementInfo(sessionTokens, info);
            }
            return response;
        }
    }
}
