/*
 * Window that is moved and sized to cover its owner while showing one announcement item. The view
 * model comes from the DataContext set in XAML and receives the scale, owner and item. The window
 * closes when a HideAnnouncementDialogEvent is published through the event aggregator.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for AnnouncementDialogContainer.xaml
    /// </summary>
    public partial class AnnouncementDialogContainer : OmenDpiAwareWindow
    {
        private readonly AnnouncementDialogContainerViewModel _viewModel;
        private readonly IEventAggregator _eventAggregator;
        public AnnouncementDialogContainer(IEventAggregator eventAggregator, Window owner, AnnouncementDialogItem item, double scale = 1)
        {
            InitializeComponent();

            Owner = owner;

            // The cast result is used without a null check, so the XAML must supply an
            // AnnouncementDialogContainerViewModel as DataContext.
            _viewModel = DataContext as AnnouncementDialogContainerViewModel;

            _viewModel.Scale = scale;
            _viewModel.Owner = owner;
            _viewModel.CurrentDialog = item;

            Loaded += AnnouncementDialogContainer_Loaded;

            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<HideAnnouncementDialogEvent>().Subscribe(OnHideAnnouncementDialog);
        }

        /// <summary>
        /// The key is ignored, so any publish of this event closes the window; Close is marshalled
        /// to the application thread because the publisher's thread is not fixed.
        /// </summary>
        private void OnHideAnnouncementDialog(string key)
        {
            DispatcherExtensions.RunOnApplicationThread(() =>
            {
                Close();
            });
        }

        private void AnnouncementDialogContainer_Loaded(object sender, RoutedEventArgs e)
        {
            SetScale(_viewModel.Scale);
            SetSizeAndPosition();
        }

        /// <summary>
        /// After a display change, the DPI layout is recomputed first and then the owner's bounds
        /// are copied again.
        /// </summary>
        protected override void SystemEvents_DisplaySettingsChanged(object sender, EventArgs eventArgs)
        {
            var dpiScale = VisualTreeHelper.GetDpi(this);
            base.UpdateLayout(dpiScale);

            SetSizeAndPosition();
        }

        internal void SetSizeAndPosition()
        {
            // For a maximized owner, height is capped to the maximized primary-screen height and
            // the window is minimized before the owner's state is copied, so the next assignment
            // is a real change to Maximized.
            if (Owner.WindowState == WindowState.Maximized)
            {
                MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                WindowState = WindowState.Minimized;
            }

            WindowState = Owner.WindowState;
            Top = Owner.Top;
            Left = Owner.Left;
            Width = Owner.Width;
            Height = Owner.Height;
        }
    }
}
