using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for InforBarControl.xaml
    /// </summary>
    public partial class InforBarControl : UserControl
    {
        /// <summary>
        /// Has no behaviour of its own; all content is defined in XAML.
        /// </summary>
        public InforBarControl()
        {
            InitializeComponent();
        }
    }
}
