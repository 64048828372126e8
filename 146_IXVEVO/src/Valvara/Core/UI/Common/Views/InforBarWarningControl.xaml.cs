/*
 * Code-behind for a warning bar control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for InforBarWarningControl.xaml
    /// </summary>
    public partial class InforBarWarningControl : UserControl
    {
        public InforBarWarningControl()
        {
            InitializeComponent();
        }
    }
}
