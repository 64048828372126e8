using System;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace IXVEVO.UnifiedLogin.DialogAware
{
    /// <summary>
    /// Base for the sign-in dialogs' view models: empty title, always closable, no work on
    /// open/close; each dialog declares the event that closes it.
    /// </summary>
    public abstract class DialogAwareBindableBase : BindableBase, IDialogAware
    {
        public virtual string Title => string.Empty;

        public abstract event Action<IDialogResult> RequestClose;

        public virtual bool CanCloseDialog() => true;

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
