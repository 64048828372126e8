/*
 * Dialog shown when feedback sending ends. The bool constructor marks the view model as the
 * success or failure view, and the title takes focus once the dialog loads.
 */
using OmenFeedback.DPI;
using OmenFeedback.Utilities;
using OmenFeedback.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace OmenFeedback.Views
{
    /// <summary>
    /// Interaction logic for FeedbackFinish.xaml
    /// </summary>
    public partial class FeedbackFinish : ScaledDialog
    {
        private readonly FeedbackFinishViewModel _vm;

        public FeedbackFinish()
        {
            InitializeComponent();
            Loaded += FeedbackFinishPopup_Loaded;
        }

        /// <param name="isSuccess"></param>
        internal FeedbackFinish(bool isSuccess) : this()
        {
            // Relies on the XAML loaded in this() having set DataContext to a
            // FeedbackFinishViewModel.
            _vm = DataContext as FeedbackFinishViewModel;
            _vm.IsSuccessView = isSuccess;
        }

        private void FeedbackFinishPopup_Loaded(object sender, RoutedEventArgs e)
        {
            FinishMessageTitle.Focus();
        }
    }
}
