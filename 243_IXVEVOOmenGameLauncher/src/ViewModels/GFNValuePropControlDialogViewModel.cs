/*
 * A Prism dialog view model that builds the link for an embedded browser when the dialog opens and
 * closes the dialog through a command. The constructor fixes the base address to the production
 * URL. OnDialogOpened adds a promo flag and the current culture to that address as query
 * parameters. CloseDialogCommand raises RequestClose for whoever hosts the dialog.
 */
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.GameLauncher;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Globalization;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    public class GFNValuePropControlDialogViewModel : DialogAwareBindableBase
    {
        #region Constructors

        public GFNValuePropControlDialogViewModel()
        {
            CloseDialogCommand = new DelegateCommand(this.CloseDialog);
            // The base address is read once here, so every later open of this instance uses the
            // same address.
            _urlToUse = GameLauncherStatics.Production_URL;
        }
        #endregion
        #region Fields

        private readonly string _urlToUse;
        private string _browserLink;
        private string _title = GameLauncherStatics.GFNValuePropTitle;
        private readonly string _promoQueryParameter = "promo";
        private readonly string _languageQueryParameter = "lng";

        #endregion

        #region Event
        public override event Action<IDialogResult> RequestClose;
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the link shown in the browser.
        /// </summary>
        /// <value>Browser link</value>
        public string BrowserLink
        {
            get => _browserLink;
            set => SetProperty(ref _browserLink, value);
        }

        public DelegateCommand CloseDialogCommand { get; }

        /// <summary>
        /// False, so the view model is not kept alive after the dialog closes.
        /// </summary>
        public bool KeepAlive => false;

        public override string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }


        #endregion
        #region Callbacks
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            var currentCulture = CultureInfo.CurrentCulture.Name;

            // The base address must not already contain a query string, because "?" is added
            // directly. With culture "en-US" the link becomes base?promo=0&lng=en-US. The culture
            // name is added without URL encoding.
            BrowserLink = _urlToUse+ "?" + _promoQueryParameter + "=0&" + _languageQueryParameter + "=" + currentCulture;
        }
        #endregion
        #region Functions
        private void CloseDialog()
        {
            // Closes with a null result, so listeners get no IDialogResult and must handle null.
            RequestClose?.Invoke(null);
        }
        #endregion
    }
}
