/*
 * Shows a GeForce NOW value-proposition page in a web view by building the URL it binds to. The
 * constructor picks the base URL once from the store's server stack. When the dialog opens, a
 * temporary device token is fetched on a Task.Run task. A continuation then reads the promo flag
 * and user action from the dialog parameters and passes them to SetBrowserLink. SetBrowserLink
 * saves a non-empty token into the shared store and sets BrowserLink with promo, language and
 * user-action query parameters. Closing raises the close request first and then the static
 * DialogClosed handler.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.ProcessWrapper;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class GFNValuePropViewModel : DialogAwareBindableBase
    {
        private readonly IConfigAccess _configAccess;
        private readonly IOCCCommonStore _store;
        private readonly string _urlToUse;
        private string _browserLink;
        private readonly GeForceNowDeviceToken _geForceNowDeviceToken;
        private readonly string _languageQueryParameter = "lng";
        private readonly string _promoContentDisabled = "0";
        private readonly string _promoContentEnabled = "1";
        private readonly string _promoQueryParameter = "promo";
        private readonly string _userActionQueryParameter = "useraction";
        private double _webViewScale = 1;

        public GFNValuePropViewModel(IConfigAccess configAccess, IOCCCommonStore store)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _configAccess = configAccess;
            _store = store;
            // Production gets the production URL; every other stack value falls back to the
            // staging URL.
            _urlToUse = _store.CurrentStack == ServerStack.Production
                ? GameLauncherStatics.Production_URL
                : GameLauncherStatics.Staging_URL;
            _geForceNowDeviceToken = new GeForceNowDeviceToken(_configAccess);
            // The window scale is read once here and is not refreshed while the dialog stays open.
            WebViewScale = CommonUIHelpers.GetWindowScale();
        }

        /// <summary>
        /// The handler is static, so one subscriber hears closes from every instance of this view
        /// model.
        /// </summary>
        public static EventHandler DialogClosed { get; set; }

        public string BrowserLink
        {
            get => _browserLink;
            set => SetProperty(ref _browserLink, value);
        }

        public DelegateCommand CloseDialogCommand { get; }

        public override string Title => GameLauncherStatics.GFNValuePropTitle;

        public double WebViewScale
        {
            get => _webViewScale;
            set => SetProperty(ref _webViewScale, value);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // No scheduler is passed to ContinueWith, and BrowserLink is set from inside the
            // continuation once the token task ends.
            Task.Run(_geForceNowDeviceToken.GetTempToken).ContinueWith(tokenTask =>
            {
                // If a parameter is missing, TryGetValue leaves its default: false for the promo
                // flag and the enum's default for the user action.
                parameters.TryGetValue(GameLauncherStatics.GFNValuePropWebViewPromoParameter,
                    out bool regionValidForPromo);
                parameters.TryGetValue(GameLauncherStatics.GFNValuePropWebViewUserActionParameter,
                    out GFNValuePropUserActions valuePropUserAction);
                SetBrowserLink(tokenTask.Result, regionValidForPromo, valuePropUserAction);
            });
        }

        internal void SetBrowserLink(string token, bool regionValidForPromo,
            GFNValuePropUserActions valuePropUserAction)
        {
            var userLanguageCode = CultureInfo.CurrentCulture.Name;
            // Without a token the link always carries promo=0, even in a promo-eligible region,
            // and nothing is written to the store.
            if (string.IsNullOrEmpty(token))
            {
                BrowserLink = _urlToUse + "?" + _promoQueryParameter + "=" +
                              _promoContentDisabled + "&" + _languageQueryParameter + "=" + userLanguageCode + "&" +
                              _userActionQueryParameter + "=" + valuePropUserAction;
                return;
            }

            // The token only reaches the store here, so the store keeps its previous value when
            // the fetch returns null or empty.
            _store.GeForceNowPromoOTP = token;
            var promoValue = regionValidForPromo ? _promoContentEnabled : _promoContentDisabled;
            // Example: region eligible, culture "en-US", action X gives base +
            // "?promo=1&lng=en-US&useraction=X". The enum is appended by name through string
            // concatenation.
            BrowserLink = _urlToUse + "?" + _promoQueryParameter + "=" + promoValue + "&" +
                          _languageQueryParameter + "=" + userLanguageCode + "&" + _userActionQueryParameter + "=" +
                          valuePropUserAction;
        }

        private void CloseDialog()
        {
            // The close request is raised before DialogClosed listeners run.
            RaiseRequestCloseEvent();
            DialogClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
