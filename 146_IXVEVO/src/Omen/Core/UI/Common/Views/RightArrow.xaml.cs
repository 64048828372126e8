using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for RightArrow.xaml
    /// </summary>
    public partial class RightArrow : UserControl
    {
        /// <summary>
        /// Plain visual control; all content comes from its XAML.
        /// </summary>
        public RightArrow()
        {
            InitializeComponent();
        }
    }
}
