/*
 * Progress window whose Progress and PowerPlug properties are bound through DataContext = this and
 * announced with PropertyChanged. Setting Progress to 0 shows the running layout. Setting it to
 * 100 shows the finished layout, waits three seconds, raises OnProgressFinished and hides the
 * window. PowerPlug switches between the keep-plugged text and the unplug warning with a pause
 * image. Communicator drives these setters on the UI thread from pipe packets, and the cancel
 * button is forwarded through CancelButtonClick.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace IXVEVO.Omen.OmenAutoOcUI
{
    public partial class AutoOCProgressWindow : Window, INotifyPropertyChanged
    {
        private int _progress;
        public event AutoOCProgressWindowEventHandler CancelButtonClick;
        public event AutoOCProgressWindowEventHandler OnProgressFinished;
        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void AutoOCProgressWindowEventHandler();

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// There is no range check. Only 0 and 100 change the layout, and other values just notify;
        /// setting 100 again repeats the whole finish sequence.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
                if (Progress == 100)
                {
                    ProgressFinished();
                }
                else if (Progress == 0)
                {
                    ProgressStart();
                }
            }
        }

        /// <summary>
        /// The named elements come from the XAML. The setter toggles them directly in addition to
        /// raising PropertyChanged.
        /// </summary>
        public bool PowerPlug
        {
            get { return _powerPlug; }
            set
            {
                _powerPlug = value;
                if (PowerPlug)
                {
                    DontUnplugDes.Visibility = Visibility.Visible;
                    UnplugWarning.Visibility = Visibility.Collapsed;
                    PauseImage.Visibility = Visibility.Hidden;
                }
                else
                {
                    DontUnplugDes.Visibility = Visibility.Collapsed;
                    UnplugWarning.Visibility = Visibility.Visible;
                    PauseImage.Visibility = Visibility.Visible;
                }
                OnPropertyChanged(nameof(PowerPlug));
            }
        }
        /// <summary>
        /// Defaults to true, but the constructor still assigns it so the setter applies the
        /// matching visibilities.
        /// </summary>
        private bool _powerPlug = true;

        public AutoOCProgressWindow()
        {
            InitializeComponent();
            DataContext = this;
            FinishedSymbol.Visibility = Visibility.Collapsed;
            // Both properties are assigned after InitializeComponent, because their setters touch
            // XAML elements; Progress = 0 runs ProgressStart.
            PowerPlug = true;
            Progress = 0;
        }

        /// <summary>
        /// An async void method: the three-second await resumes on the UI thread, then listeners
        /// are notified before the window is hidden.
        /// </summary>
        private async void ProgressFinished()
        {
            CancelButton.Visibility = Visibility.Collapsed;
            FinishedSymbol.Visibility = Visibility.Visible;
            EnhancingTextBlock.Visibility = Visibility.Collapsed;
            StabilizingTextBlock.Visibility = Visibility.Visible;

            await Task.Delay(TimeSpan.FromSeconds(3));

            OnProgressFinished?.Invoke();
            Visibility = Visibility.Hidden;
        }

        private void ProgressStart()
        {
            CancelButton.Visibility = Visibility.Visible;
            FinishedSymbol.Visibility = Visibility.Collapsed;
            EnhancingTextBlock.Visibility = Visibility.Visible;
            StabilizingTextBlock.Visibility = Visibility.Collapsed;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Handlers run synchronously, so the button stays disabled only while the subscribed
            // handlers execute.
            CancelButton.IsEnabled = false;
            CancelButtonClick?.Invoke();
            CancelButton.IsEnabled = true;
        }
    }
}
