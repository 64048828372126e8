/*
 * Loads the XAML layout of this second slider control; the code adds no properties, handlers or
 * state.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SliderControlV2.xaml
    /// </summary>        
    public partial class SliderControlV2 : UserControl
    {
        public SliderControlV2()
        {
            InitializeComponent();
        }
    }
}
