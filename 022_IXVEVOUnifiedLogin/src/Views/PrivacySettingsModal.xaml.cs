/*
 * Builds a ScaledDialog that hosts a Prism region named PrivacySettingsContentRegion on a control
 * from its XAML, attached to the application-wide region manager. A region already registered
 * under that name is removed first, so the new control can take the name without a duplicate
 * registration.
 */
using IXVEVO.UnifiedLogin.DPI;
using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.Services;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.ViewModels;
using IXVEVO.UnifiedLogin;
using Prism.Events;
using Prism.Regions;
using CommonServiceLocator;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for PrivacySettingsModal.xaml
    /// </summary>
    public partial class PrivacySettingsModal : ScaledDialog
    {
       
        public PrivacySettingsModal()
        {
            InitializeComponent();
            // Resolved through the global service locator, which must already be configured before
            // the dialog is constructed.
            IRegionManager container = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();

           
            if (container.Regions.Any(r => r.Name == "PrivacySettingsContentRegion"))
            {
                // Dropping the old registration lets this dialog's control claim the same region
                // name.
                container.Regions.Remove("PrivacySettingsContentRegion");

                // Naming the control and giving it the region manager registers it as the region.
                RegionManager.SetRegionName(PrivacySettingsContentRegion, "PrivacySettingsContentRegion");
                RegionManager.SetRegionManager(PrivacySettingsContentRegion, container);
            }
            else
            {
                RegionManager.SetRegionName(PrivacySettingsContentRegion, "PrivacySettingsContentRegion");
                RegionManager.SetRegionManager(PrivacySettingsContentRegion, container);
            }
            
        }
    }
}
