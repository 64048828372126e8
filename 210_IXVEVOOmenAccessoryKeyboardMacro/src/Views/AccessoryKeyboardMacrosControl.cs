/*
 * Code-behind for the keyboard macros view that the module registers with FeatureRegion. It only
 * loads the view's XAML layout.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Views
{
	/// <summary>
	/// Interaction logic for AccessoryKeyboardMacrosControl.xaml
	/// </summary>
	public partial class AccessoryKeyboardMacrosControl : UserControl
    {

        public AccessoryKeyboardMacrosControl()
        {
            this.InitializeComponent();
        }
	}
}
