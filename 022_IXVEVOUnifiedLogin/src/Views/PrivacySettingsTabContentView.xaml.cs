/*
 * Code-behind for a user control whose constructor only runs InitializeComponent, leaving layout
 * and bindings to its XAML.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for PrivacySettingsTabContentView.xaml
    /// </summary>
    public partial class PrivacySettingsTabContentView : UserControl
    {
        public PrivacySettingsTabContentView()
        {
            InitializeComponent();
        }
    }
}
