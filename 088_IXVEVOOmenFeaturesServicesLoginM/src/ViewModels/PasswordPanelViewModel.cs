/*
 * Backs the change-password card: labels come from resources, and the button records an analytics
 * event and opens a change-password web page through the shell. The page address is chosen by
 * server stack, but the constructor always passes Production, so another address is used only
 * after a direct call to the internal SetLoginVariables.
 */
using System.Diagnostics;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.Login.Management.Properties;
using Prism.Events;
using IXVEVO.UnifiedLogin.Events;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    public class PasswordPanelViewModel : BindableBase
    {
        private string _redirectUri;
        private readonly IOCCCommonStore _store = new OCCCommonStore();

        public DelegateCommand ChangePasswordCommand { get; set; }

        public string Password_CardTitle { get; }
        public string Password_SubTitle { get; }
        public string BTN_ChangePW { get; }

        internal PasswordPanelViewModel()
        {
            Password_CardTitle = Resources.Password_CardTitile.ToUpper();
            Password_SubTitle = Resources.Password_SubTitle;
            BTN_ChangePW = Resources.BTN_ChangePW;

            // Set to empty first; SetLoginVariables below replaces it in every branch.
            _redirectUri = "";

            ChangePasswordCommand = new DelegateCommand(ChangePasswordCommandExecute);

            ServerStack stack = ServerStack.Production; 

            SetLoginVariables(stack);
        }

        /// <summary>
        /// Sets the change password address for the given Server Stack
        /// </summary>
        /// <param name="stack">Enum Server Stack</param>
        internal void SetLoginVariables(ServerStack stack)
        {
            // Dev, Staging and any unlisted value share the same non-production address; only
            // Production differs.
            switch (stack)
            {
                case ServerStack.Production:
                    _redirectUri = @"https://myaccount.id.example/uaa/change-password";
                    break;
                case ServerStack.Dev:
                    _redirectUri = @"https://myaccount.stg.id.example/uaa/change-password";
                    break;
                case ServerStack.Staging:
                    _redirectUri = @"https://myaccount.stg.id.example/uaa/change-password";
                    break;
                default:
                    _redirectUri = @"https://myaccount.stg.id.example/uaa/change-password";
                    break;
            }
        }

        /// <summary>
        /// Launches the Password selected
        /// </summary>
        private void ChangePasswordCommandExecute()
        {
            // The analytics task is not awaited, so the browser opens without waiting for it.
            LoginManagementAnalytics.ChangePaswordButtonClickedAnalytics().ConfigureAwait(false);
            // Opens the address in the default browser through the shell; this needs the default
            // UseShellExecute of .NET Framework, set here.
            System.Diagnostics.Process.Start(new ProcessStartInfo(_redirectUri) { UseShellExecute = true });
        }
    }
}
