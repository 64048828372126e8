/*
 * Code-behind for a settings user control that keeps a typed reference to its view model whenever
 * its DataContext changes.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for NotificationSettingsView.xaml
    /// </summary>
    public partial class NotificationSettingsView : UserControl
    {
        /// <summary>
        /// Holds the DataContext when it is a NotificationSettingsTabContentViewModel, and null
        /// otherwise.
        /// </summary>
        NotificationSettingsTabContentViewModel _vm;

        public NotificationSettingsView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast yields null instead of throwing when the new DataContext is null or of
            // another type.
            _vm = this.DataContext as NotificationSettingsTabContentViewModel;
        }
    }
}
