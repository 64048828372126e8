/*
 * Code-behind for the validation view, which moves keyboard focus to itself each time it finishes
 * loading.
 */
using System.Windows;

namespace OmenFeedback.Views
{

    public partial class ValidationControl
    {
        public ValidationControl()
        {
            InitializeComponent();

            Loaded += ValidationPopup_Loaded;
        }

        private void ValidationPopup_Loaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }
    }
}
