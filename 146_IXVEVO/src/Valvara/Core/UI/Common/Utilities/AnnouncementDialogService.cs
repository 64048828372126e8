/*
 * Shows a text message as a modal announcement dialog attached to a UI element. The caller's key,
 * element, message, position and offset are packed into a single-button text item of normal size.
 * The dialog is then built and shown on the application thread. It gets its owner window from the
 * element and the current window scale.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class AnnouncementDialogService : IAnnouncementDialogService
    {
        public void ShowMessage(IEventAggregator eventAggregator, Window owner, string key, FrameworkElement frameworkElement, string message, AnnouncementDialogPosition position, Point offset)
        {
            var dialog = new AnnouncementDialogItem()
            {
                Key = key,
                Element = frameworkElement,
                Source = string.Empty,
                Content = message,
                Type = AnnouncementDialogType.Text,
                Buttons = AnnouncementDialogButtons.One,
                Size = AnnouncementDialogSize.Normal,
                Position = position,
                Offset = offset
            };

            // Building and showing the dialog is marshalled to the application thread, so callers
            // on worker threads can use this method. ShowDialog is modal and blocks that thread
            // until the dialog closes.
            DispatcherExtensions.RunOnApplicationThread(() =>
            {
                // The owner is found from the window that hosts the element, so the dialog opens
                // over whichever window currently contains it.
                var currentOwner = Window.GetWindow(frameworkElement);
                var dialogContainer = new AnnouncementDialogContainer(eventAggregator, currentOwner, dialog, CommonUIHelpers.GetWindowScale());
                dialogContainer.ShowDialog();
            });
        }
    }
}
