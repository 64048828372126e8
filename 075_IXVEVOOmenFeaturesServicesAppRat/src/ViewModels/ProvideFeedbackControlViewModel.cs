/*
 * View model behind the feedback panel. Both of its buttons end by raising the outer command,
 * which the hosting ProvideFeedbackControl copies into Command, CommandParameter and CommandTarget
 * through its dependency-property callbacks.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.AppRating.Module.ViewModels
{
    public class ProvideFeedbackControlViewModel : BindableBase
    {
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public IInputElement CommandTarget { get; set; }

        public DelegateCommand FeedbackCommand { get; set; }
        public DelegateCommand NevermindCommand { get; set; }

        public ProvideFeedbackControlViewModel()
        {
            FeedbackCommand = new DelegateCommand(FeedbackCommandExecute);
            NevermindCommand = new DelegateCommand(NevermindCommandExecute);
        }

        private void FeedbackCommandExecute()
        {
            try
            {
                // Opens a mailto URI through the shell so the default mail client handles it; the
                // subject ends with the application version in parentheses, after a URL-encoded
                // space. A failure is logged and swallowed, and the outer command is still raised.
                Process.Start(new ProcessStartInfo($"mailto:{CommonUIConsts.OmenCCFeedbackEmail}" +
                           $"?subject={CommonUIConsts.OmenCCFeedbackEmailSubject}%20({Application.ResourceAssembly.GetName().Version})") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                this.LogInfo($"Feedback request failed: {ex.Message}");
            }

            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }

        private void NevermindCommandExecute()
        {
            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }
    }
}
