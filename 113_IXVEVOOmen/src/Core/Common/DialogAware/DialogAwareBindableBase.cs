/*
 * Base view model for Prism dialogs. By default it has an empty title, always allows closing and
 * ignores open and close notifications. Derived classes close their dialog through
 * RaiseRequestCloseEvent, and all of its overloads end in one call that raises RequestClose.
 */
using System;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Core.Common.DialogAware
{
    public abstract class DialogAwareBindableBase : BindableBase, IDialogAware
    {
        public virtual string Title => string.Empty;

        public virtual event Action<IDialogResult> RequestClose;

        public virtual bool CanCloseDialog() => true;

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {

        }

        protected void RaiseRequestCloseEvent()
        {
            RaiseRequestCloseEvent(new DialogResult());
        }

        protected void RaiseRequestCloseEvent(ButtonResult buttonResult)
        {
            RaiseRequestCloseEvent(new DialogResult(buttonResult));
        }

        protected void RaiseRequestCloseEvent(DialogResult dialogResult)
        {
            // A null result is replaced by an empty DialogResult, and nothing happens when no
            // dialog has subscribed.
            RequestClose?.Invoke(dialogResult ?? new DialogResult());
        }
    }
}
