/*
 * Backs the friend-invite dialog: it builds an invite link from the signed-in account's user id,
 * copies that link to the clipboard on request, and closes the dialog by raising RequestClose. The
 * link is computed in OnDialogOpened, which the constructor calls right away, so the link exists
 * before any command runs.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class FriendSocialInviteModalViewModel : DialogAwareBindableBase
    {
        #region private
        private string _inviteUrl;
        #endregion

        #region Properties
        public virtual AppSettingsHelper AppSettingsHelper { get; set; } = new AppSettingsHelper();
        public override event Action<IDialogResult> RequestClose;
        public string InviteUrl
        {
            get => _inviteUrl;
            set => SetProperty(ref _inviteUrl, value);
        }
        #endregion

        #region Commands
        public DelegateCommand CloseModal { get; set; }
        public DelegateCommand CopyToClipboard { get; set; }
        #endregion

        #region ctor
        internal FriendSocialInviteModalViewModel()
        {
            // Closing reports ButtonResult.None with empty parameters; the null-conditional call
            // does nothing when nothing is subscribed to RequestClose.
            CloseModal = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.None, new DialogParameters())));
            CopyToClipboard = new DelegateCommand(CopyToClipboardAction);
            OnDialogOpened(null);
        }

        #endregion
        #region Private methods
        private void CopyToClipboardAction()
        {
            if (InviteUrl != null)
            {
                Clipboard.SetText(InviteUrl);
            }
        }

        #endregion

        #region Overrides

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            var accountObj = AppSettingsHelper.GetAccountInfo();
            // If GetAccountInfo returns null, the null-conditional gives a null id, which the
            // concatenation treats as empty, so the link ends in "/invite//friend".
            InviteUrl = "WhateverTheURLConstantHere.com/invite/" + accountObj?.HorizonUserId + "/friend";
        }


        #endregion
    }
}
