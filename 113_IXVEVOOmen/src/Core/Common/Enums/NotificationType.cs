using System;

namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Where a notification is shown; ToastInApp is both.
    /// </summary>
    [Flags]
    public enum NotificationType
    {
        None = 0,
        Toast = 1,
        InApp = 2,
        ToastInApp = Toast | InApp,
        // A notification with two yes/no buttons; the Prime bar (019) keeps these in the notifications store.
        TwoBooleanButtons = 4
    }
}
