/*
 * Code-behind for a ScaledDialog whose constructor only runs InitializeComponent, so its content
 * and behavior come from its XAML and the ScaledDialog base.
 */
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.DPI;
using System.Windows;
using Prism.Events;
using IXVEVO.UnifiedLogin.Events;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for OffensiveGamerhandleDeletedModal.xaml
    /// </summary>
    public partial class OffensiveGamerhandleDeletedModal : ScaledDialog
    {
        public OffensiveGamerhandleDeletedModal()
        {
            InitializeComponent();
        }
    }
}
