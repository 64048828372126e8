/*
 * Code-behind that only loads the control's XAML layout; all content and behaviour come from the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SliderControl.xaml
    /// </summary>        
    public partial class SliderControl : UserControl
    {
        public SliderControl()
        {
            InitializeComponent();
        }
    }
}
