/*
 * WPF user control whose code-behind only loads the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views
{
    public partial class SignInV2 : UserControl
    {
        public SignInV2()
        {
            // Builds the markup's elements; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
