using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for StackSelect.xaml
    /// </summary>
    public partial class StackSelect : UserControl
    {
        /// <summary>
        /// Its layout and behaviour come only from the XAML.
        /// </summary>
        public StackSelect()
        {
            InitializeComponent();
        }
    }
}
