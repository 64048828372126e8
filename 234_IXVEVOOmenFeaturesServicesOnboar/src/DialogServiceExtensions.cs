using Prism.Services.Dialogs;
using System;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module
{
    /// <summary>
    ///     Contains static extension Methods for IDialogService
    /// </summary>
    public static class DialogServiceExtensions
    {
        /// <summary>
        ///     Displays the Privacy Dialog.
        /// </summary>
        /// <param name="dialogService">The IDialogService instance to invoke the extension method on.</param>
        /// <param name="parameters">The parameters to pass to the dialog. Can be <c>null</c>.</param>
        /// <param name="callback">
        ///     The callback <see cref="T:System.Action`1" /> to execute when the dialog has been closed.
        ///     Can be <c>null</c>.
        /// </param>
        public static void ShowPrivacyDialog(this IDialogService dialogService, IDialogParameters parameters = null,
            Action<IDialogResult> callback = null)
        {
            // The name must match the key under which the dialog was registered with Prism; a
            // mismatch fails only when the dialog is shown.
            dialogService.ShowDialog("PrivacyDialog", parameters, callback);
        }
    }
}
