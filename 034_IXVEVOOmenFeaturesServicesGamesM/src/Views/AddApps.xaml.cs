/*
 * Code-behind for the AddApps view; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for AddApps.xaml
    /// </summary>
    public partial class AddApps : UserControl
    {
        public AddApps()
        {
            InitializeComponent();            
        }
    }
}
