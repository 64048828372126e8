/*
 * Code-behind for another tutorial tip view; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MaskMainTips_4.xaml
    /// </summary>
    public partial class MaskMainTips_4 : UserControl
    {
        public MaskMainTips_4()
        {
            this.InitializeComponent();
        }
    }
}
