/*
 * Code-behind with no logic beyond loading the XAML in its constructor; it adds no handlers or
 * state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// LauncherControl.xaml 的互動邏輯
    /// </summary>
    public partial class LauncherControl : UserControl
    {

        public LauncherControl()
        {
            InitializeComponent();
        }
    }
}
