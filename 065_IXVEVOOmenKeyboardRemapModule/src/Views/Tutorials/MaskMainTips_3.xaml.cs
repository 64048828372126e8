/*
 * Code-behind for a tutorial tip view; the constructor only loads the content defined in its XAML.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MaskMainTips_3.xaml
    /// </summary>
    public partial class MaskMainTips_3 : UserControl
    {
        public MaskMainTips_3()
        {
            this.InitializeComponent();
        }
    }
}
