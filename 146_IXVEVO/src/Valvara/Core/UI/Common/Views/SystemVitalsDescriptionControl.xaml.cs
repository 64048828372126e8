/*
 * Initializes the XAML-defined description control; the code-behind holds no state and adds no
 * behaviour beyond loading the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SystemVitalsDescriptionControl.xaml
    /// </summary>
    public partial class SystemVitalsDescriptionControl : UserControl
    {
        public SystemVitalsDescriptionControl()
        {
            InitializeComponent();
        }
    }
}
