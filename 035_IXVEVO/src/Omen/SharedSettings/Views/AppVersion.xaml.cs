/*
 * User control exposing three bindable dependency properties. Only the build value has a change
 * callback, which writes the new string straight into the named text element. Clicking the release
 * notes element executes the view model's release-notes command. That command comes from the
 * DataContext and takes the control as its parameter.
 */
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.SharedSettings.ViewModels;

namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class AppVersion
    {
        public static readonly DependencyProperty CurrentBuildValueProperty =
            DependencyProperty.Register(nameof(CurrentBuildValue), typeof(string), typeof(AppVersion), new PropertyMetadata(OnBuildValuePropertyChanged));

        public static readonly DependencyProperty ReleaseNotesProperty =
            DependencyProperty.Register(nameof(ReleaseNotes), typeof(string), typeof(AppVersion));

        public static readonly DependencyProperty DoShowReleaseNotesProperty =
            DependencyProperty.Register(nameof(DoShowReleaseNotes), typeof(bool), typeof(AppVersion));

        public AppVersion()
        {
            InitializeComponent();
        }

        public string CurrentBuildValue
        {
            get => (string)GetValue(CurrentBuildValueProperty);
            set => SetValue(CurrentBuildValueProperty, value);
        }

        public string ReleaseNotes
        {
            get => (string)GetValue(ReleaseNotesProperty);
            set => SetValue(ReleaseNotesProperty, value);
        }

        public bool DoShowReleaseNotes
        {
            get => (bool)GetValue(DoShowReleaseNotesProperty);
            set => SetValue(DoShowReleaseNotesProperty, value);
        }

        /// <summary>
        /// Runs for every change, including binding updates. The type test skips senders that are
        /// not AppVersion, and the text is replaced with the raw new value.
        /// </summary>
        private static void OnBuildValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is AppVersion appVersion)
            {
                appVersion.CurrentBuildSectionValue.Text = (string)e.NewValue;
            }
        }

        /// <summary>
        /// Requires DataContext to be an AppVersionViewModel; with any other DataContext the cast
        /// yields null and Execute throws NullReferenceException.
        /// </summary>
        private void OpenReleaseNotes(object sender, MouseButtonEventArgs e)
        {
            (DataContext as AppVersionViewModel).DisplayReleaseNotesCommand.Execute(this);
        }
    }
}
