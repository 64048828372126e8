/*
 * Scaled dialog that hosts the feedback form. The first time focus reaches a combo box item inside
 * it, it publishes an event that moves focus to the form's title.
 */
using OmenFeedback.DPI;
using OmenFeedback.Events;
using OmenFeedback.ViewModels;
using System.Windows;
using System.Windows.Controls;
using OmenFeedback.Views;

namespace OmenFeedback.Views
{
    public partial class FeedBackContainer : ScaledDialog
    {
        /// <summary>
        /// Limits the publish to once per dialog instance; later combo box item focus does nothing.
        /// </summary>
        bool firstTimeComboBoxItem = false;
        public FeedBackContainer()
        {
            this.InitializeComponent();
        }

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ComboBoxItem && !firstTimeComboBoxItem)
            {
                firstTimeComboBoxItem = true;
                Mediator.Instance.GetEventAggregator().GetEvent<SetFeedbackFormControlFocus>().Publish();
            }
        }
    }
}
