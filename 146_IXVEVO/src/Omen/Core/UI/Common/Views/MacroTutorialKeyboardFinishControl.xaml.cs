/*
 * Code-behind for a WPF user control that only loads the content declared in its XAML.
 */
using Prism.Navigation;

using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroTutorialKeyboardFinishControl : UserControl
    {
        public MacroTutorialKeyboardFinishControl()
        {
            InitializeComponent();
        }
    }
}
