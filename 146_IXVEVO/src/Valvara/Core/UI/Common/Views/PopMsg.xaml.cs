/*
 * Code-behind for a pop-up message window that uses its own PopMsgViewModel as data context. When
 * the view model reports a dismissal, the window plays its FadeOut storyboard and closes when that
 * finishes. It also closes as soon as the application's main window starts closing.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class PopMsg
    {
        readonly PopMsgViewModel _vm = new PopMsgViewModel();

        public PopMsg()
        {
            InitializeComponent();

            this.DataContext = _vm;

            _vm.PopMsgDismissed += _vm_PopMsgDismissed;

            // Requires Application.Current.MainWindow to exist when the pop-up is constructed.
            System.Windows.Application.Current.MainWindow.Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Stored values only; nothing in this class reads them.
        /// </summary>
        public double HorizontalOffset
        {
            get;
            set;
        }

        public double VerticalOffset
        {
            get;
            set;
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Close();
        }

        private void _vm_PopMsgDismissed(object sender, EventArgs e)
        {
            var sb = this.FindResource("FadeOut") as System.Windows.Media.Animation.Storyboard;
            sb.Completed += Sb_Completed;
            if (sb != null)
            {
                sb.Begin(this);
            }
        }

        private void Sb_Completed(object sender, EventArgs e)
        {
            Close();
        }
    }
}
