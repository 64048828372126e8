/*
 * Code-behind for a WPF user control; the constructor loads the XAML layout and adds no further
 * behavior or state.
 */
using System.Windows;
using System.Windows.Controls;
using DataStructure = IXVEVO.Omen.Core.Model.DataStructure;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// HypnoPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class HypnoPictureControl : UserControl
    {
        public HypnoPictureControl()
        {
            InitializeComponent();
        }

       
    }
}
