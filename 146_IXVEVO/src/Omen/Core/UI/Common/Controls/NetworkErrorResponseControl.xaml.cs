/*
 * WPF user control with no logic of its own; the constructor only loads the layout declared in its
 * XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Controls
{
    public partial class NetworkErrorResponseControl : UserControl
    {
        public NetworkErrorResponseControl()
        {
            InitializeComponent();
        }
    }
}
