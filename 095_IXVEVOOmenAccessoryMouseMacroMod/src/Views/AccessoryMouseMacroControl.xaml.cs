/*
 * Code-behind for the macro feature view; its constructor only loads the XAML-defined layout.
 */
using IXVEVO.Omen.Core.Common;

using IXVEVO.Omen.AccessoryMouseMacroModule.Models;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseMacroModule.Views
{
    public partial class AccessoryMouseMacroControl : UserControl
    {
        public AccessoryMouseMacroControl()
        {
            InitializeComponent();             
        }
    }
}
