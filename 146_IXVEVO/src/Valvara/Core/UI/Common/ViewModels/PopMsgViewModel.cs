using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Threading;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Represents the view model for managing the behavior and state of a popup message within an application. This class
    /// extends <see cref="BindableBase"/> to support data-binding and property-change notifications, which are essential in
    /// MVVM architectures.
    /// </summary>
    /// <remarks>
    /// The <c>PopMsgViewModel</c> handles user interactions with the popup message, such as loading or
    /// dismissing it. It uses commands to respond to these interactions and raises <see cref="PopMsgDismissed"/>
    /// when the popup is dismissed.
    /// </remarks>
    public class PopMsgViewModel : BindableBase
    {
        /// <summary>
        /// Command to perform a dissmiss action.
        /// </summary>
        public DelegateCommand DismissCommand { get; set; }


        /// <summary>
        /// This is raised before the dismiss delay, so handlers run first.
        /// </summary>
        public event EventHandler PopMsgDismissed;


        /// <summary>
        /// Handler for when the popup has loaded.
        /// </summary>
        public DelegateCommand PopupLoadedCommand { get; private set; }

        public PopMsgViewModel()
        {
            DismissCommand = new DelegateCommand(DismissExecute);

            PopupLoadedCommand = new DelegateCommand(PopupLoadedExecute);
        }

        private void DismissExecute()
        {
            PopMsgDismissed?.Invoke(this, EventArgs.Empty);

            // This blocks the calling thread for the delay in milliseconds. When the command is
            // bound in WPF, that is the UI thread.
            Thread.Sleep(POP_DISMISS_DELAY);

            if (!_dismissedOnce)
            {
                _dismissedOnce = true;
            }
        }

        private void PopupLoadedExecute()
        {
            // Each load resets the flag, so it only records a dismiss since the latest load.
            _dismissedOnce = false;
        }

        private bool _dismissedOnce = false;

        private const int POP_DISMISS_DELAY = 200;
    }
}
