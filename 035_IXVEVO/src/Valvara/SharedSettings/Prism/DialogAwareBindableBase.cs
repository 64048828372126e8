/*
 * Default base for Prism IDialogAware view models: an empty bindable Title, a dialog that can
 * always close, open and close hooks that do nothing, and an abstract RequestClose that each
 * dialog view model must declare and raise to close itself.
 */
using System;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.SharedSettings.Prism
{
    public abstract class DialogAwareBindableBase : BindableBase, IDialogAware
    {
        private string _title = string.Empty;

        public virtual string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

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

        public abstract event Action<IDialogResult> RequestClose;
    }
}
