/*
 * User control code-behind that only loads its XAML and adds no code of its own.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows.Controls;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class AvatarImageWithButton : UserControl
    {
        public AvatarImageWithButton()
        {
            InitializeComponent();
        }
    }
}
