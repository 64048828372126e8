/*
 * Tutorial view code-behind with no logic of its own; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MaskMainTips_1.xaml
    /// </summary>
    public partial class MaskMainTips_1 : UserControl
    {
        public MaskMainTips_1()
        {
            InitializeComponent();
        }
    }
}
