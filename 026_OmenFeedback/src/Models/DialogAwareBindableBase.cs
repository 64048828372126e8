/*
 * Base view model for Prism dialogs: Title raises change notifications through SetProperty,
 * closing is always allowed, and the open and close hooks do nothing unless overridden. Subclasses
 * must supply RequestClose.
 */
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace OmenFeedback.Models
{
    public abstract class DialogAwareBindableBase : BindableBase, IDialogAware
    {
        private string _title = string.Empty;

        public virtual string Title
        {
            get { return _title; }
            set => SetProperty(ref _title, value);
        }

        public abstract event Action<IDialogResult> RequestClose;

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
