/*
 * Code-behind for the tutorial navigation control. Whenever focus reaches the control or any
 * element inside it, keyboard focus moves to the NextGame element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Shared.UI.Views
{
    /// <summary>
    /// Interaction logic for TutorialNavigationView.xaml
    /// </summary>
    public partial class TutorialNavigationView : UserControl
    {
        public TutorialNavigationView()
        {
            InitializeComponent();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            Keyboard.Focus(NextGame);
        }
    }
}
