/*
 * Carries an error dialog's title, button labels and callbacks, plus a completion flag so Dismiss
 * runs the dismiss command at most once.
 */
using System;
using Prism.Commands;
using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Utilities;

public class ErrorNotification
{
    public string Title { get; set; }

    public string ButtonLabel { get; set; }

    public Action ButtonAction { get; set; }

    public Action AltButtonAction { get; set; }

    public Action ExecutableAction { get; set; }

    public string AltButtonLabel { get; set; } = string.Empty;

    public bool IsCompleted { get; set; }

    public DelegateCommand DismissErrorCommand { get; set; }

    public void Dismiss()
    {
        if (IsCompleted)
        {
            return;
        }

        // The flag is set before the command runs, so a Dismiss call made from inside the command
        // returns early.
        IsCompleted = true;
        DismissErrorCommand?.Execute();
    }
}
