/*
 * Code-behind for a user control whose constructor only loads the content defined in its XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OverclockingModule.Views
{
    /// <summary>
    /// Interaction logic for OverclockingMemoryControl.xaml
    /// </summary>
    public partial class OverclockingMemoryControl : UserControl
    {
        public OverclockingMemoryControl()
        {
            InitializeComponent();
        }
    }
}
