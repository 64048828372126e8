/*
 * Code-behind for a WPF user control that holds no logic and only loads its markup-defined
 * content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views.Widgets
{
    /// <summary>
    ///     Interaction logic for MyGamesWidgetControl.xaml
    /// </summary>
    public partial class MyGamesWidgetControl : UserControl
    {
        /// <summary>
        /// Without InitializeComponent, the control's XAML content would never be built.
        /// </summary>
        public MyGamesWidgetControl() => InitializeComponent();
    }
}
